/*
 * Extension methods that look up a localized string by table key through
 * ModuleLocator.Localization and can assign it straight to a TextMeshProUGUI label.
 */
using AlkaidEngine;
using TMPro;

namespace GameConfig
{
	public static class LocalizationExtension
	{
	    //参数key = 表中的key
	    public static string Localize(this string key)
	    {
	        return ModuleLocator.Localization.GetString(key);
	    }
	
	    public static void SetLocalizeText(this TextMeshProUGUI text, string key)
	    {
	        text.text = Localize(key);
	    }
	}
}

/*
 * Shows one dialogue line: it sets the speaker's localized name and portrait from
 * DialogueActorTable, then types the localized content one character at a time. ShowImmediately
 * replaces the text with a full string, which lets a caller cut typing short.
 */
using System.Threading;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueItemWidget : UIWidget
{
    private TextMeshProUGUI _name;
    private TextMeshProUGUI _content;
    private Image _icon;

    public override void BindScriptComponent()
    {
        _name = rectTransform.Find("Name").GetComponent<TextMeshProUGUI>();
        _content = rectTransform.Find("Content").GetComponent<TextMeshProUGUI>();
        _icon = rectTransform.Find("Icon").GetComponent<Image>();
    }

    /// <summary>
    /// Cancellation is checked before each character, so a cancel stops within one delay and leaves
    /// partial text for the caller to overwrite.
    /// </summary>
    public async UniTask ShowContent(DialogueContentConfig config, CancellationToken cancleToken)
    {
        DialogueActorConfig actorConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueActorTable.Get(config.ActorID);
        _name.text = ModuleLocator.Localization.GetString(actorConfig.Name);
        _icon.SetSprite(actorConfig.Portrait);
        _content.text = "";
        string localizationContent = ModuleLocator.Localization.GetString(config.Content);
        for (int i = 0; i < localizationContent.Length; i++)
        {
            if (cancleToken.IsCancellationRequested)
            {
                break;
            }
            _content.text += localizationContent[i];
            // The second argument ignores time scale, so typing continues at 50 ms per character
            // while the game is paused.
            await UniTask.Delay(50, true);
        }
    }

    public void ShowImmediately(string content)
    {
        _content.text = content;
    }
}

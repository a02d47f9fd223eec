/*
 * One row of the cured-patient reward list. It binds two icons and two labels by child name, and
 * RefreshWidget fills them from an illness config, an item config and two counts, localizing the
 * illness name.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine.UI;

public class CuredPatientItemWidget : UIWidget
{
    private Image _imgPatientIcon;
    private TextMeshProUGUI _textCuredCount;
    private Image _imgItemIcon;
    private TextMeshProUGUI _textItemCount;
    
    public override void BindScriptComponent()
    {
        _imgPatientIcon = FindChildComponent<Image>("m_imgPatientIcon");
        _textCuredCount = FindChildComponent<TextMeshProUGUI>("m_textCuredCount");
        _imgItemIcon = FindChildComponent<Image>("m_imgItemIcon");
        _textItemCount = FindChildComponent<TextMeshProUGUI>("m_textItemCount");
    }

    public void RefreshWidget(IllnessConfig illnessConfig, int curedCount, ItemConfig itemConfig, int itemCount)
    {
        _imgPatientIcon.SetSprite(illnessConfig.Icon);
        // The patient label is the localized name plus the count, so curedCount 3 reads "<name>
        // x3"; the item label below shows only the count.
        _textCuredCount.text = $"{illnessConfig.Name.Localize()} x{curedCount}";
        _imgItemIcon.SetSprite(itemConfig.Icon);
        _textItemCount.text = $"x{itemCount}";
    }
}

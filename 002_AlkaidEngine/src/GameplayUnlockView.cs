/*
 * Shows a popup announcing a newly unlocked gameplay feature. BindScriptComponent finds the child
 * widgets by path and wires the close button. OnRefresh then reads a GameplayUnlockConfig from
 * UserData and fills in the icon, name and description. Tapping the button closes the view.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Tips, "UP_GameplayFeatureUnlockView", false, 10)]
internal class GameplayUnlockView : UIView
{
    private Button _btnTapToClose;
    private Image _imgIcon;
    private TextMeshProUGUI _textFeatureName;
    private TextMeshProUGUI _textFeatureDesc;
    private TextMeshProUGUI _textTapToClose;

    public override void BindScriptComponent()
    {
        _btnTapToClose = FindChildComponent<Button>("m_btnTapToClose");
        _imgIcon = FindChildComponent<Image>("m_imgIcon");
        _textFeatureName = FindChildComponent<TextMeshProUGUI>("m_textFeatureName");
        _textFeatureDesc = FindChildComponent<TextMeshProUGUI>("m_textFeatureDesc");
        _textTapToClose = FindChildComponent<TextMeshProUGUI>("m_textTapToClose");
        _btnTapToClose.onClick.AddListener(OnClick_btnTapToCloseBtn);
    }

    public override void OnRefresh()
    {
        // UserData must hold a GameplayUnlockConfig, or this cast throws.
        GameConfig.GameplayUnlockConfig config = (GameConfig.GameplayUnlockConfig) UserData;
        _imgIcon.SetSprite(config.Icon);
        _textFeatureName.text = config.Name;
        _textFeatureDesc.text = config.Desc;
    }

    private void OnClick_btnTapToCloseBtn()
    {
        Close();
    }
}

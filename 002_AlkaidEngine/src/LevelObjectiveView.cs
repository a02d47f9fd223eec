/*
 * A popup that shows progress on three missions as the current value over a fixed target. Values
 * are read fresh from MissionSystem on each refresh, and tapping the close button closes the
 * popup.
 */
using DG.Tweening;
using UnityEngine.UI;
using AlkaidEngine;
using TMPro;

[View((int)(UILayer.Popup), 10)]
internal class LevelObjectiveView : UIView
{
    private TextMeshProUGUI _textProgress0;
    private TextMeshProUGUI _textProgress1;
    private TextMeshProUGUI _textProgress2;
    private Button _btnTaptoClose;

    public override void BindScriptComponent()
    {
        _textProgress0 = FindChildComponent<TextMeshProUGUI>($"Objective0/m_textProgress0");
        _textProgress1 = FindChildComponent<TextMeshProUGUI>($"Objective1/m_textProgress1");
        _textProgress2 = FindChildComponent<TextMeshProUGUI>($"Objective2/m_textProgress2");
        _btnTaptoClose = FindChildComponent<Button>($"m_btnTaptoClose");
        _btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
    }

    public override void OnRefresh()
    {
        // The value is printed unclamped against the fixed target. For example, 250 gives
        // "250/600", and a value above the target is printed as it is.
        var educationMissionState = GameSystemLocator.MissionSystem.GetMissionStateByID(2001);
        _textProgress0.text = $"{educationMissionState.Value}/600";

        var clinicMissionState = GameSystemLocator.MissionSystem.GetMissionStateByID(2002);
        _textProgress1.text = $"{clinicMissionState.Value}/180";

        var disposalMissionState = GameSystemLocator.MissionSystem.GetMissionStateByID(2003);
        _textProgress2.text = $"{disposalMissionState.Value}/150";
    }

    private void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }
}

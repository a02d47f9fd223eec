/*
 * Shows a cycle event that offers a staff member a skill and a rank step, and settles it through a
 * reward ad or a refusal. OnRefresh reads the event config from UserData and the staff and skill
 * pair from CycleEventSystem, then fills the portraits for the current rank and the next rank. A
 * completed ad confirms the event as accepted, locks both buttons, shows the result widget and
 * plays the timeline. The tap-to-close button only becomes usable after the timeline's duration.
 * Refusing confirms the event as declined and closes at once. BindMemberProperty must run before
 * any click, because it creates the result widget and the close button that the ad path uses.
 */
using System;
using DG.Tweening;
using GameConfig;
using Cysharp.Threading.Tasks;
using Harerush.SDK;
using Harerush.SDK.AdsManager;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using AlkaidEngine;
using TMPro;

[View((int)(UILayer.Top), 10)]
public class CycleSkillTrainView : UIView
{
    /// <summary>
    /// Set from UserData in OnRefresh. Both buttons hand this same object back to
    /// ConfirmHandleEvent, so it must be refreshed before either button is clicked.
    /// </summary>
    private CycleEventConfig _cycleEventConfig;
    /// <summary>
    /// Taken from the view's own root. Its duration sets how long PlayDevelopAnimation keeps the
    /// close button locked.
    /// </summary>
    private PlayableDirector _playableDirector;
    private CycleSkillTrainResultWidget _cycleSkillTrainResultWidget;
    /// <summary>
    /// Sits under ResultView and stays non-interactable until the animation finishes, so after a
    /// claim the view cannot be closed while the animation plays.
    /// </summary>
    private Button _tapToCloseBtn;

    private TextMeshProUGUI _textDesc;
    private Image _imgSkillIcon;
    private TextMeshProUGUI _textSkillName;
    private TextMeshProUGUI _textSkillDesc;
    private Image _imgPortraitIcon0;
    private Image _imgPortraitBg0;
    private Image _imgRare0;
    private Image _imgTypeIcon0;
    private Image _imgArrow;
    private Button _btnADClaim;
    private Button _btnRefuse;

    public override void BindScriptComponent()
    {
        _textDesc = FindChildComponent<TextMeshProUGUI>($"PanelCanvasGroup/m_textDesc");
        _imgSkillIcon = FindChildComponent<Image>($"PanelCanvasGroup/StaffInfo/m_imgSkillIcon");
        _textSkillName = FindChildComponent<TextMeshProUGUI>($"PanelCanvasGroup/StaffInfo/m_textSkillName");
        _textSkillDesc = FindChildComponent<TextMeshProUGUI>($"PanelCanvasGroup/StaffInfo/m_textSkillDesc");
        _imgPortraitIcon0 = FindChildComponent<Image>($"PanelCanvasGroup/StaffInfo/m_imgPortrait0/m_imgPortraitIcon0");
        _imgPortraitBg0 = FindChildComponent<Image>($"PanelCanvasGroup/StaffInfo/m_imgPortrait0/m_imgPortraitBg0");
        _imgRare0 = FindChildComponent<Image>($"PanelCanvasGroup/StaffInfo/m_imgPortrait0/m_imgRare0");
        _imgTypeIcon0 = FindChildComponent<Image>($"PanelCanvasGroup/StaffInfo/m_imgPortrait0/m_imgTypeIconBg0/m_imgTypeIcon0");
        _imgArrow = FindChildComponent<Image>($"PanelCanvasGroup/StaffInfo/m_imgArrow");
        _btnADClaim = FindChildComponent<Button>($"PanelCanvasGroup/m_btnADClaim");
        _btnADClaim.onClick.AddListener(OnClick_btnADClaimBtn);

        _btnRefuse = FindChildComponent<Button>($"PanelCanvasGroup/m_btnRefuse");
        _btnRefuse.onClick.AddListener(OnClick_btnRefuseBtn);

        // These four are looked up from the view root, not under PanelCanvasGroup. They show the
        // same staff member at the next rank.
        _imgPortraitIcon1 = FindChildComponent<Image>($"m_imgPortrait1/m_imgPortraitIcon1");
        _imgPortraitBg1 = FindChildComponent<Image>($"m_imgPortrait1/m_imgPortraitBg1");
        _imgRare1 = FindChildComponent<Image>($"m_imgPortrait1/m_imgRare1");
        _imgTypeIcon1 = FindChildComponent<Image>($"m_imgPortrait1/m_imgTypeIconBg1/m_imgTypeIcon1");
    }

    private Image _imgPortraitBg1, _imgPortraitIcon1, _imgRare1, _imgTypeIcon1;

    /// <summary>
    /// The skill is granted only when the reward ad reports Complete. Any other result leaves both
    /// buttons active, so the player can try the ad again or refuse.
    /// </summary>
    private void OnClick_btnADClaimBtn()
    {
        SDKProvider.Instance.PlayRewardAd("技能培训项目", (result) =>
        {
            if (result.State == MaxRewardAdsReturnState.Complete)
            {
                // Both buttons are disabled before the event is confirmed, so another tap cannot
                // confirm it a second time while the result shows.
                _btnRefuse.interactable = false;
                _btnADClaim.interactable = false;
                // The event is applied first, so RefreshResultWidget runs after the acceptance has
                // been recorded.
                GameSystemLocator.CycleEventSystem.ConfirmHandleEvent(_cycleEventConfig, true);
                RefreshResultWidget();
                // Forget starts the animation without awaiting it, so the ad callback returns at
                // once.
                PlayDevelopAnimation().Forget();
            }
        });
    }

    private void OnClick_btnRefuseBtn()
    {
        // A decline is confirmed with false and the view closes at once, with no result animation.
        GameSystemLocator.CycleEventSystem.ConfirmHandleEvent(_cycleEventConfig, false);
        Close();
    }

    private void OnClick_btnTapToCloseBtn()
    {
        // Only closes. The event was already confirmed in the ad callback before this button
        // became interactable.
        Close();
    }

    public override void BindMemberProperty()
    {
        _playableDirector = this.rectTransform.GetComponent<PlayableDirector>();
        _cycleSkillTrainResultWidget = CreateWidget<CycleSkillTrainResultWidget>(this.rectTransform, "ResultView");
        // Stays hidden until an ad completes. PlayDevelopAnimation is the only place that shows
        // it.
        _cycleSkillTrainResultWidget.gameObject.SetActive(false);
        _tapToCloseBtn = FindChildComponent<Button>("ResultView/StaffViewCanvas");
        _tapToCloseBtn.onClick.AddListener(OnClick_btnTapToCloseBtn);
        _tapToCloseBtn.interactable = false;
    }

    public override void OnRefresh()
    {
        // UserData must be a CycleEventConfig. The direct cast throws InvalidCastException for any
        // other non-null type.
        _cycleEventConfig = (CycleEventConfig)UserData;

        // The pair is read with Item1 as the staff member and Item2 as the skill on offer.
        var auxData = GameSystemLocator.CycleEventSystem.DevelopmentProjectAuxData;
        var staff = auxData.Item1;
        var skill = auxData.Item2;


        _imgSkillIcon.SetSprite(skill.Config.Icon);
        _textSkillName.text = skill.Config.Name.Localize();
        _textSkillDesc.text = ModuleLocator.Localization.GetString(skill.Config.Desc, skill.GetAttrValueString());

        var staffTypeInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(staff.StaffType);
        // The description fills two arguments: the owner's localized name, and the localized
        // staff-type abbreviation joined directly to the staff member's first name.
        _textDesc.text = ModuleLocator.Localization.GetString<string, string>(_cycleEventConfig.EventDesc, staff.Owner.LocalizedName, staffTypeInfoConfig.AbbrName.Localize() + staff.FirstName);

        _imgPortraitIcon0.SetSprite(staff.QuadIcon);
        _imgPortraitBg0.SetColorByRank(staff.Rank);
        _imgTypeIcon0.SetSprite(staffTypeInfoConfig.Icon);
        SetImgByRank(_imgRare0, staff.Rank);
        // Adding one to the enum gives the next underlying rank value. The right-hand portrait
        // previews that rank.
        var nextRank = staff.Rank + 1;
        _imgPortraitBg1.SetColorByRank(nextRank);
        _imgPortraitBg1.SetColorByRank(nextRank);
        _imgPortraitIcon1.SetSprite(staff.QuadIcon);
        _imgTypeIcon1.SetSprite(staffTypeInfoConfig.Icon);
        SetImgByRank(_imgRare1, nextRank);
    }

    /// <summary>
    /// Only Orange, Purple and Blue map to a sprite. Any other rank leaves the image's current
    /// sprite unchanged.
    /// </summary>
    private void SetImgByRank(Image imgUGUI, RankType rankType)
    {
        switch (rankType)
        {
            case RankType.Orange:
                imgUGUI.SetSprite("T_ui_yszm_icon_001");
                break;
            case RankType.Purple:
                imgUGUI.SetSprite("T_ui_yszm_icon_002");
                break;
            case RankType.Blue:
                imgUGUI.SetSprite("T_ui_yszm_icon_003");
                break;
        }
    }

    private void RefreshResultWidget()
    {
        _cycleSkillTrainResultWidget.RefreshWidget();
    }

    private async UniTaskVoid PlayDevelopAnimation()
    {
        _cycleSkillTrainResultWidget.gameObject.SetActive(true);
        _playableDirector.Play();
        // After one frame, the method waits for the timeline's duration in scaled game time, so a
        // changed timeScale stretches or shortens the lock. For example, a 2.5 s timeline keeps
        // the close button disabled for one frame plus 2.5 s.
        await UniTask.NextFrame();
        await UniTask.WaitForSeconds((float)_playableDirector.duration);
        _tapToCloseBtn.interactable = true;
    }
}

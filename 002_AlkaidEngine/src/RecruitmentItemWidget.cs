/*
 * One slot in a staff recruitment list, drawing a Staff's rank background, icon and hire or
 * unavailable state, and reporting clicks by the staff's index. SetupStaff stores the staff, shows
 * the slot and redraws it. The owner assigns SelectBroadcast to receive clicks and calls OnSelect
 * on each slot with the chosen index to move the highlight.
 */
using AlkaidEngine;
using GameConfig;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RecruitmentItemWidget : UIWidget
{
    private Image _imgBaseBg;
    private Image _imgIcon;
    private Image _imgNoneIcon;
    private Image _imgPlusTag;
    private Image _imgSelect;
    private Image _imgwaring;
    public Staff StaffInst = null;
    private StaffOperateType _LastedOpType;

    /// <summary>
    /// Callback given the clicked staff's Index. It is optional, and a click does nothing when it
    /// is unset.
    /// </summary>
    public Action<int> SelectBroadcast { get; set; }

    public override void BindScriptComponent()
    {
        _imgBaseBg = FindChildComponent<Image>("m_imgBaseBg");
        _imgIcon = FindChildComponent<Image>("m_imgIcon");
        _imgNoneIcon = FindChildComponent<Image>("m_imgNoneIcon");
        _imgPlusTag = FindChildComponent<Image>("m_imgPlusTag");
        _imgSelect = FindChildComponent<Image>("m_imgSelect");
        _imgwaring = FindChildComponent<Image>("m_imgWarning");

        FindChildComponent<Button>("m_btnClick").onClick.AddListener(OnBtnClick);
    }

    public void OnBtnClick()
    {
        // StaffInst must have been set through SetupStaff before the button is clicked.
        SelectBroadcast?.Invoke(StaffInst.Index);
    }

    public void SetupStaff(Staff staff)
    {
        StaffInst = staff;
        SetActive(true);
        InternalRefresh();
    }

    /// <summary>
    /// Works in three layers: the rank background first, then the operate-type case, which can
    /// overwrite that background, then the level check, which overrides the icon state for any
    /// staff at level 1 or above. Operate types other than Hire and Unavailable leave the images as
    /// they were.
    /// </summary>
    public void InternalRefresh()
    {
        SetImgBaseBg(StaffInst.Rank);

        _imgNoneIcon.SetSprite(GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(StaffInst.StaffType).Icon);
        switch (StaffInst.GetOperateType())
        {
            case StaffOperateType.Hire:
                _imgPlusTag.gameObject.SetActive(true);
                _imgIcon.enabled = false;
                _imgNoneIcon.enabled = true;
                _imgNoneIcon.color = new Color(1f, 1f, 1f, 1f);
                _imgwaring.enabled = true;
                _imgBaseBg.SetSprite("T_ui_ssjs_pattern_005");
                break;
            case StaffOperateType.Unavailable:
                _imgPlusTag.gameObject.SetActive(false);
                _imgIcon.enabled = false;
                _imgwaring.enabled = false;
                _imgNoneIcon.enabled = true;
                _imgNoneIcon.color = new Color(1f, 1f, 1f, 0.3f);
                _imgBaseBg.SetSprite("T_ui_ssjs_pattern_006");
                break;
        }

        if (StaffInst.Level != 0)
        {
            _imgPlusTag.gameObject.SetActive(false);
            _imgIcon.enabled = true;
            _imgIcon.SetSprite(StaffInst.QuadIcon);
            _imgNoneIcon.enabled = false;
            _imgwaring.enabled = false;
        }
    }

    /// <summary>
    /// Highlights only the slot whose index matches. For a hireable staff the warning mark is
    /// hidden while its slot is selected and shown again when another slot is chosen.
    /// </summary>
    public void OnSelect(int index)
    {
        _imgSelect.gameObject.SetActive(StaffInst.Index == index);

        if (StaffInst.GetOperateType() == StaffOperateType.Hire)
        {
            _imgwaring.enabled = !(StaffInst.Index == index);
        }
    }

    /// <summary>
    /// Cached active flag passed by ref, together with the GameObject, to the SetActive extension.
    /// </summary>
    private bool _active = true;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active, ref _active);
    }

    /// <summary>
    /// Ranks other than Blue, Purple and Orange fall back to the same sprite used for the hire
    /// state.
    /// </summary>
    private void SetImgBaseBg(RankType rankType)
    {
        switch (rankType)
        {
            case RankType.Blue:
                _imgBaseBg.SetSprite("T_ui_ssjs_pattern_008");
                break;
            case RankType.Purple:
                _imgBaseBg.SetSprite("T_ui_ssjs_pattern_009");
                break;
            case RankType.Orange:
                _imgBaseBg.SetSprite("T_ui_ssjs_pattern_010");
                break;
            default:
                _imgBaseBg.SetSprite("T_ui_ssjs_pattern_005");
                break;
        }
    }
}

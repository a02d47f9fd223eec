/*
 * Popup on the tips layer that takes a Staff as UserData. It shows the staff's name, portrait and
 * rank frame, stars for the current level out of the max level, and the training gain of the first
 * attribute. A pooled StaffAttribute is acquired when members are bound and released on close, and
 * closing also starts a reward animation from the level icon.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameConfig;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Tips, "UP_StaffPromoteView", false, 10)]
public class StaffPromoteView : UIView
{
    private Staff _staff;

    private Image _imgSmallIcon;
    private TextMeshProUGUI _textName;
    private Image _imgICon;

    private TextMeshProUGUI _textSkill;

    private Image _imgRankType;

    private Image _imgQuadIcon;

    private Image _imgStar0;
    private Image _imgStar1;
    private Image _imgStar2;
    private Image _imgStar3;
    private Image _imgStar4;
    /// <summary>
    /// Filled by InitStar with five star images, indexed by level position.
    /// </summary>
    private List<Image> _starList = new List<Image>();

    private Image _imgLevelIcon;

    private Button _btnClose;
    private StaffAttribute _staffAttribute;

    public override void BindScriptComponent()
    {
        _imgSmallIcon = FindChildComponent<Image>("StaffInfo/m_imgSmallIcon");
        _btnClose =  FindChildComponent<Button>("m_btnClose");

        _textName= FindChildComponent<TextMeshProUGUI>("StaffInfo/m_textName");

        _imgRankType = FindChildComponent<Image>("Staff/StaffHead/m_imgRankType"); //根据类型设置颜色

        _imgQuadIcon = FindChildComponent<Image>("Staff/StaffHead/m_imgQuadIcon");

        _imgLevelIcon = FindChildComponent<Image>("LevelReward/m_imgLevelIcon");
    }

    public override void BindMemberProperty()
    {
        InitStar();

        // Taken from MemoryPool here and returned in OnClickClose.
        _staffAttribute = MemoryPool.Acquire<StaffAttribute>();

        BindStaffAttributeComponent(_staffAttribute, 1);

        _btnClose.onClick.AddListener(OnClickClose);
    }

    private void InitStar()
    {
        for(int i = 0; i < 5; i++)
        {
            // Each entry is the inner star image. Its parent is the slot that OnRefreshStaff shows
            // or hides.
            var image_star = FindChildComponent<Image>($"Staff/StaffStar/StarList/m_imgStar{i}/m_imgStar");
            _starList.Add(image_star);
        }
    }

    /// <summary>
    /// Only Root, Icon and Value are bound, so StaffAttribute skips the name text in this view.
    /// </summary>
    private void BindStaffAttributeComponent(AttributeWidget widget,int attributeIndex)
    {
        widget.Root = rectTransform.Find("SkillUpgrading/skillUpgrading").gameObject;
        widget.Icon = rectTransform.Find("SkillUpgrading/skillUpgrading/Icon").GetComponent<Image>();
        widget.Value = rectTransform.Find("SkillUpgrading/skillUpgrading/Value").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// UserData must be a Staff. The three refreshes that follow all read the _staff set here.
    /// </summary>
    public override void OnRefresh()
    {
        _staff = (Staff)UserData;

        OnRefreshStaff();
        OnRefreshUpgrading();
        OnRefreshStar();
    }

    private void OnRefreshStaff()
    {
        var maxLevel = _staff.GetMaxLevel();
        // With a max level of 5 the slots are left as they are. A smaller max shows the first
        // maxLevel slots and hides the rest, e.g. max 3 hides slots 3 and 4.
        if (maxLevel != 5)
        {
            for(var i = 0; i < maxLevel; i++)
            {
                _starList[i].rectTransform.parent.gameObject.SetActive(true);
            }

            for(var i = maxLevel; i < 5; i++)
            {
                _starList[i].rectTransform.parent.gameObject.SetActive(false);
            }
        }

        var staffTypeInfo = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_staff.StaffType);

        _imgSmallIcon.SetSprite(staffTypeInfo.SmallIcon);
        _textName.text = _staff.FullName;
        _imgQuadIcon.SetSprite(_staff.QuadIcon);

        ChangeColorByRank(_staff.Rank);
    }

    private void OnRefreshUpgrading()
    {
        // The attribute is rendered as a Training preview. The text is then cut at the first '+'
        // and the part before it is rewrapped in a larger green span.
        _staffAttribute.RefreshWidget(_staff , 1,StaffOperateType.Training);
        var value_str = _staffAttribute.Value.text;
        var split_str = value_str.Split('+');
        if(split_str.Length >= 1)
        {
            _staffAttribute.Value.text = "<color=#28F754><size=40>" + split_str[0] + "</size></color>";
        }
    }

    /// <summary>
    /// Stars up to the current level are lit and the rest are disabled, e.g. level 2 lights indices
    /// 0 and 1 and disables 2 to 4.
    /// </summary>
    private void OnRefreshStar()
    {
        var lastLevel = _staff.Level;
        var i = 0;

        for (i = 0; i < lastLevel; i++)
        {
            _starList[i].enabled = true;
        }
        if (i < 5)
        {
            for(;i < 5; i++)
                _starList[i].enabled = false;
        }
    }

    /// <summary>
    /// Ranks other than the three listed keep whatever sprite the frame already had.
    /// </summary>
    private void ChangeColorByRank(RankType rankType)
    {
        switch (rankType)
        {
            case RankType.Blue:
                _imgRankType.SetSprite("T_ui_gyjx_pattern_001_1");
                break;

            case RankType.Purple:
                _imgRankType.SetSprite("T_ui_gyjx_pattern_001_2");
                break;

            case RankType.Orange:
                _imgRankType.SetSprite("T_ui_gyjx_pattern_001_3");
                break;
        }
    }

    private void OnClickClose()
    {
        // The reward animation starts from the level icon's rect, then the pooled attribute widget
        // is released and the view closes.
        GameSystemLocator.RewardAnimationSystem.AddItem(this , _imgLevelIcon.rectTransform, 3 ,  1);
        MemoryPool.Release(_staffAttribute);
        Close();
    }
}

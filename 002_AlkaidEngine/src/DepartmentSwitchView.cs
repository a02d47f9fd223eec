/*
 * Lists every unlocked department as a scrollable row and shows one extra card for the next map,
 * which is locked, unlockable or marked coming soon. BindMemberProperty derives the next map id
 * from the save's level count and builds one row per saved level. OnRefresh then marks the current
 * map's row selected, scrolls to it, and sets the card's look from the lock state. Map ids are
 * treated as consecutive from 1, since row i holds map i + 1 and rows are looked up by mapID - 1.
 */
using System.Collections.Generic;
using AlkaidEngine;
using DG.Tweening;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 科室切换界面
/// 分为三种状态
/// 1：已经解锁的科室
/// 2：未达到解锁条件的科室
/// 3：可以解锁的科室
/// </summary>
[View(UILayer.Normal, "UP_DepartmentSwitchView", false, 10)]
public class DepartmentSwitchView : UIView
{
    #region private

    /// <summary>
    /// 科室状态
    /// </summary>
    public enum DepartmentState
    {
        /// <summary>
        /// Null is used only for the next-map card, where it selects the coming-soon look.
        /// </summary>
        Null,
        CommonSelect , //科室选中状态
        CommonUnSelect,//科室未选中状态
        CommonLock,     //科室普通锁住状态
        CommonCanUnlock,    //科室普通解锁状态
    }

    //科室item列表
    private List<DepartmentItemWidget> _departmentItemsList = new List<DepartmentItemWidget>();
    
    //已解锁的科室数量
    private int mapNumber = GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Count;
   
    //科室状态列表
    private List<DepartmentState> _departmentStates = new List<DepartmentState>();
    
    /// <summary>
    /// State of the next-map card. It is CommonCanUnlock only when the save holds more levels than
    /// it did when this view object was constructed, and CommonLock otherwise.
    /// </summary>
    private DepartmentState _departmentLock;
    
    private Button _btnClose;
    private ScrollRect _scrollRect;
    
    
    private Image _departmentIcon;
    private TextMeshProUGUI _textdepartment;
    private TextMeshProUGUI _textfloorNumber;
    private GameObject _lockTips;
    private Image _imgIcon;
    private TextMeshProUGUI _textIconNumber;
    private TextMeshProUGUI _textComingSoon;
    private Button _btnCheckLock;
    private GameObject _lockBg;
    private GameObject _unLockBg;
    private Image _imgItemLock;
    private Image _imgItemUnlock;
    private Image _imgLockFloorBg;
    private Image _imgCanUnlockFloorBg;
    /// <summary>
    /// The player's current map id, re-read on each OnRefresh so the matching row is selected.
    /// </summary>
    private int _mapId;
    private int _nextMapId;
    private Map _nextMap;
    private Map _prevmap;

    #endregion

    #region 模板方法

    public override void BindScriptComponent()
    {
        {
            _btnClose = FindChildComponent<Button>("m_btnClose");
            _scrollRect = FindChildComponent<ScrollRect>("DepartmentSwitch/DepartmentUnlockList");
            _btnClose.onClick.AddListener(OnClickClose);
        }
    }


    public override void BindMemberProperty()
    {
        {
            // The next map is one past the saved level count: with 3 saved levels it is map 4, and
            // _prevmap is map 3.
            _nextMapId = GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Count + 1;
            _nextMap = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(_nextMapId);
            // _prevmap is the last saved map; its UnlockTargetNumber decides whether the card
            // shows a next map or coming soon.
            _prevmap = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(_nextMapId - 1);

            InitDepartmentLockItem();
            InitDepartmentUnlockedItem();
        }
    }

    #endregion

    /// <summary>
    /// 初始化科室可解锁界面的节点
    /// </summary>
    void InitDepartmentLockItem()
    {
        _lockBg = this.rectTransform.Find("DepartmentSwitch/DepartmentLockItem/ImgItembg").gameObject;
        _unLockBg = this.rectTransform.Find("DepartmentSwitch/DepartmentLockItem/ImgItemUnlockbg").gameObject;
        _imgItemLock = FindChildComponent<Image>("DepartmentSwitch/DepartmentLockItem/DepartmentIcon");
        _imgItemUnlock = FindChildComponent<Image>("DepartmentSwitch/DepartmentLockItem/DepartmentIcon/_imgItemUnlock");
        _departmentIcon = FindChildComponent<Image>("DepartmentSwitch/DepartmentLockItem/DepartmentIcon/m_imgDepartmentIcon");
        _textdepartment = FindChildComponent<TextMeshProUGUI>("DepartmentSwitch/DepartmentLockItem/m_textdepartment");
        _textfloorNumber = FindChildComponent<TextMeshProUGUI>("DepartmentSwitch/DepartmentLockItem/Floor/m_textfloorNumber");
        _lockTips = this.rectTransform.Find("DepartmentSwitch/DepartmentLockItem/Tips/lockTips").gameObject;
        
        _imgIcon = FindChildComponent<Image>("DepartmentSwitch/DepartmentLockItem/Tips/lockTips/m_imgIcon");
        _textIconNumber = FindChildComponent<TextMeshProUGUI>("DepartmentSwitch/DepartmentLockItem/Tips/lockTips/m_textIconNumber");
        _imgLockFloorBg = FindChildComponent<Image>("DepartmentSwitch/DepartmentLockItem/Floor");
        _imgCanUnlockFloorBg = FindChildComponent<Image>("DepartmentSwitch/DepartmentLockItem/Floor/_imgFloorUnlockBg");
        _textComingSoon = FindChildComponent<TextMeshProUGUI>("DepartmentSwitch/DepartmentLockItem/Tips/m_textComingSoon");
        _btnCheckLock = FindChildComponent<Button>("DepartmentSwitch/DepartmentLockItem/m_btnLockClick");
        _btnCheckLock.onClick.AddListener(OnClickLockClick);

    }

    /// <summary>
    /// 初始化科室已解锁界面的节点
    /// </summary>
    void InitDepartmentUnlockedItem()
    {
        // Rows are created in order so that list index i matches map id i + 1, the lookup that
        // RefreshUnLockedItem relies on.
        for (int i = 0; i < GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Count; i++)
        {
            var unlockItem = CreateWidgetByPath<DepartmentItemWidget>(_scrollRect.content, "UP_DepartmentItemWidget");
            _departmentItemsList.Add(unlockItem);
            _departmentStates.Add(DepartmentState.CommonUnSelect);
            unlockItem._mapId = (i + 1);
        }
    }

    #region 生命周期

    public override void OnRefresh()
    {
        // RefreshRewardItem must run before RefreshLockItem, because RefreshLockItem reads the
        // _departmentLock it sets.
        _mapId = GameSystemLocator.PlayerSystem.CurMapID;
        RefreshRewardItem();
        RefreshUnLockedItem();
        RefreshLockItem();
    }


    public override void RegisterEvent()
    {
        AddUIEvent<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
    }

    #endregion

    /// <summary>
    /// 刷新科室解锁状态
    /// </summary>
    void RefreshRewardItem()
    {
        GameConfig.Map currentDepartmentMap = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(_nextMapId - 1);

        // mapNumber is captured from the save when the view object is constructed, so this branch
        // is taken only if levels were added after that.
        if (GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Count >mapNumber)
        {
            _departmentLock = DepartmentState.CommonCanUnlock;
        }
        else
        {
            _departmentLock = DepartmentState.CommonLock;
        }
    }

    /// <summary>
    /// 刷新已解锁科室
    /// </summary>
    void RefreshUnLockedItem()
    {
        foreach (int mapID in GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Keys)
        {
            if (_mapId == mapID)
            {
                // Requires every saved key to lie between 1 and the row count, since the key minus
                // one indexes both lists directly.
                _departmentStates[mapID - 1] = DepartmentState.CommonSelect;
                _departmentItemsList[mapID - 1]._state = DepartmentState.CommonSelect;
                SetScrollbarPositioning(mapID - 1);
            }
            else
            {
                _departmentStates[mapID - 1] = DepartmentState.CommonUnSelect;
                _departmentItemsList[mapID - 1]._state = DepartmentState.CommonUnSelect;
            }

            _departmentItemsList[mapID - 1].RefreshWidget();
        }
    }

    /// <summary>
    /// 刷新未解锁科室
    /// </summary>
    void RefreshLockItem()
    {
        // An UnlockTargetNumber of -1 on the previous map selects the Null look, which shows
        // coming soon and disables the card's button.
        if (_prevmap.UnlockTargetNumber != -1)
        {
           
            switch (_departmentLock)
            {
                case DepartmentState.CommonLock:
                    SetLockDepartmentItem(DepartmentState.CommonLock);
                    break;
                case DepartmentState.CommonCanUnlock:
                    SetLockDepartmentItem(DepartmentState.CommonCanUnlock);
                    break;
            }
        }
        else
        {
            SetLockDepartmentItem(DepartmentState.Null);
        }
    }

    void SetLockDepartmentItem(DepartmentState state)
    {
         // The label and icon come from the next map's config in every state; only the colour,
         // tips and image variants differ below.
         _nextMap = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(_nextMapId);
         _textdepartment.text = _nextMap.Name.Localize();
         _textfloorNumber.text = "L" + _nextMapId.ToString();
         _departmentIcon.SetSprite(_nextMap.DepartmentTypeIcon);
         

        switch (state)
        {
            case DepartmentState.CommonLock:
                SetItemImageState(false);
                _textdepartment.color = new Color(0.40784314f, 0.43529412f, 0.58431375f);
                _lockTips.SetActive(true);
                _textComingSoon.enabled = false;
                break;
            case DepartmentState.CommonCanUnlock:
                SetItemImageState(true);
                _textdepartment.color = new Color(0.20392157f, 0.38039216f, 0.5529412f);
                _lockTips.SetActive(false);
                _textComingSoon.enabled = false;
                break;
            case DepartmentState.Null:
                SetItemImageState(false);
                _textdepartment.color = new Color(0.40784314f, 0.43529412f, 0.58431375f);
                _lockTips.SetActive(false);
                _btnCheckLock.interactable = false;
                _textComingSoon.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Switches each locked/unlockable image pair in one place, so the two images of a pair never
    /// show together, and greys the icon when the card cannot be unlocked.
    /// </summary>
    void SetItemImageState(bool isCanUnlock)
    {
        _lockBg.SetActive(!isCanUnlock);
        _unLockBg.SetActive(isCanUnlock);
        _imgItemLock.enabled = !isCanUnlock;
        _imgItemUnlock.enabled = isCanUnlock;
        _imgLockFloorBg.enabled = !isCanUnlock;
        _imgCanUnlockFloorBg.enabled = isCanUnlock;
        _departmentIcon.ToggleGrayscale(!isCanUnlock);
    }

    void SetScrollbarPositioning(int index)
    {
        int lastIndex = _scrollRect.content.childCount - 1;
        // Maps the row index to a 0–1 scroll value: with 5 rows, index 2 gives 2/4 = 0.5. A single
        // row gives 0 instead of dividing by zero.
        float position = lastIndex > 0 ? (float)index / lastIndex : 0f;
        _scrollRect.normalizedPosition = new Vector2(0, position);
    }

    /// <summary>
    /// When locked, a localized popup is shown. When unlockable, a row for the next map is
    /// appended, the next id is recomputed from the save count, and the card is reset to locked
    /// before it is redrawn.
    /// </summary>
    void OnClickLockClick()
    {
        if (_departmentLock == DepartmentState.CommonLock)
        {
            // The notification text comes from a localization key; the save is not changed here.
            GameSystemLocator.PopupNotificationSystem.DepartmentUnlock(ModuleLocator.Localization.GetString("9500008"),PopupNotificationType.Normal);
           
        }
        else if (_departmentLock == DepartmentState.CommonCanUnlock)
        {
            var item = CreateWidgetByPath<DepartmentItemWidget>(_scrollRect.content, "UP_DepartmentItemWidget");
            _departmentItemsList.Add(item);
            _departmentStates.Add(DepartmentState.CommonUnSelect);
            item._state = DepartmentState.CommonUnSelect;
            // The new row takes _nextMapId as it was before the recompute below, so it must be
            // assigned first.
            item._mapId = _nextMapId;
            item.RefreshWidget();
            _nextMapId = GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Count + 1;
            _departmentLock = DepartmentState.CommonLock;
            RefreshLockItem();
        }
    }


    /// <summary>
    /// Any pending map change closes this view.
    /// </summary>
    private void OnWillChangeMap(int mapid)
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        Close();
    }
}

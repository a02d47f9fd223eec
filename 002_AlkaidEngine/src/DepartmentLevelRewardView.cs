/*
 * Lists department level rewards in a vertical scroll, one DepartmentLevelWidget per reward
 * config, with the highest config at the top. BindMemberProperty creates the widgets once.
 * OnRefresh then assigns configs to them in reverse order and sets the progress end pieces, the
 * single goto button and the scroll position. Widgets call back into SetUpgradePathActive and
 * ScrollToTheLastUnclaimedReward. Config index i pairs with reward ID i + 1, both in OnRefresh and
 * in GetLastUnclaimedRewardIndex.
 */
using System.Collections.Generic;
using DG.Tweening;
using GameBase;
using GameConfig;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using AlkaidEngine;
using TMPro;

[View((int)(UILayer.Popup), 10, isGroup: true)]
public class DepartmentLevelRewardView : UIView
{
    /// <summary>
    /// Pixel height of one row. The viewport height divided by this gives how many rows fit.
    /// </summary>
    private const float ITEM_HEIGHT = 290;
    private int _totalItemCount;
    /// <summary>
    /// A float, because a partly visible row counts. For example, an 870-pixel viewport gives 870 /
    /// 290 = 3.
    /// </summary>
    private float _visibleItemCount;
    private float _scrollStep;
    private List<DepartmentLevelWidget> _departmentLevelWidgets = new List<DepartmentLevelWidget>();

    private CurrencyWidget _currencyWidget;

    private Image _imgIcon;
    private TextMeshProUGUI _textDepartmentName;
    private TextMeshProUGUI _textCurrentLv;
    private ScrollRect _scrollReward;
    private Button _btnClose;
    private Button _btnCloseUpgradePath;
    private GameObject _goUpgradePath;
    private Button _btnUpgradeStaff;
    private Button _btnUpgradeRoom;

    public override void BindScriptComponent()
    {
        _imgIcon = FindChildComponent<Image>($"Image/LevelImg/m_imgIcon");
        _textDepartmentName = FindChildComponent<TextMeshProUGUI>($"Image/m_textDepartmentName");
        _textCurrentLv = FindChildComponent<TextMeshProUGUI>($"Image/m_textCurrentLv");
        _scrollReward = FindChildComponent<ScrollRect>($"m_scrollReward");
        _btnClose = FindChildComponent<Button>($"m_btnClose");
        _btnCloseUpgradePath = FindChildComponent<Button>($"m_btnCloseUpgradePath");
        _btnCloseUpgradePath.onClick.AddListener(OnClick_btnCloseUpgradePathBtn);
        _goUpgradePath = FindChild($"m_goUpgradePath").gameObject;
        _btnUpgradeStaff = FindChildComponent<Button>($"m_goUpgradePath/m_btnUpgradeStaff");
        _btnUpgradeRoom = FindChildComponent<Button>($"m_goUpgradePath/m_btnUpgradeRoom");

        _btnClose.onClick.AddListener(OnClick_btnCloseBtn);
        _btnUpgradeStaff.onClick.AddListener(OnClick_btnUpgradeStaffBtn);
        _btnUpgradeRoom.onClick.AddListener(OnClick_btnUpgradeRoomBtn);
    }

    public override void BindMemberProperty()
    {
        _currencyWidget = CreateWidget<CurrencyWidget>(this.rectTransform, "CurrencyTopWidget");
        // Creates as many widgets as there are configs at bind time; the countdown only sets how
        // many. OnRefresh indexes these widgets by config position, so the config count must not
        // grow past this number later.
        for (int i = GameSystemLocator.PlayerSystem.DepartmentLevelRewardConfigs.Count - 1; i >= 0; i--)
        {
            var widget = CreateWidgetByPath<DepartmentLevelWidget>(_scrollReward.content, $"UP_DepartmentLevelWidget");
            _departmentLevelWidgets.Add(widget);
        }
    }

    private void OnClick_btnCloseBtn()
    {
        Close();
    }

    private void OnClick_btnUpgradeStaffBtn()
    {
        // If no staff member is returned, nothing opens and this view stays open.
        var staff = GameBase.Singleton<SimulateDirector>.Instance.GetLowestLevelStaff();
        if (staff == null)
            return;
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(staff.Owner, staff);
        Close();
    }

    private void OnClick_btnUpgradeRoomBtn()
    {
        // If no zone is returned, nothing opens and this view stays open.
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetLowestLevelZone();
        if (zone == null)
            return;
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
        Close();
    }

    private void OnClick_btnCloseUpgradePathBtn()
    {
        _btnCloseUpgradePath.gameObject.SetActive(false);
        _goUpgradePath.SetActive(false);
    }

    public void SetUpgradePathActive(bool bActive, Transform clickFrom = null)
    {
        _btnCloseUpgradePath.gameObject.SetActive(bActive);
        _goUpgradePath.SetActive(bActive);
        if (bActive && clickFrom != null)
        {
            // Places the upgrade-path panel two world units above the goto button that was
            // clicked.
            _goUpgradePath.transform.position = clickFrom.position + Vector3.up * 2;
        }
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();
        // Resets the upgrade-path panel and its close button to hidden on every refresh.
        SetUpgradePathActive(false);
        var mapId = GameSystemLocator.PlayerSystem.CurMapID;
        // The current map ID is cast to IllnessProficiencyType to look up the icon, so map IDs and
        // that enum must share values.
        _imgIcon.SetSprite(GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessProficiencyTypeTable.Get((IllnessProficiencyType)mapId).Icon);
        _textDepartmentName.text = ModuleLocator.Localization.GetString<string>("9500015", GameSystemLocator.PlayerSystem.MapConfig.Name.Localize());
        _textCurrentLv.text = ModuleLocator.Localization.GetString<int>("9500016", GameSystemLocator.PlayerSystem.HospitalLevel);

        var rewardConfigs = GameSystemLocator.PlayerSystem.DepartmentLevelRewardConfigs;
        _totalItemCount = rewardConfigs.Count;

        // Must run after _totalItemCount is set, because the step is derived from it.
        CalculateScrollStep();

        // 由于列表是反向插入，所以id从大到小往下标识
        for (int i = rewardConfigs.Count - 1, j = 0; i >= 0; i--, j++)
        {
            // With 5 configs, widget 0 gets config 4 as reward 5 and widget 4 gets config 0 as
            // reward 1, so the bottom row is the lowest reward.
            _departmentLevelWidgets[j].OnRefreshWidget(rewardConfigs[i], i + 1);
        }

        // Runs after every widget's OnRefreshWidget, so the end-point progress set here overrides
        // what each widget's RefreshReward left.
        RefreshEndStateBg();
        RefreshGotoBtnState();
        // Jumps straight to the position when the view opens. Later calls from claims animate
        // instead.
        ScrollToTheLastUnclaimedReward(true);
    }

    /// <summary>
    /// 根据可视区域计算每次滚动应该滚动的量
    /// </summary>
    private void CalculateScrollStep()
    {
        // Normalized position 0 is the bottom, and config index i sits i rows from the bottom, so
        // index × step gives its position. For example, 10 items with 3 visible give a step of 1/7
        // ≈ 0.143, and index 3 maps to ≈ 0.43. The step assumes there are more items than visible
        // rows.
        _visibleItemCount = _scrollReward.viewport.rect.height / ITEM_HEIGHT;
        _scrollStep = 1.0F / (_totalItemCount - _visibleItemCount);
    }

    /// <summary>
    /// 刷新Goto按钮的状态
    /// </summary>
    public void RefreshGotoBtnState()
    {
        var rewardConfigs = GameSystemLocator.PlayerSystem.DepartmentLevelRewardConfigs;
        int reachedIndex = 0;
        for (int i = 0; i < rewardConfigs.Count; i++)
        {
            // Keeps the last index whose level has been reached. It stays 0 when no level is
            // reached.
            if (rewardConfigs[i].Level <= GameSystemLocator.PlayerSystem.HospitalLevel)
            {
                reachedIndex = i;
            }
        }

        // When the final reward's level is reached there is no further level to aim for, so no
        // goto button is shown.
        if (reachedIndex == rewardConfigs.Count - 1)
        {
            return;
        }

        // Converts the config index to a widget index, because the widgets are reversed. For
        // example, levels 1, 3, 5, 7 with hospital level 4 give reachedIndex 1 and widget 2.
        // ShowGotoBtn still checks the level, so when nothing is reached the bottom row keeps its
        // button hidden.
        _departmentLevelWidgets[rewardConfigs.Count - reachedIndex - 1].ShowGotoBtn();
    }

    /// <summary>
    /// 刷新进度条边缘状态
    /// </summary>
    private void RefreshEndStateBg()
    {
        int unlockRewardCount = GetUnlockRewardCount();
        // The bottom widget keeps only the upper track background and the top widget only the
        // lower one. With a single item both calls hit widget 0, and the second call wins.
        _departmentLevelWidgets[_totalItemCount - 1].RefreshEndPointStateBg(true, false);
        _departmentLevelWidgets[0].RefreshEndPointStateBg(false, true);
        if (unlockRewardCount > 0)
        {
            // Targets config index unlockRewardCount − 1. For example, 10 rewards with 4 unlocked
            // target widget 6, which holds config 3, and show only its lower fill.
            _departmentLevelWidgets[_totalItemCount - unlockRewardCount].RefreshEndPointState(false, true);
        }
    }

    /// <summary>
    /// 滚动列表到最后一个未领取的奖励
    /// </summary>
    /// <param name="setImmediate"></param>
    public void ScrollToTheLastUnclaimedReward(bool setImmediate = false)
    {
        if (setImmediate)
        {
            _scrollReward.verticalNormalizedPosition = GetLastUnclaimedRewardIndex() * _scrollStep;
        }
        else
        {
            // Tweens from the current position over 0.2 seconds. The target index is read once,
            // when the tween is created.
            DOTween.To(() => _scrollReward.verticalNormalizedPosition,
                x => _scrollReward.verticalNormalizedPosition = x,
                GetLastUnclaimedRewardIndex() * _scrollStep, 0.2f);
        }
    }

    /// <summary>
    /// 获取已解锁的奖励数
    /// </summary>
    /// <returns></returns>
    private int GetUnlockRewardCount()
    {
        var rewardConfigs = GameSystemLocator.PlayerSystem.DepartmentLevelRewardConfigs;
        int count = 0;
        for (int i = 0; i < rewardConfigs.Count; i++)
        {
            if (rewardConfigs[i].Level <= GameSystemLocator.PlayerSystem.HospitalLevel)
            {
                count += 1;
            }
        }

        return count;
    }

    /// <summary>
    /// 获取最后一个未领取的奖励index
    /// </summary>
    /// <returns></returns>
    private int GetLastUnclaimedRewardIndex()
    {
        var rewardConfigs = GameSystemLocator.PlayerSystem.DepartmentLevelRewardConfigs;
        int _lastUnclaimedIndex = 0;
        for (int i = 0; i < rewardConfigs.Count; i++)
        {
            int rewardId = i + 1;
            // Each claimed reward moves the fallback forward, and the first reward that is reached
            // but unclaimed is returned at once. For example, rewards 1 and 2 claimed and reward 3
            // reached gives index 2. With nothing claimed or reached the result is 0, the bottom.
            // Locked unclaimed entries are skipped.
            if (GameSystemLocator.PlayerSystem.IsLevelRewardClaimed(rewardId))
            {
                _lastUnclaimedIndex = i;
            }
            else if (rewardConfigs[i].Level <= GameSystemLocator.PlayerSystem.HospitalLevel)
            {
                return i;
            }
        }

        return _lastUnclaimedIndex;
    }
}

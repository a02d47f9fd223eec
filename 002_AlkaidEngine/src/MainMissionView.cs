/*
 * Shows up to three main-mission slots, one for each mission line the mission system exposes
 * (MissionLine1ID to MissionLine3ID). Each slot has a reward icon, a localized description, a
 * progress counter, and either a Go or a Claim button. BindScriptComponent resolves the child
 * widgets once and wires each button with its slot index. After that, OnRefresh and the mission
 * and neighborhood events call RefreshMissionItems or RefreshMissionItem, which hide a slot when
 * its line is empty, when its mission's level is above the neighborhood unlock level, or when it
 * is already claimed. Go routes to another view or the camera based on the mission's condition
 * type and then closes this view; Claim records the slot so the later claimed event can redraw it,
 * and a banner appears once every slot is hidden.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the view on the normal UI layer under the resource name UP_MainMissionView.
/// </summary>
[View(UILayer.Normal, "UP_MainMissionView", true, 10)]
public class MainMissionView : UIView
{
    private Button _btnClose;

    private TextMeshProUGUI _textProgress;
    private CurrencyWidget _currencyWidget;
    
    private MainMissionItem[] _mainMissionItems = new MainMissionItem[3];
    /// <summary>
    /// Holds the slot index of the most recent Claim click. OnMissionClaimed reads it because the
    /// claimed event carries no mission ID.
    /// </summary>
    private int _lastedInteractedIndex;
    
    private Button _btnNextMission;
    
    /// <summary>
    /// Shown only when no slot's available node is active, as decided by
    /// RefreshAllMissionItemFinishTips.
    /// </summary>
    private GameObject _goFinishAllMission;
    
    /// <summary>
    /// Every lookup here goes by child path, so renaming a node in the hierarchy makes the matching
    /// lookup fail. Button listeners are added once here; the refresh code only toggles button
    /// visibility.
    /// </summary>
    public override void BindScriptComponent()
    {
        _btnClose = FindChildComponent<Button>("m_btnTaptoClose");
        _btnClose.onClick.AddListener(OnCloseButtonClick);
        
        BindAllNeighborhoodBlockComponent();
        
        BindAllMissionItemBlockComponent();

        _goFinishAllMission = FindChild("FinishAllMission").gameObject;
        
        // Creates the currency bar under this view's root. OnRefresh refreshes it after the
        // mission slots.
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
        _currencyWidget.CloseResearchPoint();
    }

    private void BindAllNeighborhoodBlockComponent()
    {
        // Resolves the same progress label that slot 0 also binds as its own _textProgress.
        _textProgress = FindChildComponent<TextMeshProUGUI>($"MissionContent/MainMission0/m_available/m_progressCount/m_textProgress");
    }

    private void BindAllMissionItemBlockComponent()
    {
        // Builds one MainMissionItem per slot from the paths MissionContent/MainMission0 to
        // MainMission2. The slot's root node serves both as the available node and as the
        // background image.
        for (int i = 0; i < 3; i++)
        {
            MainMissionItem item = new MainMissionItem
            {
                _availableNode = FindChild($"MissionContent/MainMission{i}").gameObject,
                _imgBackground = FindChildComponent<Image>($"MissionContent/MainMission{i}"),
                _imgRewardBackground = FindChildComponent<Image>($"MissionContent/MainMission{i}/m_available/m_imgRewardbg"),
                _imgIcon = FindChildComponent<Image>($"MissionContent/MainMission{i}/m_available/m_imgIcon"),
                _textCount = FindChildComponent<TextMeshProUGUI>($"MissionContent/MainMission{i}/m_available/m_imgIcon/m_textCount"),
                _textMissionContent = FindChildComponent<TextMeshProUGUI>($"MissionContent/MainMission{i}/m_available/m_textMissionContent"),
                _textProgress = FindChildComponent<TextMeshProUGUI>($"MissionContent/MainMission{i}/m_available/m_progressCount/m_textProgress"),
                _btnGo = FindChildComponent<Button>($"MissionContent/MainMission{i}/m_available/m_progressCount/m_btnGo")
            };

            // Copies i because a lambda inside a for loop captures the single shared loop
            // variable. Without the copy, every button would pass 3 once the loop ends, which is
            // outside the array.
            int itemIndex = i;
            item._btnGo.onClick.AddListener(() => { OnGoButtonClick(itemIndex); });
            // Claim uses the same captured index, so both buttons of a slot always act on the same
            // mission line.
            item._btnClaim = FindChildComponent<Button>($"MissionContent/MainMission{i}/m_available/m_progressCount/m_btnClaim");
            item._btnClaim.onClick.AddListener(() => { OnClaimButtonClick(itemIndex); });

            _mainMissionItems[i] = item;
        }
    }

    /// <summary>
    /// The claimed and unlock events carry no payload and trigger a partial or full redraw. The
    /// completion event carries a mission ID, which is mapped back to a slot.
    /// </summary>
    public override void RegisterEvent()
    {
        AddUIEvent(MissionEvent.OnMissionClaimed, OnMissionClaimed);
        AddUIEvent(HospitalEvent.OnNeighborhoodUnlock, OnNeighborhoodUnlock);
        AddUIEvent<int>(MissionEvent.OnMissionComplete, OnMissionComplete);
    }

    /// <summary>
    /// RefreshMissionItems must run before RefreshAllMissionItemFinishTips, because the banner
    /// reads the activeSelf flags the slot refresh has just set.
    /// </summary>
    public override void OnRefresh()
    {
        RefreshMissionItems();
        _currencyWidget.OnRefresh();
        RefreshMissionWeakGuide();
        RefreshAllMissionItemFinishTips();
    }

    /// <summary>
    /// Counts the slots still showing. For example, with slots 0 and 2 hidden and slot 1 shown the
    /// count is 1 and the banner stays hidden; the banner appears only when all three slots are
    /// hidden.
    /// </summary>
    private void RefreshAllMissionItemFinishTips()
    {
        int canNotFinishCount = 0;
        foreach (MainMissionItem mainMissionItem in _mainMissionItems)
        {
            if (mainMissionItem._availableNode.activeSelf)
            {
                canNotFinishCount++;
            }
        }

        _goFinishAllMission.gameObject.SetActive(canNotFinishCount == 0);
    }
    
    /// <summary>
    /// Hides the slot's whole available node, which is also the flag the finish banner counts.
    /// </summary>
    private void SetUnavailable(int index, bool isFinished)
    {
        _mainMissionItems[index]._availableNode.SetActive(false);
    }

    private void RefreshMissionItems()
    {
        if (GameSystemLocator.MissionSystem.MissionLine1ID != 0)
        {
            RefreshMissionItem(0, GameSystemLocator.MissionSystem.MissionLine1ID);
        }

        if (GameSystemLocator.MissionSystem.MissionLine2ID != 0)
        {
            _mainMissionItems[1]._availableNode.SetActive(true);
            RefreshMissionItem(1, GameSystemLocator.MissionSystem.MissionLine2ID);
        }
        else
        {
            SetUnavailable(1, false);
        }

        if (GameSystemLocator.MissionSystem.MissionLine3ID != 0)
        {
            _mainMissionItems[2]._availableNode.SetActive(true);
            RefreshMissionItem(2, GameSystemLocator.MissionSystem.MissionLine3ID);
        }
        else
        {
            SetUnavailable(2, false);
        }
    }

    /// <summary>
    /// Hides the slot when the mission's Level exceeds the player's NeighborhoodUnlockLevel or when
    /// the mission is already claimed. Otherwise it shows the slot, fills the reward from
    /// Rewards[0], and, depending on the condition type, formats the localized description and a
    /// (current/target) counter. A value at or above the target marks the mission complete, which
    /// swaps Go for Claim.
    /// </summary>
    private void RefreshMissionItem(int index, int id)
    {
        MissionConfig missionConfig = GameSystemLocator.MissionSystem.GetMissionConfig(id);
        // The level gate runs before the state lookup, so a locked mission stays hidden even when
        // its progress is already met.
        if (missionConfig.Level > GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel)
        {
            SetUnavailable(index, false);
            
            return;
        }

        MissionState missionState = GameSystemLocator.MissionSystem.GetMissionStateByID(id);
        
        MainMissionItem missionItem = _mainMissionItems[index];

        // A claimed mission keeps the slot hidden for as long as its line holds this ID.
        if (missionState.Claimed)
        {
            SetUnavailable(index,true);
            
            return;
        }

        missionItem._availableNode.SetActive(true);

        // Only the first reward entry is displayed, and Rewards must contain at least one entry or
        // this index throws.
        ItemRewardInfo itemRewardInfo = missionConfig.Rewards[0];
        ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(itemRewardInfo.ItemID);
        missionItem._imgIcon.SetSprite(itemConfig.Icon);
        missionItem._textCount.text = $"{itemRewardInfo.Count}";

        // Stays false for any condition type without a case below. Such a slot gets its Go button
        // from IsNeedGoButtonVisible and keeps its previous description and counter text.
        bool isComplete = false;
        switch (missionConfig.Condition)
        {
            // Count-style conditions use Param1 as both the only format argument and the target.
            // For example, Value 2 with Param1 5 shows (2/5) and stays incomplete, while Value 5
            // shows (5/5) and completes.
            case MissionConditionType.UnlockCertainCount_Zone:
            case MissionConditionType.UnlockCertainCount_FacilityBase:
            case MissionConditionType.BuildLevelX_Facility:
            case MissionConditionType.UpgradeFacilitiesNTimes:
            case MissionConditionType.TrainStaffNTimes:
            {
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param1);
                if (missionState.Value < missionConfig.Param1)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 is a facility instance ID, and the zone table is read at Param1 / 100 using
            // integer division, so 1203 gives 12. Param2 is the target level and the last format
            // argument.
            case MissionConditionType.UpgradeSpecificFacilityToLevelN:
            {
                FacilityInstConfig facilityInstConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.FacilityInstConfigTable.Get(missionConfig.Param1);
                // The facility name comes from the level-1 base-info row of the instance's base
                // ID.
                FacilityBaseInfoConfig facilityBaseInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.Get(facilityInstConfig.FacilityBaseID, 1);
                ZoneInstConfig targetZoneConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(missionConfig.Param1 / 100);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), targetZoneConfig.Name.Localize(), facilityBaseInfoConfig.Name.Localize(), missionConfig.Param2);
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Binary condition: Value 0 shows (0/1), and any other value shows (1/1) and
            // completes.
            case MissionConditionType.BuildSpecificZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize());
                if (missionState.Value == 0)
                {
                    missionItem._textProgress.text = "(0/1)";
                }
                else
                {
                    missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize());
                    missionItem._textProgress.text = "(1/1)";
                    isComplete = true;
                }
            }
                break;
            // Param1 is the zone ID. Param2 is the target rank, used both as the second format
            // argument and as the counter's denominator.
            case MissionConditionType.UpgradeSpecificZoneToRankN:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize(), missionConfig.Param2);
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 is the zone, Param2 is the facility type cast to FacilityType for the name
            // lookup, Param3 is the level shown in the text, and Param4 is the count target. The
            // format order is zone, count, facility name, level.
            case MissionConditionType.UpgradeNFacilitiesOfTypeInZoneIDToLevelM:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                FacilityBaseInfoConfig facilityBaseInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.GetByFacilityType((FacilityType)missionConfig.Param2);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), new object[] { zone.ZoneInstConfig.Name.Localize(), missionConfig.Param4, facilityBaseInfoConfig.Name.Localize(), missionConfig.Param3 });
                if (missionState.Value < missionConfig.Param4)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param4 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param4 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param3 is the target count and Param2 the level. Both follow the zone name in the
            // text, count first.
            case MissionConditionType.UpgradeNFacilitiesInZoneIDToLevelM:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize(), missionConfig.Param3, missionConfig.Param2);
                if (missionState.Value < missionConfig.Param3)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param2 is the number of facilities to upgrade in zone Param1, used both in the text
            // and as the target.
            case MissionConditionType.UpgradeNFacilitiesInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize(), missionConfig.Param2);
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 keys the zone base-info row whose TypeName is displayed, and Param2 is the
            // target count.
            case MissionConditionType.ConstructNSpecificTypeZones:
            {
                ZoneBaseInfoConfig zoneBaseInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param2, zoneBaseInfoConfig.TypeName.Localize());
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    isComplete = true;
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
            }
                break;
            // Param3 is the target count and Param2 the level. Once complete, the counter shows
            // Param3 over Param3, so a Value of 5 with a target of 3 reads (3/3) rather than
            // (5/3).
            case MissionConditionType.ConstructNSpecificTypeZonesToLevelM:
            {
                ZoneBaseInfoConfig zoneBaseInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param3, missionConfig.Param2, zoneBaseInfoConfig.TypeName.Localize());
                if (missionState.Value < missionConfig.Param3)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                }
                else
                {
                    missionItem._textProgress.text = $"({missionConfig.Param3}/{missionConfig.Param3})";
                    isComplete = true;
                }
            }
                break;
            // Param1 is the zone, Param2 the staff type, and Param3 the target count. On
            // completion the counter also shows target over target instead of the raw value.
            case MissionConditionType.RecruitmentNSpecificTypeStaffsInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                StaffTypeInfoConfig staffTypeInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get((StaffType)missionConfig.Param2);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize(), missionConfig.Param3, staffTypeInfoConfig.Name.Localize());
                if (missionState.Value < missionConfig.Param3)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                }
                else
                {
                    missionItem._textProgress.text = $"({missionConfig.Param3}/{missionConfig.Param3})";
                    isComplete = true;
                }
            }
                break;
            // Param3 is the target level; it appears in the text and also serves as the counter
            // target.
            case MissionConditionType.TrainingSpecificTypeStaffToLevelMInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                StaffTypeInfoConfig staffTypeInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get((StaffType)missionConfig.Param2);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), zone.ZoneInstConfig.Name.Localize(), staffTypeInfoConfig.Name.Localize(), missionConfig.Param3);
                if (missionState.Value < missionConfig.Param3)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param4 is the staff-count target and Param3 the level. The text order is zone,
            // count, level, staff name.
            case MissionConditionType.PromoteNStaffToLevelMInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                StaffTypeInfoConfig staffTypeInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get((StaffType)missionConfig.Param2);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), new object[] { zone.ZoneInstConfig.Name.Localize(), missionConfig.Param4, missionConfig.Param3, staffTypeInfoConfig.Name.Localize() });

                if (missionState.Value < missionConfig.Param4)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param4 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param4 + ")";
                    isComplete = true;
                }
            }
                break;
            // Variant without a zone: Param1 is the staff type, Param3 the count target, and
            // Param2 the level.
            case MissionConditionType.PromoteNEmployeesOfTypeToLevelM:
            {
                StaffTypeInfoConfig staffTypeInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get((StaffType)missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param3, missionConfig.Param2, staffTypeInfoConfig.Name.Localize());
                if (missionState.Value < missionConfig.Param3)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                    isComplete = true;
                }
            }
                break;
            // Binary condition: Value 0 shows (0/1), and any other value completes the mission.
            case MissionConditionType.ResearchUnlockSpecificDisease:
            {
                IllnessConfig illnessConfig =GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.Get(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), illnessConfig.Name.Localize());
                if (missionState.Value == 0)
                {
                    missionItem._textProgress.text = "(0/1)";
                }
                else
                {
                    isComplete = true;
                }
            }
                break;
            // Param1 is the number of diseases to unlock, used both in the text and as the counter
            // target.
            case MissionConditionType.ResearchUnlockNDiseases:
            {
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param1);
                if (missionState.Value < missionConfig.Param1)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param2 is the count target and Param1 the level. The text receives the count first,
            // then the level.
            case MissionConditionType.DeepResearchNDiseasesToLevelM:
            {
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param2, missionConfig.Param1);
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 is the quarantine count target.
            case MissionConditionType.QuarantineCertainCount_Illness:
            {
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param1);
                if (missionState.Value < missionConfig.Param1)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                    isComplete = true;
                }
            }
                break;
            // Reassigns itemConfig to the item being collected (Param1) after the reward icon has
            // already been set from the reward item. Param2 is the target amount.
            case MissionConditionType.AccumulateNSpecificTypeItems:
            {
                itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param2, itemConfig.Name.Localize());
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 keys the illness whose name is displayed, and Param2 is the target count.
            case MissionConditionType.KillInsiderCount:
            {
                IllnessConfig illnessConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.Get(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), illnessConfig.Name.Localize(), missionConfig.Param2);
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            case MissionConditionType.KillInsider:
            {
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param1);
                if (missionState.Value < missionConfig.Param1)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                    isComplete = true;
                }
            }
                break;
            // Takes the same inputs as KillInsiderCount, but the text receives the count before
            // the illness name.
            case MissionConditionType.KillInsiderXTimes:
            {
                IllnessConfig illnessConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.Get(missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param2, illnessConfig.Name.Localize());
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 is a facility type and Param2 the count target.
            case MissionConditionType.UpgradeNFacilitiesOfType:
            {
                FacilityBaseInfoConfig facilityBaseInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.GetByFacilityType((FacilityType)missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param2, facilityBaseInfoConfig.Name.Localize());
                if (missionState.Value < missionConfig.Param2)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param2 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param3 is the count target and Param2 the level. The text gets count, then level,
            // then facility name.
            case MissionConditionType.UpgradeNFacilitiesOfTypeToLevelM:
            {
                FacilityBaseInfoConfig facilityBaseInfoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.GetByFacilityType((FacilityType)missionConfig.Param1);
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param3, missionConfig.Param2, facilityBaseInfoConfig.Name.Localize());
                if (missionState.Value < missionConfig.Param3)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 +")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param3 + ")";
                    isComplete = true;
                }
            }
                break;
            // Param1 is the number of neighborhood missions to complete.
            case MissionConditionType.CompleteXNeighborhoodMission:
            {
                missionItem._textMissionContent.text = string.Format(missionConfig.Desc.Localize(), missionConfig.Param1);
                if (missionState.Value < missionConfig.Param1)
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                }
                else
                {
                    missionItem._textProgress.text = "(" + missionState.Value + "/" + missionConfig.Param1 + ")";
                    isComplete = true;
                }
            }
                break;
        }

        // A completed mission hides Go and shows Claim with the completed counter color. Otherwise
        // Claim is hidden, and Go shows only for condition types that IsNeedGoButtonVisible
        // accepts.
        if (isComplete)
        {
            missionItem._textProgress.color = new Color(18.0f / 255.0f, 187.0f / 255.0f, 78.0f / 255.0f);
            missionItem._btnGo.gameObject.SetActive(false);
            missionItem._btnClaim.gameObject.SetActive(true);
        }
        else
        {
            missionItem._btnGo.gameObject.SetActive(IsNeedGoButtonVisible(missionConfig.Condition));
            missionItem._btnClaim.gameObject.SetActive(false);
            missionItem._textProgress.color = new Color(127.0f / 255.0f, 142.0f / 255.0f, 160.0f / 255.0f);
        }
    }
    
    /// <summary>
    /// Opens the view for working on the slot's current mission, chosen by condition type and, for
    /// zone missions, by the zone's state. The mission ID is read fresh from the mission line on
    /// each click. Every path ends in Close, including types with no action and cases where no
    /// target is found.
    /// </summary>
    private void OnGoButtonClick(int index)
    {
        int missionId = GetCurMissionIDByIndex(index);
        MissionConfig missionConfig = GameSystemLocator.MissionSystem.GetMissionConfig(missionId);
        switch (missionConfig.Condition)
        {
            // The listed no-action types and every type without a case simply fall through to
            // Close.
            default:
                break;
            case MissionConditionType.BuildLevelX_Facility:
            case MissionConditionType.UpgradeFacilitiesNTimes:
            case MissionConditionType.TrainStaffNTimes:
                break;
            case MissionConditionType.UpgradeSpecificFacilityToLevelN:
            {
                Facility facility = SimulateDirector.Instance.GetFacilityById(missionConfig.Param1);
                // Here Param1 is a facility ID. The upgrade view opens on that facility's zone,
                // with the facility passed along with it.
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(facility.Zone, facility);
            }
                break;
            // A zone still building opens the speed-up view, an unlockable zone opens the build
            // view, and a zone pending ribbon cutting moves the camera to its marker. Any other
            // state only closes this view.
            case MissionConditionType.BuildSpecificZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                if (zone.ZoneState == ZoneState.E_Building)
                {
                    ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                }
                else if (zone.ZoneState == ZoneState.E_CanUnlock)
                {
                    ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                }
                else if (zone.ZoneState == ZoneState.E_PendingRibbonCutting)
                {
                    GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position);
                }
            }
                break;
            // Uses the same dispatch as BuildSpecificZoneID, plus the unlocked state, which opens
            // the facility upgrade view for the whole zone.
            case MissionConditionType.UpgradeSpecificZoneToRankN:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                if (zone.ZoneState == ZoneState.E_Building)
                {
                    ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                }
                else if (zone.ZoneState == ZoneState.E_CanUnlock)
                {
                    ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                }
                else if (zone.ZoneState == ZoneState.E_PendingRibbonCutting)
                {
                    GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position);
                }
                else if (zone.ZoneState == ZoneState.E_Unlocked)
                {
                    ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
                }
            }
                break;
            // Opens the upgrade view for zone Param1, whatever the zone's state.
            case MissionConditionType.UpgradeNFacilitiesOfTypeInZoneIDToLevelM:
            {
                Zone targetZone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(targetZone);
            }
                break;
            // FindBuildableZone looks up a zone for Param1. If it returns null, or returns a zone
            // that is neither building nor unlockable, nothing opens and the view just closes.
            case MissionConditionType.ConstructNSpecificTypeZones:
            {
                Zone zone = SimulateDirector.Instance.FindBuildableZone(missionConfig.Param1, true);
                if (zone != null)
                {
                    if (zone.IsInBuilding())
                    {
                        ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                    }
                    else if (zone.CanUnlock())
                    {
                        ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                    }
                }
            }
                break;
            // An unlocked zone opens the upgrade view with a recruitable staff passed along. A
            // zone that is not unlocked follows the speed-up or build path instead.
            case MissionConditionType.RecruitmentNSpecificTypeStaffsInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                if (zone != null)
                {
                    if (zone.IsUnlocked())
                    {
                        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, zone.GetARecruitableStaff());
                    }
                    else if (zone.IsInBuilding())
                    {
                        ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                    }
                    else if (zone.CanUnlock())
                    {
                        ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                    }
                }
            }
                break;
            case MissionConditionType.TrainingSpecificTypeStaffToLevelMInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                if (zone != null)
                {
                    if (zone.IsUnlocked())
                    {
                        // Prefers a trainable staff and falls back to a recruitable one when the
                        // first lookup returns null.
                        Staff staff = zone.GetATrainableStaff() ?? zone.GetARecruitableStaff();
                        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, staff);
                    }
                    else if (zone.IsInBuilding())
                    {
                        ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                    }
                    else if (zone.CanUnlock())
                    {
                        ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                    }
                }
            }
                break;
            // Takes the first staff in list order whose type equals Param2 and who is either not
            // yet recruited or, if recruited, below level Param3. If no staff qualifies, no view
            // opens, but the view still closes below.
            case MissionConditionType.PromoteNStaffToLevelMInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                Staff targetStaff = null;
                for (int i = 0; i < zone.Staff.Count; i++)
                {
                    if ((int)zone.Staff[i].StaffType == missionConfig.Param2)
                    {
                        if (!zone.Staff[i].IsRecruited)
                        {
                            targetStaff = zone.Staff[i];
                            break;
                        }
                        if (zone.Staff[i].Level < missionConfig.Param3)
                        {
                            targetStaff = zone.Staff[i];
                            break;
                        }
                    }
                }
                
                if (targetStaff != null)
                {
                    ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, targetStaff);    
                }
            }
                break;
            // Opens the research list first and then the detail view for illness Param1.
            case MissionConditionType.ResearchUnlockSpecificDisease:
            {
                ModuleLocator.UI.ShowUI<IllnessResearchView>();
                Illness illness = GameSystemLocator.IllnessSystem.GetIllness(missionConfig.Param1);
                ModuleLocator.UI.ShowUI<IllnessDetailView>(illness);
            }
                break;
            case MissionConditionType.DeepResearchNDiseasesToLevelM:
            {
                ModuleLocator.UI.ShowUI<IllnessResearchView>();
            }
                break;
            // Both zone-upgrade conditions share this dispatch. Any zone state other than
            // unlocked, building or unlockable moves the camera to the zone's marker.
            case MissionConditionType.UpgradeNFacilitiesInZoneIDToLevelM:
            case MissionConditionType.UpgradeNFacilitiesInZoneID:
            {
                Zone zone = SimulateDirector.Instance.GetZoneById(missionConfig.Param1);
                if (zone != null)
                {
                    if (zone.IsUnlocked())
                    {
                        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
                    }
                    else if (zone.IsInBuilding())
                    {
                        ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                    }
                    else if (zone.CanUnlock())
                    {
                        ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                    }
                    else
                    {
                        GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position);
                    }
                }
            }
                break;
        }
        
        // Runs after whichever view was opened above, so this view closes even when the Go action
        // opened nothing.
        Close();
    }

    /// <summary>
    /// Returns false for the twelve condition types listed, none of which has a Go destination in
    /// OnGoButtonClick. Every other type shows Go, including BuildLevelX_Facility,
    /// UpgradeFacilitiesNTimes, ResearchUnlockNDiseases and CompleteXNeighborhoodMission, whose Go
    /// only closes the view.
    /// </summary>
    public bool IsNeedGoButtonVisible(MissionConditionType conditionType)
    {
        if (conditionType is MissionConditionType.UnlockCertainCount_Zone
            or MissionConditionType.UnlockCertainCount_FacilityBase
            or MissionConditionType.TrainStaffNTimes
            or MissionConditionType.ConstructNSpecificTypeZonesToLevelM
            or MissionConditionType.UpgradeNFacilitiesOfType
            or MissionConditionType.UpgradeNFacilitiesOfTypeToLevelM
            or MissionConditionType.PromoteNEmployeesOfTypeToLevelM
            or MissionConditionType.QuarantineCertainCount_Illness
            or MissionConditionType.KillInsiderXTimes
            or MissionConditionType.KillInsider
            or MissionConditionType.AccumulateNSpecificTypeItems
            or MissionConditionType.KillInsiderCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Plays the claim sound, records the slot for OnMissionClaimed, then branches on the first
    /// reward's item ID. ID 2 hands the mission to DoubleDiamondView without claiming here. IDs 1
    /// and 3 claim immediately, passing false as the second argument, and queue the reward
    /// animation starting from the slot's icon. Any other ID does nothing beyond the sound and the
    /// recorded index.
    /// </summary>
    private void OnClaimButtonClick(int index)
    {
        ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Sound, "AU_Sound_Task_Claim");
        _lastedInteractedIndex = index;
        int missionId = GetCurMissionIDByIndex(index);
        MissionConfig missionConfig = GameSystemLocator.MissionSystem.GetMissionConfig(missionId);
        switch(missionConfig.Rewards[0].ItemID)
        {
            case 2:
                ModuleLocator.UI.ShowUI<DoubleDiamondView>(missionConfig);
                break;
            case 1:
                GameSystemLocator.MissionSystem.ClaimMissionReward(missionId, false);
                GameSystemLocator.RewardAnimationSystem.AddMissionRewardItem(missionConfig, _mainMissionItems[index]._imgIcon.rectTransform);
                break;
            case 3:
                GameSystemLocator.MissionSystem.ClaimMissionReward(missionId, false);
                GameSystemLocator.RewardAnimationSystem.AddMissionRewardItem(missionConfig, _mainMissionItems[index]._imgIcon.rectTransform);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Redraws only the slot recorded by the last Claim click, using whatever mission ID its line
    /// holds now. It then restarts the weak guide unless a guide is already running, and updates
    /// the finish banner.
    /// </summary>
    private void OnMissionClaimed()
    {
        int missionId = GetCurMissionIDByIndex(_lastedInteractedIndex);
        RefreshMissionItem(_lastedInteractedIndex, missionId);

        if (!GameSystemLocator.GuideSystem.IsGuiding())
        {
            RefreshMissionWeakGuide();
        }

        RefreshAllMissionItemFinishTips();
    }
    
    /// <summary>
    /// An unlock can lift the level gate on any slot, so all three slots are redrawn rather than
    /// one.
    /// </summary>
    private void OnNeighborhoodUnlock()
    {
        RefreshMissionItems();

        if (!GameSystemLocator.GuideSystem.IsGuiding())
        {
            RefreshMissionWeakGuide();
        }
    }

    /// <summary>
    /// Redraws the slot whose line currently holds missionID.
    /// </summary>
    private void OnMissionComplete(int missionID)
    {
        int index = GetIndexByMissionID(missionID);
        RefreshMissionItem(index, missionID);
    }

    /// <summary>
    /// Inverse of GetIndexByMissionID. Any index outside 0 to 2 yields mission ID 0.
    /// </summary>
    private int GetCurMissionIDByIndex(int index)
    {
        switch (index)
        {
            case 0:
                return GameSystemLocator.MissionSystem.MissionLine1ID;
            case 1:
                return GameSystemLocator.MissionSystem.MissionLine2ID;
            case 2:
                return GameSystemLocator.MissionSystem.MissionLine3ID;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Checks the lines in order, so a duplicate ID resolves to the lowest slot, and an ID found on
    /// no line falls back to slot 0.
    /// </summary>
    private int GetIndexByMissionID(int missionID)
    {
        if (missionID == GameSystemLocator.MissionSystem.MissionLine1ID)
        {
            return 0;
        }

        if (missionID == GameSystemLocator.MissionSystem.MissionLine2ID)
        {
            return 1;
        }
        
        if (missionID == GameSystemLocator.MissionSystem.MissionLine3ID)
        {
            return 2;
        }

        return 0;
    }

    private void OnCloseButtonClick()
    {
        Close();
    }
    
    /// <summary>
    /// Asks the guide system to try starting the mission weak guide. The event handlers skip this
    /// call while a guide is active, but OnRefresh always makes it.
    /// </summary>
    private void RefreshMissionWeakGuide()
    {
        GameSystemLocator.GuideSystem.TryToStartWeakGuide(WeakGuideModuleType.MissionWeakGuide);
    }
}

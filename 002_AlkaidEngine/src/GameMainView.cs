/*
 * Runs the main gameplay screen. It binds child widgets by path, subscribes to mission, hospital
 * and app events, and keeps the level-target panel, feature buttons, red dots and offline-reward
 * popup in step with the game systems. BindScriptComponent must run before BindMemberProperty,
 * which copies the segment rects it found into an array. _curMissionConfig,
 * _curMissionMissionState and _curIllness are cached by RefreshLevelTarget and OnGameWorldReady,
 * and most refresh handlers read them. _needToCheckOfflineReward is shared by the pause listener,
 * OfflineRewardReady and CheckOfflineReward.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Coffee.UIExtensions;
using Cysharp.Threading.Tasks;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[View(UILayer.Normal, "UP_GameMainView", true, 10)]
public class GameMainView : UIView
{
    /// <summary>
    /// Returns the widget created in BindScriptComponent, so it is null before that method has run.
    /// </summary>
    public CurrencyWidget CurrencyWidget
    {
        get { return _currencyWidget; }
    }

    private Button _btnMission;
    private GameObject _goMissionRedDot;
    private GameObject _goIllnessRedDot;
    private GameObject _goNotesRoot;
    private Button _btnIllness;
    private Button _btnResearch;
    private Button _btnSetting;
    private CurrencyWidget _currencyWidget;
    private GameObject _goApprasialRoot;
    private Slider _sliderAppraisal;
    private Image _imgGood;
    private Image _imgBad;
    private TextMeshProUGUI _textPatientNumRatio;
    private TextMeshProUGUI _textApprasialValue;
    private CanvasGroup _canvasGroupPatientLeave;
    private TextMeshProUGUI _textLeaveMsg;
    private Button _btnWorld;
    private Button _btnShopping;
    private Button _btnFamousDoctors;
    private Button _btnDepartment;

    //字段缓存
    private readonly List<string> _cachePatientName = new();

    //event pop button container
    private CycleEventPopButtonWidget _cycleEventPopButtonWidget;

    //Current Level Challenge Info
    private GameConfig.MissionConfig _curMissionConfig;
    /// <summary>
    /// Progress state of the level mission line. Its Value is clamped and written back in place by
    /// RefreshCurMissionProgress.
    /// </summary>
    private MissionState             _curMissionMissionState;
    /// <summary>
    /// The illness whose ID is the current mission config's Param1. RefreshWarningState,
    /// OnHospitalLevelUp and the patient-card methods read it without null checks, so the cache
    /// must be filled first.
    /// </summary>
    private Illness                  _curIllness;
    private GameObject               _goLevelTarget;
    private Button                   _btnNextLevel;
    private TextMeshProUGUI          _textNextLevelName;
    private TextMeshProUGUI          _textLevelTarget;
    private GameObject               _goProgressRoot;
    private Image                    _imgLevelProgress;
    private RectTransform            _rectSegment0;
    private RectTransform            _rectSegment1;
    private RectTransform            _rectSegment2;
    private RectTransform            _rectSegment3;
    private Image                    _imgArrow;
    private GameObject               _goPatientInfo;

    private Image           _imgNeedLevelIcon;
    private Image           _imgPatientIcon;
    private Image           _imgFunction;
    private Button          _btnPatient;
    private TextMeshProUGUI _textPatientDesc;
    private Image           _imgMissionProgress;
    private TextMeshProUGUI _textMissionProgress;
    private Button          _btnClaimReward;
    private Image           _imgRewardIcon;
    private TextMeshProUGUI _textRewardIcon;

    //其他fields


    private bool _needToCheckOfflineReward = true;

    /// <summary>
    /// All paths are relative to the view root. The segment rects found here feed _progressSegments
    /// in BindMemberProperty, so this method must run first.
    /// </summary>
    public override void BindScriptComponent()
    {
        _goLevelTarget     = FindChild("m_goLevelTarget").gameObject;
        _btnNextLevel      = FindChildComponent<Button>("m_goLevelTarget/m_btnNextLevel");
        _textNextLevelName = FindChildComponent<TextMeshProUGUI>("m_goLevelTarget/m_btnNextLevel/m_textNextLevelName");
        _textLevelTarget   = FindChildComponent<TextMeshProUGUI>("m_goLevelTarget/m_textLevelTarget");

        _goProgressRoot   = FindChild("m_goLevelTarget/m_goProgressRoot").gameObject;
        _imgLevelProgress = FindChildComponent<Image>("m_goLevelTarget/m_goProgressRoot/m_imgLevelProgress");
        _rectSegment0     = FindChildComponent<RectTransform>("m_goLevelTarget/m_goProgressRoot/m_rectSegment0");
        _rectSegment1     = FindChildComponent<RectTransform>("m_goLevelTarget/m_goProgressRoot/m_rectSegment1");
        _rectSegment2     = FindChildComponent<RectTransform>("m_goLevelTarget/m_goProgressRoot/m_rectSegment2");
        _rectSegment3     = FindChildComponent<RectTransform>("m_goLevelTarget/m_goProgressRoot/m_rectSegment3");
        _imgArrow         = FindChildComponent<Image>("m_goLevelTarget/m_goProgressRoot/m_imgArrow");

        _goPatientInfo          = FindChild("m_goLevelTarget/m_goPatientInfo").gameObject;
        _imgNeedLevelIcon       = FindChildComponent<Image>("m_goLevelTarget/m_goPatientInfo/Image/m_imgNeedLevelIcon");
        _imgPatientIcon         = FindChildComponent<Image>("m_goLevelTarget/m_goPatientInfo/m_imgPatientIcon");
        _imgFunction            = FindChildComponent<Image>("m_goLevelTarget/m_goPatientInfo/m_imgPatientIcon/m_imgFunction");
        _btnPatient             = FindChildComponent<Button>("m_goLevelTarget/m_goPatientInfo/m_imgPatientIcon/m_btnPatient");
        _textPatientDesc        = FindChildComponent<TextMeshProUGUI>("m_goLevelTarget/m_goPatientInfo/m_textPatientDesc");
        _imgMissionProgress     = FindChildComponent<Image>("m_goLevelTarget/m_goPatientInfo/Image/m_imgMissionProgress");
        _textMissionProgress    = FindChildComponent<TextMeshProUGUI>("m_goLevelTarget/m_goPatientInfo/Image/m_textMissionProgress");
        _btnClaimReward         = FindChildComponent<Button>("m_goLevelTarget/m_btnClaimReward");
        _imgRewardIcon          = FindChildComponent<Image>("m_goLevelTarget/m_btnClaimReward/Image/m_imgRewardIcon");
        _textRewardIcon         = FindChildComponent<TextMeshProUGUI>("m_goLevelTarget/m_btnClaimReward/Image/m_imgRewardIcon/m_textRewardIcon");
        // Click handlers are attached once here. Calling this method a second time would add
        // duplicate listeners.
        _btnPatient.onClick.AddListener(OnClick_btnPatientBtn);
        _btnClaimReward.onClick.AddListener(OnClick_btnClaimReward);
        _btnNextLevel.onClick.AddListener(OnClick_btnNextLevel);

        _btnMission       = FindChildComponent<Button>("m_btnMission");
        _goMissionRedDot  = FindChild("m_btnMission/m_goRedDot").gameObject;
        _btnMission.onClick.AddListener(OnBtnMissionClick);
        _btnIllness      = FindChildComponent<Button>("m_btnIllness");
        _goIllnessRedDot = FindChild("m_btnIllness/m_goRedDot").gameObject;
        _btnIllness.onClick.AddListener(OnBtnIllnessClick);
        _btnResearch = FindChildComponent<Button>("m_btnResearch");
        _btnResearch.onClick.AddListener(OnBtnResearchClick);
        _btnSetting = FindChildComponent<Button>("m_btnSetting");
        _btnSetting.onClick.AddListener(OnBtnSettingClick);
        _btnWorld = FindChildComponent<Button>("m_btnWorld");
        _btnWorld.onClick.AddListener(OnBtnWorldClick);
        _btnDepartment = FindChildComponent<Button>("m_btnDepartment");
        _btnDepartment.onClick.AddListener(OnBtnDepartmentChangeClick);
        _btnShopping = FindChildComponent<Button>("m_btnShopping");
        _btnShopping.onClick.AddListener(OnBtnShoppingClick);

        _goApprasialRoot  = FindChild("PositiveAppraisal").gameObject;
        _sliderAppraisal  = FindChildComponent<Slider>("PositiveAppraisal/m_sliderAppraisal");
        // The currency bar is created as a child widget under this view's rectTransform, not found
        // in the hierarchy.
        _currencyWidget   = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
        _imgGood          = FindChildComponent<Image>("PositiveAppraisal/m_imgGood");
        _imgBad           = FindChildComponent<Image>("PositiveAppraisal/m_imgBad");
        _textPatientNumRatio    = FindChildComponent<TextMeshProUGUI>("PositiveAppraisal/m_textPatientNumRatio");
        _textApprasialValue     = FindChildComponent<TextMeshProUGUI>("PositiveAppraisal/m_textApprasialValue");

        _canvasGroupPatientLeave = FindChildComponent<CanvasGroup>("m_canvasGroupPatientLeave");
        // The patient-leave message group starts fully transparent.
        _canvasGroupPatientLeave.alpha = 0;
        _textLeaveMsg = FindChildComponent<TextMeshProUGUI>("m_canvasGroupPatientLeave/m_textLeaveMsg");

        _cycleEventPopButtonWidget = CreateWidget<CycleEventPopButtonWidget>(rectTransform, "CycleEventPopButtonWidget");
        
        // Hooks application pause so that a pause re-arms the offline-reward check.
        MonoEventDriver.AddOnApplicationPauseListener(OnApplicationPause);
    }

    /// <summary>
    /// There are exactly four marker slots, and RefreshProgressSegment loops over four indices. A
    /// level target above four gets no markers beyond the fourth boundary.
    /// </summary>
    private RectTransform[] _progressSegments = new RectTransform[4];
    public override void BindMemberProperty()
    {
        // Packs the four bound rects into the array so segment placement can index them.
        _progressSegments[0] = _rectSegment0;
        _progressSegments[1] = _rectSegment1;
        _progressSegments[2] = _rectSegment2;
        _progressSegments[3] = _rectSegment3;
    }

    /// <summary>
    /// The mission-progress update event maps to RefreshCurMissionProgress and the new-function
    /// event to RefreshWarningState. Both rely on the cached mission and illness fields.
    /// </summary>
    public override void RegisterEvent()
    {
        AddUIEvent<int>(MissionEvent.OnMissionComplete, OnMissionComplete);
        AddUIEvent<GameplayUnlockConfig>(HospitalEvent.GameplayFeatureUnlock, OnGameFeatureUnlock);
        AddUIEvent(MissionEvent.OnLevelMissionUpdate, RefreshCurMissionProgress);
        AddUIEvent(HospitalEvent.OfflineRewardReady, OfflineRewardReady);
        AddUIEvent(HospitalEvent.NewFunctionAvailable, RefreshWarningState);
        AddUIEvent(HospitalEvent.OnHospitalLevelUp, OnHospitalLevelUp);
        AddUIEvent(HospitalEvent.NewLevelBuilt, OnNewLevelBuilt);
        AddUIEvent(AppEvent.GameWorldReady, OnGameWorldReady);
    }


    /// <summary>
    /// Does a full redraw. It hides the appraisal root, rebuilds the level-target panel and
    /// recaches mission data, then runs the guide, red-dot and offline-reward checks through
    /// OnBackToMainView before setting feature-button visibility.
    /// </summary>
    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();
        _currencyWidget.CloseResearchPoint();
        _cycleEventPopButtonWidget.OnRefresh();

        _goApprasialRoot.SetActive(false);

        RefreshLevelTarget();

        OnBackToMainView();
        
        RefreshMainIllnessRedDot();
        RefreshGamePlayButton();
    }

    /// <summary>
    /// Acts only when the view becomes visible; hiding does nothing. An unfinished guide is tried
    /// first, so the weak guide in OnBackToMainView is skipped if that guide starts.
    /// </summary>
    protected override void OnSetVisible(bool visible)
    {
        if (visible)
        {
            GameSystemLocator.GuideSystem.TryToStartUnCompletedGuide();
            RefreshMainIllnessRedDot();
            OnBackToMainView();
        }
    }

    /// <summary>
    /// Shows or hides four buttons from the unlock system. The setting, illness and department
    /// buttons are left as they are.
    /// </summary>
    private void RefreshGamePlayButton()
    {
        var featureMission = GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.MissionButton);
        _btnMission.gameObject.SetActive(featureMission);

        var featureWorld = GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.WorldMap);
        _btnWorld.gameObject.SetActive(featureWorld);

        bool featureMedicine = GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.ResearchLaboratory);
        _btnResearch.gameObject.SetActive(featureMedicine);

        var featureShop = GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.UnlockShop);
        _btnShopping.gameObject.SetActive(featureShop);
    }

    //更新当前关卡需求
    private void RefreshLevelTarget()
    {
        // Recaches the mission config for the level mission line on the current map, its state,
        // and the illness named by Param1. This happens before any early return, so later handlers
        // see current data even when the panel ends up hidden.
        _curMissionConfig       = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(GameSystemLocator.MissionSystem.LevelMissionLineID, GameSystemLocator.PlayerSystem.CurMapID);
        _curMissionMissionState = GameSystemLocator.MissionSystem.GetMissionStateByID(GameSystemLocator.MissionSystem.LevelMissionLineID);
        _curIllness             = GameSystemLocator.IllnessSystem.GetIllness(_curMissionConfig.Param1);

        // When the next level is already built and the reward is claimed, the panel has nothing
        // left to show and is hidden entirely.
        if (GameSystemLocator.PlayerSystem.IsNextLevelBuilt())
        {
            if (_curMissionMissionState.Claimed)
            {
                _goLevelTarget.gameObject.SetActive(false);
                return;
            }
        }

        var featureLevelTarget = GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.MainMissionTarget);
        // While the MainMissionTarget feature is locked, the panel is hidden but its contents are still
        // filled in below, so unlocking it later shows current values.
        _goLevelTarget.gameObject.SetActive(featureLevelTarget);

        // A claimed reward with no built next level leaves only the next-level button visible. If
        // there is no next level at all, the button's shine effect is destroyed and the button is
        // greyed.
        if (_curMissionMissionState.Claimed)
        {
            _btnNextLevel.gameObject.SetActive(true);
            if (!GameSystemLocator.PlayerSystem.HasNextLevel())
            {
                var uiShiny = _btnNextLevel.gameObject.GetComponent<UIShiny>();
                if (uiShiny)
                {
                    uiShiny.enabled = false;
                    Destroy(uiShiny);
                }

                _btnNextLevel.image.ToggleGrayscale(true);

                // The count passed to the label is the number of saved levels plus one; for
                // example, 3 entries in LevelDatas pass "4".
                int count = GameSystemLocator.SaveDataSystem.CurData.LevelDatas.Count+1;

                _textNextLevelName.text = ModuleLocator.Localization.GetString("9500036",count.ToString());
            }

            _btnClaimReward.gameObject.SetActive(false);
            _goPatientInfo.gameObject.SetActive(false);
            _goProgressRoot.gameObject.SetActive(false);
            _textLevelTarget.gameObject.SetActive(false);
            return;
        }

        // Unclaimed path: shows the target text and progress bar, and hides the next-level button.
        _btnNextLevel.gameObject.SetActive(false);
        _textLevelTarget.gameObject.SetActive(true);
        _goProgressRoot.gameObject.SetActive(true);

        var levelTarget = GameSystemLocator.MissionSystem.GetLevelChallengeProgress();

        // Item1 is the completed count and Item2 the total, as RefreshLevelProgress also uses
        // them; 2 of 4 reads "2/4".
        _textLevelTarget.text = "<color=#BDDBFF>Department Target:</color> " + levelTarget.Item1 + "/" + levelTarget.Item2;

        // A completed but unclaimed mission swaps the patient card for the claim button.
        bool missionCompleted = GameSystemLocator.MissionSystem.IsMissionCompleted(_curMissionMissionState);
        _btnClaimReward.gameObject.SetActive(missionCompleted);
        _goPatientInfo.gameObject.SetActive(!missionCompleted);

        if (missionCompleted)
        {
            RefreshCanClaimRewardState();
        }
        else
        {
            // A locked illness shows its unlock requirement, while an unlocked one shows mission
            // progress and the warning icon.
            if (GameSystemLocator.IllnessSystem.IsIllnessLocked(_curIllness.ID))
            {
                RefreshIllnessIsLocked();
            }
            else
            {
                RefreshWhenIllnessUnlocked();
            }
        }

        //设置进度栏显示
        RefreshProgressSegment(levelTarget.Item2);
        // This call fetches the challenge progress again rather than reusing levelTarget.
        RefreshLevelProgress();
    }

    /// <summary>
    /// The warning icon shows unless every DT method of the cached illness is ready.
    /// </summary>
    private void RefreshWarningState()
    {
        if (_curIllness.IsAllDTMethodReady())
        {
            _imgFunction.gameObject.SetActive(false);
        }
        else
        {
            _imgFunction.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Repeats the completion and locked-illness branch of RefreshLevelTarget, so the patient card
    /// follows a level-up. The progress bar and next-level button are not touched, and a claimed
    /// mission is left alone.
    /// </summary>
    private void OnHospitalLevelUp()
    {
        if (_curMissionMissionState.Claimed)
        {
            return;
        }

        bool missionCompleted = GameSystemLocator.MissionSystem.IsMissionCompleted(_curMissionMissionState);
        _btnClaimReward.gameObject.SetActive(missionCompleted);
        _goPatientInfo.gameObject.SetActive(!missionCompleted);

        if (!missionCompleted)
        {
            if (GameSystemLocator.IllnessSystem.IsIllnessLocked(_curIllness.ID))
            {
                RefreshIllnessIsLocked();
            }
            else
            {
                RefreshWhenIllnessUnlocked();
            }
        }
    }

    /// <summary>
    /// Hides the whole level-target panel as soon as a new level is built.
    /// </summary>
    private void OnNewLevelBuilt()
    {
        _goLevelTarget.gameObject.SetActive(false);
    }

    /// <summary>
    /// Recaches the same three fields as RefreshLevelTarget without changing any UI. This lets
    /// event handlers that run before a refresh use current data.
    /// </summary>
    private void OnGameWorldReady()
    {
        _curMissionConfig       = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(GameSystemLocator.MissionSystem.LevelMissionLineID, GameSystemLocator.PlayerSystem.CurMapID);
        _curMissionMissionState = GameSystemLocator.MissionSystem.GetMissionStateByID(GameSystemLocator.MissionSystem.LevelMissionLineID);
        _curIllness             = GameSystemLocator.IllnessSystem.GetIllness(_curMissionConfig.Param1);
    }

    /// <summary>
    /// Shows the sketch icon and the level-requirement box, and hides the warning icon and the
    /// progress box.
    /// </summary>
    private void RefreshIllnessIsLocked()
    {
        _imgPatientIcon.SetSprite(_curIllness.Config.SketchIcon);

        _imgNeedLevelIcon.rectTransform.parent.gameObject.SetActive(true);
        _imgFunction.gameObject.SetActive(false);
        _imgMissionProgress.rectTransform.parent.gameObject.SetActive(false);
        
        // If no entry in the map's PatientUnlockList matches the illness ID, unlockLevel stays 0
        // and 0 is what the text shows.
        int unlockLevel = 0;
        foreach (var status in GameSystemLocator.PlayerSystem.MapConfig.PatientUnlockList)
        {
            if (status.ID == _curIllness.ID)
            {
                unlockLevel = status.UnlockLevel;
                break;
            }
        }
        
        // The unlock level and the illness name are passed as arguments to the localized string.
        _textPatientDesc.text = ModuleLocator.Localization.GetString("9500001",unlockLevel,_curIllness.Name);
    }

    /// <summary>
    /// Shows the real icon and the progress box, then redraws the progress bar, the description and
    /// the warning icon.
    /// </summary>
    private void RefreshWhenIllnessUnlocked()
    {
        _imgNeedLevelIcon.rectTransform.parent.gameObject.SetActive(false);
        _imgMissionProgress.rectTransform.parent.gameObject.SetActive(true);
        _imgPatientIcon.SetSprite(_curIllness.Icon);

        RefreshCurMissionProgress();

       RefreshWarningState();
    }

    /// <summary>
    /// Only the first reward entry is shown; an entry with Count 5 reads "x5".
    /// </summary>
    private void RefreshCanClaimRewardState()
    {
        var rewardInfo = _curMissionConfig.Rewards[0];
        var itemCfg    = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(rewardInfo.ItemID);
        _imgRewardIcon.SetSprite(itemCfg.Icon);
        _textRewardIcon.text = "x" + rewardInfo.Count;
    }

    /// <summary>
    /// Places markers at segment boundaries, measured from the progress image's local position.
    /// With a root width of 400 and missionCount 4, each segment is 100 wide and markers sit at
    /// +100, +200, +300 and +400. With missionCount 2, markers 0 and 1 sit at +200 and +400, and
    /// markers 2 and 3 are hidden.
    /// </summary>
    private void RefreshProgressSegment(int missionCount)
    {
        float singleSegmentWidth = (_goProgressRoot.transform as RectTransform).rect.width / missionCount;
        for (int i = 0; i < 4; i++)
        {
            if (i < missionCount)
            {
                _progressSegments[i].localPosition = _imgLevelProgress.rectTransform.localPosition + new Vector3((i + 1) * singleSegmentWidth, 0);
                _progressSegments[i].gameObject.SetActive(true);
            }
            else
            {
                _progressSegments[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Pinning both x anchors to 0 makes sizeDelta.x an absolute width. With a root width of 400, a
    /// total of 4 and 1 done, the bar is 100 wide and the arrow sits at x+50+100. That puts the
    /// arrow in the middle of the segment currently in progress.
    /// </summary>
    private void RefreshLevelProgress()
    {
        var levelTarget = GameSystemLocator.MissionSystem.GetLevelChallengeProgress();

        float singleSegmentWidth = (_goProgressRoot.transform as RectTransform).rect.width / levelTarget.Item2;

        Vector2 originSize = _imgLevelProgress.rectTransform.sizeDelta;
        _imgLevelProgress.rectTransform.anchorMin = new Vector2(0, _imgLevelProgress.rectTransform.anchorMin.y);
        _imgLevelProgress.rectTransform.anchorMax = new Vector2(0, _imgLevelProgress.rectTransform.anchorMax.y);
        float width = singleSegmentWidth * levelTarget.Item1;
        _imgLevelProgress.rectTransform.sizeDelta = new Vector2(width, originSize.y);

        _imgArrow.rectTransform.localPosition = new Vector3(_imgLevelProgress.rectTransform.localPosition.x
                + singleSegmentWidth / 2f
                + singleSegmentWidth * levelTarget.Item1,
            _imgArrow.rectTransform.localPosition.y, 0);
    }

    /// <summary>
    /// For a completed mission that is not yet claimed, this shows the claim button. A completed
    /// and claimed mission changes nothing.
    /// </summary>
    private void RefreshCurMissionProgress()
    {
        if (GameSystemLocator.MissionSystem.IsMissionCompleted(_curMissionMissionState))
        {
            if (!_curMissionMissionState.Claimed)
            {
                RefreshCanClaimRewardState();
                _btnClaimReward.gameObject.SetActive(true);
                _goPatientInfo.gameObject.SetActive(false);
            }
        }
        else
        {
            // The clamp is written back into the shared state object; for example, a Value of 7
            // with a Param2 of 5 becomes 5 there too.
            _curMissionMissionState.Value = Mathf.Clamp(_curMissionMissionState.Value, 0, _curMissionConfig.Param2);
            _textMissionProgress.text     = _curMissionMissionState.Value + "/" + _curMissionConfig.Param2;

            float originWidth    = (_imgMissionProgress.transform.parent as RectTransform).rect.width;
            // Each unit of progress is the parent width divided by the target. With a width of 300
            // and a target of 3, each unit is 100, so a Value of 2 draws 200.
            float singleProgress = originWidth / _curMissionConfig.Param2;
            _imgMissionProgress.rectTransform.anchorMin = new Vector2(0, _imgMissionProgress.rectTransform.anchorMin.y);
            _imgMissionProgress.rectTransform.anchorMax = new Vector2(0, _imgMissionProgress.rectTransform.anchorMax.y);
            float width = singleProgress * _curMissionMissionState.Value;
            _imgMissionProgress.rectTransform.sizeDelta = new Vector2(width, _imgMissionProgress.rectTransform.sizeDelta.y);

            var illness = GameSystemLocator.IllnessSystem.GetIllness(_curMissionConfig.Param1);
            // The illness is looked up again from Param1 instead of using _curIllness. Desc is
            // used as the localization key, with the target count and the illness name as
            // arguments.
            _textPatientDesc.text = ModuleLocator.Localization.GetString(_curMissionConfig.Desc, _curMissionConfig.Param2, illness.Name);
        }
    }

    private void OnClick_btnPatientBtn()
    {
        // Opens the patient tips with the cached illness and the current map config.
        ModuleLocator.UI.ShowUI<PatientMainTipsView>(_curIllness,GameSystemLocator.PlayerSystem.MapConfig);
    }

    /// <summary>
    /// Claims the reward first, then starts the reward animation from the icon's rect. The final
    /// full refresh may switch the panel to the next-level button or hide it.
    /// </summary>
    private void OnClick_btnClaimReward()
    {
        GameSystemLocator.MissionSystem.ClaimMissionReward(GameSystemLocator.MissionSystem.LevelMissionLineID);
        GameSystemLocator.RewardAnimationSystem.AddMissionRewardItem(_curMissionConfig, _imgRewardIcon.rectTransform);
        RefreshLevelTarget();
    }

    private void OnClick_btnNextLevel()
    {
        // With no next level the button is greyed by RefreshLevelTarget, and clicks on it do
        // nothing.
        if (!GameSystemLocator.PlayerSystem.HasNextLevel())
        {
            return;
        }
        
        ModuleLocator.UI.ShowUI<BuildNextLevelPreviewView>();
    }

    private void OnBackToMainView()
    {
        //播放引导主界面操作
        if (!GameSystemLocator.GuideSystem.IsGuiding())
        {
            // The weak mission-view guide is tried only when no other guide is running.
            GameSystemLocator.GuideSystem.TryToStartWeakGuide(WeakGuideModuleType.OpenMissionView);
        }
        
        SwitchRedDotWhenHasAnyCompletedMission();
        RefreshMainIllnessRedDot();
        // The offline-reward check runs unawaited, so this method returns before its delay
        // finishes.
        CheckOfflineReward().Forget();
    }

    private void OnPositiveAppraisalAdd(Patient patient)
    {
        RefreshAppraisal();
    }

    private void OnNegativeAppraisalAdd()
    {
        RefreshAppraisal();
    }

    /// <summary>
    /// The appraisal root is shown only when the current map ID is above 1.
    /// </summary>
    private void RefreshAppraisalState(int mapID = 0)
    {
        if (GameSystemLocator.PlayerSystem.CurMapID > 1)
        {
            _goApprasialRoot.SetActive(true);
        }
        else
        {
            _goApprasialRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Each case only turns its object on, and unknown IDs are ignored. Objects are never hidden
    /// here.
    /// </summary>
    private void OnGameFeatureUnlock(GameplayUnlockConfig config)
    {
        switch (config.Id)
        {
            case GameplayFeatureType.WorldMap:
                _btnWorld.gameObject.SetActive(true);
                break;
            case GameplayFeatureType.ResearchLaboratory:
                _btnResearch.gameObject.SetActive(true);
                break;
            case GameplayFeatureType.MainMissionTarget:
                _goLevelTarget.gameObject.SetActive(true);
                break;
            case GameplayFeatureType.UnlockShop:
                _btnShopping.gameObject.SetActive(true);
                break;
        }
    }

    private void RefreshMainIllnessRedDot()
    {
        // The illness button's red dot mirrors the illness system's flag on every call.
        bool goRedDot = GameSystemLocator.IllnessSystem.IsIllnessGoRedDot();
        _goIllnessRedDot.SetActive(goRedDot);
    }

    /// <summary>
    /// Only a pause (true) re-arms the check; resuming leaves the flag as is. The next check then
    /// happens in OnBackToMainView.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _needToCheckOfflineReward = true;
        }
    }

    private void OfflineRewardReady()
    {
        // The popup opens only when this view is visible and on top, and only then is the flag
        // cleared. Otherwise the event is dropped and the flag is unchanged.
        if (Visible && ModuleLocator.UI.GetTopWindow() == WindowName)
        {
            ModuleLocator.UI.ShowUI<OfflineEarningView>(EarningType.OfflineDollar);
            _needToCheckOfflineReward = false;
        }
    }

    private void RefreshAppraisal()
    {
        // The slider maps an appraisal of -50..50 onto 0..1; 20 gives 0.7.
        _sliderAppraisal.value = (GameSystemLocator.PlayerSystem.PositiveAppraisal + 50) / 100.0f;
        // With an appraisal of 20, the ratio reads green "+20%" and the value reads green
        // "Positive: 70%". With -10, both read red: "-10%" and "40%". Only the ratio text is
        // clamped.
        int num = Mathf.Clamp(GameSystemLocator.PlayerSystem.PositiveAppraisal, -50, 50);
        if (num >= 0)
        {
            _textPatientNumRatio.text = string.Format("<color=green>+{0}%</color>", num);
        }
        else
        {
            _textPatientNumRatio.text = string.Format("<color=red>{0}%</color>", num);
        }

        int assess = GameSystemLocator.PlayerSystem.PositiveAppraisal + 50;
        if (assess < 50)
        {
            _textApprasialValue.text = string.Format("Positive: <color=red>{0}%</color>", assess);
        }
        else
        {
            _textApprasialValue.text = string.Format("Positive: <color=green>{0}%</color>", assess);
        }
    }

    private void OnBtnMissionClick() { ModuleLocator.UI.ShowUI<MainMissionView>(); }

    private void OnBtnIllnessClick() { ModuleLocator.UI.ShowUI<IllnessResearchView>(); }

    private void OnBtnResearchClick() { ModuleLocator.UI.ShowUI<SkillResearchView>(); }

    /// <summary>
    /// Sets the mission red dot and tries the weak guide directly, without the IsGuiding check that
    /// OnBackToMainView does.
    /// </summary>
    private void OnMissionComplete(int missionID)
    {
        _goMissionRedDot.SetActive(true);
        
        //播放引导主界面操作
        GameSystemLocator.GuideSystem.TryToStartWeakGuide(WeakGuideModuleType.OpenMissionView);
    }

    private void SwitchRedDotWhenHasAnyCompletedMission()
    {
        // The dot is set both ways, so it turns off again once no mission line has a completed
        // mission.
        if (GameSystemLocator.MissionSystem.HasAnyCompleteMissionLine())
        {
            _goMissionRedDot.SetActive(true);
        }
        else
        {
            _goMissionRedDot.SetActive(false);
        }
    }

    private void OnBtnSettingClick() { ModuleLocator.UI.ShowUI<SettingView>(); }

    private void OnBtnWorldClick() { ModuleLocator.UI.ShowUI<WorldMapView>(); }

    private void OnBtnDepartmentChangeClick() { ModuleLocator.UI.ShowUI<DepartmentSwitchView>(); }

    private void OnBtnShoppingClick() { ModuleLocator.UI.ShowUI<ShopView>(); }

    /// <summary>
    /// Shows the offline-dollar popup only when the flag is set, pending dollars are above zero,
    /// and no guide is running after the delay. The flag is not cleared here; OfflineRewardReady is
    /// the only method in this class that clears it.
    /// </summary>
    private async UniTaskVoid CheckOfflineReward()
    {
        if (!_needToCheckOfflineReward)
        {
            return;
        }

        if (GameSystemLocator.OfflineRewardSystem.PendingClaimDollar <= 0)
        {
            return;
        }

        // The guide check comes after this 0.2-second wait, so a guide that starts during the wait
        // stops the popup.
        await UniTask.WaitForSeconds(0.2f);

        if (GameSystemLocator.GuideSystem.IsGuiding())
        {
            return;
        }
        
        ModuleLocator.UI.ShowUI<OfflineEarningView>(EarningType.OfflineDollar);
    }

    #region Recall Refresh

    /// <summary>
    /// The object a feature turns on in this view (OnGameFeatureUnlock, OnFeatureUnlock); other features return null.
    /// </summary>
    public GameObject GetGameObjectByFeatureType(GameplayUnlockConfig unlockConfig)
    {
        switch (unlockConfig.Id)
        {
            case GameplayFeatureType.MissionButton: return _btnMission.gameObject;
            case GameplayFeatureType.WorldMap: return _btnWorld.gameObject;
            case GameplayFeatureType.ResearchLaboratory: return _btnResearch.gameObject;
            case GameplayFeatureType.MainMissionTarget: return _goLevelTarget;
            case GameplayFeatureType.UnlockShop: return _btnShopping.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Public entry point that turns the mission button on for its feature, whichever way the
    /// caller reached it.
    /// </summary>
    public void OnFeatureUnlock(GameplayUnlockConfig unlockConfig)
    {
        switch (unlockConfig.Id)
        {
            // Only the MissionButton feature is handled here. Other features are shown through
            // OnGameFeatureUnlock.
            case GameplayFeatureType.MissionButton:
                _btnMission.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    #endregion
}

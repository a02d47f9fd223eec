/*
 * Runs the world map screen. It creates one LevelInfoWidget per child of the level root and pairs
 * them by index with the map config rows, shows pending research points and puts the car at the
 * current map. A node click arrives as OnRequestToOtherMap and moves the car. The move is a
 * one-second lerp, after which SimulateDirector.ChangeMap is started and the view closes. When a
 * single true bool is passed in, OnRefresh locks node input and hides the currency bar, then
 * drives to CurMapID + 1 after a short delay. If that map has no unlocked node, the lock is lifted
 * again.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Normal, "UP_WorldMap", true, 10)]
public class WorldMapView : UIView
{
    private Button _btnBack;
    private GameObject _goGetResearch;
    private TextMeshProUGUI _textResearchPoints;
    private Image _imgCanGet;
    private Image _imgRPIcon;
    private Button _btnGetResearch;
    private Image _imgCarPosition;
    private GameObject _goLevelWidgetRoot;
    /// <summary>
    /// Filled in hierarchy child order, so widget i shows map config row i.
    /// </summary>
    private List<LevelInfoWidget> _levelInfoWidgets = new List<LevelInfoWidget>();

    private CurrencyWidget _currencyWidget;
    /// <summary>
    /// Only assigned when exactly one user datum is passed, so other refreshes reuse the previous
    /// value.
    /// </summary>
    private bool _changeMapDirectly;

    public override void BindScriptComponent()
    {
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget", true);

        _goGetResearch = FindChild("m_goGetResearch").gameObject;
        _textResearchPoints = FindChildComponent<TextMeshProUGUI>("m_goGetResearch/m_textResearchPoints");
        _imgCanGet = FindChildComponent<Image>("m_goGetResearch/m_imgCanGet");

        _imgCarPosition = FindChildComponent<Image>("MapNode/m_CarPosition");

        _btnGetResearch = FindChildComponent<Button>("m_goGetResearch/m_btnGetResearch");
        _btnGetResearch.onClick.AddListener(OnClick_btnGetResearchBtn);
        _btnBack = FindChildComponent<Button>("m_btnBack");
        _btnBack.onClick.AddListener(OnClick_btnBackBtn);

        Transform goLevelWidgets = FindChild("MapNode/m_goLevelWidgetRoot");
        _goLevelWidgetRoot = goLevelWidgets.gameObject;
        for (int i = 0; i < _goLevelWidgetRoot.transform.childCount; i++)
        {
            Transform child = _goLevelWidgetRoot.transform.GetChild(i);
            LevelInfoWidget widget = CreateWidget<LevelInfoWidget>(child.gameObject, true);
            _levelInfoWidgets.Add(widget);
        }
    }

    public override void RegisterEvent()
    {
        AddUIEvent(HospitalEvent.OnClaimResearchPoints, OnClaimResearchPoints);
        AddUIEvent<int>(ViewEvent.OnRequestToOtherMap, OnRequestToOtherMap);
    }

    public override void OnRefresh()
    {
        // A single user datum must be a bool, or the cast throws.
        if (userDatas.Length == 1)
            _changeMapDirectly = (bool)userDatas[0];

        _currencyWidget.OnRefresh();
        RefreshLevelInfo();
        RefreshResearchPoints();
        RefreshCarPosition();

        // A single reused CanvasGroup blocks clicks on level nodes while the car drives.
        SetDirectMoveLock(_changeMapDirectly);
        if (_changeMapDirectly)
        {
            MoveToNextMapDirectly().Forget();
        }
    }

    private void SetDirectMoveLock(bool locked)
    {
        _currencyWidget.rectTransform.gameObject.SetActive(!locked);
        // Adds the CanvasGroup on first use and reuses it afterwards, so repeated refreshes do not
        // stack components.
        CanvasGroup canvasGroup = _goLevelWidgetRoot.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
            canvasGroup = _goLevelWidgetRoot.AddComponent<CanvasGroup>();
        canvasGroup.interactable = !locked;
    }

    private void RefreshLevelInfo()
    {
        List<Map> mapConfigs = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.DataList;
        // Extra widgets keep their previous content, and map configs beyond the widget count are
        // not shown.
        int count = Mathf.Min(mapConfigs.Count, _levelInfoWidgets.Count);
        for (int i = 0; i < count; i++)
        {
            _levelInfoWidgets[i].Refresh(mapConfigs[i]);
        }
    }

    private void RefreshResearchPoints()
    {
        if (!GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.ResearchPointClaim))
        {
            _goGetResearch.gameObject.SetActive(false);
            return;
        }

        _goGetResearch.gameObject.SetActive(true);
        int pendingClaimResearchPoint = GameSystemLocator.PlayerSystem.GetPendingClaimResearchPoints();
        _textResearchPoints.text = pendingClaimResearchPoint.ToString();

        // The claim button is gray when nothing is pending, including zero.
        if (pendingClaimResearchPoint > 0)
            _btnGetResearch.image.ToggleGrayscale(false);
        else
            _btnGetResearch.image.ToggleGrayscale(true);

        // The can-get marker shows only when research points have accumulated to the maximum.
        bool isMax = GameSystemLocator.PlayerSystem.ResearchPointAccumulateToMax();
        _imgCanGet.gameObject.SetActive(isMax);
    }

    private void RefreshCarPosition()
    {
        int curMapID = GameSystemLocator.PlayerSystem.CurMapID;
        LevelInfoWidget targetWidget = GetTargetLevelInfoWidget(curMapID);
        // If no unlocked widget matches the current map, the car keeps its previous spot.
        if (targetWidget == null)
            return;
        _imgCarPosition.transform.position = targetWidget.CarPosition;
    }

    #region Event
    private void OnClick_btnBackBtn()
    {
        Close();
    }

    private void OnClick_btnGetResearchBtn()
    {
        ModuleLocator.UI.ShowUI<OfflineEarningView>(EarningType.ResearchPoint);
    }

    /// <summary>
    /// Shows zero and grays the button straight away, without asking the player system again.
    /// </summary>
    private void OnClaimResearchPoints()
    {
        _btnGetResearch.image.ToggleGrayscale(true);

        int count = 0;
        _textResearchPoints.text = count.ToString();
    }

    private void OnRequestToOtherMap(int mapID)
    {
        LevelInfoWidget widget = GetTargetLevelInfoWidget(mapID);
        if (widget == null)
            return;

        // The car's current spot is used as the start point, so the move starts from wherever it
        // was drawn last.
        MoveToTargetMap(mapID, widget.CarPosition).Forget();
    }
    #endregion Event

    #region Logic

    private async UniTaskVoid MoveToNextMapDirectly()
    {
        // If the next map has no unlocked widget, nothing moves and the view stays open with input
        // restored.
        int nextMapID = GameSystemLocator.PlayerSystem.CurMapID + 1;
        LevelInfoWidget targetLevelInfoWidget = GetTargetLevelInfoWidget(nextMapID);
        if (targetLevelInfoWidget == null)
        {
            SetDirectMoveLock(false);
            return;
        }

        // Waits 100 ms before starting the drive.
        await UniTask.Delay(100);

        MoveToTargetMap(nextMapID, targetLevelInfoWidget.CarPosition).Forget();
    }

    private LevelInfoWidget GetTargetLevelInfoWidget(int mapID)
    {
        for (int i = 0; i < _levelInfoWidgets.Count; i++)
        {
            // Locked widgets are skipped because their level data is null. The first match in list
            // order wins.
            if (_levelInfoWidgets[i].BindedLevelData != null && _levelInfoWidgets[i].BindedLevelData.MapID == mapID)
                return _levelInfoWidgets[i];
        }
        return null;
    }

    private async UniTask MoveToTargetMap(int mapID, Vector3 targetPosition)
    {
        // The start point is captured once, so each frame interpolates between fixed ends.
        Vector3 carPosition = _imgCarPosition.transform.position;
        float accumulateElapsedTime = 0;
        float duration = 1;
        while (accumulateElapsedTime < duration)
        {
            // Vector3.Lerp clamps t to 0..1. With frame times 0.4, 0.4 and 0.4, t runs 0.4, 0.8
            // and 1.2, and the last frame lands exactly on the target.
            accumulateElapsedTime += GameTime.DeltaTime;
            _imgCarPosition.transform.position = Vector3.Lerp(carPosition, targetPosition, accumulateElapsedTime / duration);
            await UniTask.Yield();
        }

        // ChangeMap is started without awaiting, and the view closes on the same frame.
        GameBase.Singleton<SimulateDirector>.Instance.ChangeMap(mapID).Forget();
        Close();
    }
    #endregion Logic
}

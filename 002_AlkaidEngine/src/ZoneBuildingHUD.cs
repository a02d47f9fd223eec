/*
 * Shows a countdown and progress bar above a zone under construction. Init starts an async load of
 * the view. Once loaded, the view is parented to the zone's UiAnchor or scene root and filled with
 * the zone name and icons, and an update listener counts the remaining build time down. _version
 * guards the load: Destroy bumps it, so a load that finishes afterwards destroys its object and
 * never registers the listener. Destroy also removes the listener and releases this object to
 * MemoryPool.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameBase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBuildingHUD : IMemory
{
    private Zone _zone;
    public GameObject _root;
    private TextMeshProUGUI _remainTime;
    private TextMeshProUGUI _zoneName;
    private Image _speedupIcon;
    private Image _progressBar;
    private long _endTime; // 结束时间的时间戳（单位：秒）
    /// <summary>
    /// Holds the remaining seconds at load time. It is computed once, and the per-frame accumulator
    /// is subtracted from it.
    /// </summary>
    private int _remainSeconds;
    private float _accumulateTime;
    private int _version;

    public void Init(Zone zone)
    {
        _zone = zone;
        CreateHUD(zone).Forget();
    }

    private async UniTaskVoid CreateHUD(Zone zone)
    {
        Transform uianchor = _zone.SceneRoot.transform.Find("UiAnchor");
        
        int version = _version;
        var root = await ModuleLocator.Resource.LoadGameObjectAsync("UP_ZoneBuildingView");
        if (version != _version)
        {
            GameObject.Destroy(root);
            return;
        }
        _root = root;

        if (uianchor != null)
        {
            _root.transform.SetParent(uianchor);
        }
        else
        {
            _root.transform.SetParent(_zone.SceneRoot.transform);
        }
        _root.transform.localPosition = new Vector3(0f, 1f, 0f);
        
        _remainTime = _root.transform.Find("RemainTime").GetComponent<TextMeshProUGUI>();
        _progressBar = _root.transform.Find("ProgressImage").GetComponent<Image>();
        _speedupIcon = _root.transform.Find("CanSpeedup").GetComponent<Image>();
        _root.transform.Find("ZoneInfo/ZoneName").GetComponent<TextMeshProUGUI>().text = zone.LocalizedName;

        var icon = _root.transform.Find("ZoneInfo/ZoneTypeIcon").GetComponent<Image>();
        if (zone.ZoneInstConfig.Rootdistrict)
        {
            icon.gameObject.SetActive(false);
            // The view has six sub-zone icon slots, m_imgTypeIcon0 to m_imgTypeIcon5. Slots past
            // the sub-zone count are hidden, and sub-zones past the sixth are not shown.
            for (int i = 0; i < 6; i++)
            {
                if (i >= zone.ZoneInstConfig.SubZoneInfos.Count)
                {
                    _root.transform.Find("SubZoneInfos/m_imgTypeIcon" + i).gameObject.SetActive(false);
                }
                else
                {
                    var zbaseConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(
                        zone.ZoneInstConfig.SubZoneInfos[i].ZoneBase
                    );
                    
                    _root.transform.Find("SubZoneInfos/m_imgTypeIcon" + i).GetComponent<Image>().SetSprite(
                        zbaseConfig.Icon
                    );
                }
            }
        }
        else
        {
            icon.SetSprite(zone.ZoneBaseInfo.Icon);
            _root.transform.Find("SubZoneInfos").gameObject.SetActive(false);
        }

        _endTime = GameSystemLocator.PlayerSystem.GetBuildingTaskEndTimestamp(zone.Id);
        _speedupIcon.gameObject.SetActive(zone.ZoneInstConfig.CanAccelerate);

        // For example, an end timestamp 300 seconds ahead gives 300. A build already past its end
        // gives zero or less, and UpdateHUD then leaves the text and bar as loaded.
        _remainSeconds = (int)(_endTime - TimeUtil.GetCurrentTimestampInSeconds());

        MonoEventDriver.AddUpdateListener(OnUpdate);
    }

    private void OnUpdate()
    {
        if (_root == null)
        {
            return;
        }

        UpdateHUD();
        
        // Time accumulates after drawing, so the first frame shows the full remaining time.
        _accumulateTime += GameTime.UnscaledDeltaTime;
    }
    
    private void UpdateHUD()
    {
        float currTime = _remainSeconds - _accumulateTime;
        if (currTime <= 0)
        {
            return;
        }
        _remainTime.text = ((int)currTime).FormatSecondsToHHMMSS();
        // Progress is the elapsed share of the configured build time. For example, a BuildTime of
        // 600 with 150 seconds left gives 0.75.
        _progressBar.fillAmount = (_zone.ZoneInstConfig.BuildTime - currTime) / _zone.ZoneInstConfig.BuildTime;
    }

    public void Clear()
    {
        // Only the accumulator is reset for pooling. The other fields are overwritten by the next
        // Init and load.
        _accumulateTime = 0f;
    }

    public void OnHudClick()
    {
        Log.Info("Zone Building Hud is click");
        // The speed-up view opens only for zones whose config allows acceleration. Other clicks
        // just log.
        if (_zone.ZoneInstConfig.CanAccelerate)
        {
            ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(_zone);
        }
    }

    public void Destroy()
    {
        MonoEventDriver.RemoveUpdateListener(OnUpdate);
        _version++;

        if (_root != null)
        {
            GameObject.Destroy(_root);
            _root = null;
        }
        
        MemoryPool.Release(this);
    }
}

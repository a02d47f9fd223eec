/*
 * Shows a preview panel on a zone that is not yet unlocked: the required level, the zone name, and
 * either the zone's own type icon or up to six sub-zone icons. The view loads asynchronously and
 * is parented to the zone's UiAnchor, or to its scene root when that anchor is missing. _version
 * lets Destroy cancel the effect of a load still running. Destroy removes the object and releases
 * this instance to MemoryPool.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameBase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于解锁前预表现的UI ，譬如解锁时的前置Icon
/// </summary>
public class ZoneUnlockForeShowHUD : IMemory
{
    public GameObject _root;
    private int _version;

    public void Init(Zone zone)
    {
        CreateHUD(zone).Forget();
    }
    
    private async UniTaskVoid CreateHUD(Zone zone)
    {
        Transform uianchor = zone.SceneRoot.transform.Find("UiAnchor");
        
        int version = _version;
        var root = await ModuleLocator.Resource.LoadGameObjectAsync("UP_BuildForeshowView");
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
            _root.transform.SetParent(zone.SceneRoot.transform);
        }

        // The canvas gets the camera system's camera as its world camera.
        _root.GetComponent<Canvas>().worldCamera = GameSystemLocator.CameraSystem.Camera;

        TextMeshProUGUI textLevel = _root.transform.Find("m_textLevel").GetComponent<TextMeshProUGUI>();

        // The level shown is the GeValue of the first unlock condition. UnlockConditions must have
        // at least one entry, or indexing throws.
        var unLockLevel = zone.ZoneInstConfig.UnlockConditions[0].GeValue;
        textLevel.text = unLockLevel.ToString();

        _root.transform.Find("ZoneInfo/ZoneName").GetComponent<TextMeshProUGUI>().text = zone.LocalizedName;

        var icon = _root.transform.Find("ZoneInfo/ZoneTypeIcon").GetComponent<Image>();
        if (zone.ZoneInstConfig.Rootdistrict)
        {
            icon.gameObject.SetActive(false);
            // Follows the same six-slot rule as the building HUD: unused slots are hidden, and
            // sub-zones past the sixth are not shown.
            for (int i = 0; i < 6; i++)
            {
                if (i >= zone.ZoneInstConfig.SubZoneInfos.Count)
                {
                    _root.transform.Find("SubZoneInfos/m_imgTypeIcon" + i).gameObject.SetActive(false);
                }
                else
                {
                    var configBase = Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(
                        zone.ZoneInstConfig.SubZoneInfos[i].ZoneBase    
                    );
                    _root.transform.Find("SubZoneInfos/m_imgTypeIcon" + i).GetComponent<Image>().SetSprite(
                        configBase.Icon
                    );
                }
            }
        }
        else
        {
            icon.SetSprite(zone.ZoneBaseInfo.Icon);
            _root.transform.Find("SubZoneInfos").gameObject.SetActive(false);
        }

        // Only height and width are used, to size the background. The returned position is not
        // applied, and the root sits at its parent's origin.
        var (pos, height, width) = zone.GetHudProperity();
        RectTransform rect = _root.transform.Find("Bground").GetComponent<Image>().rectTransform;
        rect.sizeDelta = new Vector2(width, height);
        _root.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Nothing is reset for pooling, since Init loads a fresh view each time.
    /// </summary>
    public void Clear()
    {
    }

    public void Destroy()
    {
        // A load still running sees the new version and destroys the object it made.
        _version++;
        if (_root != null)
        {
            GameObject.Destroy(_root);
        }
        MemoryPool.Release(this);
    }
}

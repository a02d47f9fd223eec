/*
 * Loads a hover label under the zone's HoverHUDAnchor, shows the zone icon and the level as Lv
 * plus the number (for example, 3 gives Lv 3), and starts hidden until SetActive shows it.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameBase;

public class ZoneHoverHUD 
{
    private GameObject _hudRoot;
    private TextMeshProUGUI _textRank;
    private Image _imgZoneIcon;
    
    public void Init(Zone zone)
    {
        CreateHUD(zone).Forget();
    }
    
    private async UniTaskVoid CreateHUD(Zone zone)
    {
        Transform uianchor = zone.SceneRoot.transform.Find("HoverHUDAnchor");
        
        _hudRoot = await ModuleLocator.Resource.LoadGameObjectAsync("UP_ZoneHoverHUD");
        
        _hudRoot.transform.SetParent(uianchor);
        
        _hudRoot.transform.localPosition = Vector3.zero;

        _textRank = _hudRoot.transform.Find("m_textRank").GetComponent<TextMeshProUGUI>();
        _imgZoneIcon = _hudRoot.transform.Find("m_imgZoneIcon").GetComponent<Image>();
        _imgZoneIcon.SetSprite(zone.ZoneBaseInfo.Icon);
        
        RefreshZoneRank(zone.Level);
        
        _hudRoot.SetActive(false);
    }

    /// <summary>
    /// Needs the async load in CreateHUD to have finished, since _textRank is set only there.
    /// SetActive likewise needs _hudRoot.
    /// </summary>
    public void RefreshZoneRank(int rank)
    {
        _textRank.text = "Lv " + rank;
    }

    public void SetActive(bool bActive)
    {
        _hudRoot.gameObject.SetActive(bActive);
    }
}

/*
 * Places a pooled guide label at the zone's warning socket with a fixed rotation. It reads Advice
 * Build for E_Build and Advice Upgrade for any other type. Clear returns the object to the pool
 * and drops the handle.
 */
using UnityEngine;
using GameBase;
using AlkaidEngine;
using TMPro;

public class ZoneGuideHUD : IMemory
{
    private SpawnHandle _resHandle;
    
    public void Init(Zone zone, ZoneGuideType type)
    {
        _resHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_ZoneGuideHUD");
        var go = _resHandle.GameObj;
        go.transform.position = zone.MetaNodeNode.WarningUISocket.position;
        go.transform.rotation = Quaternion.Euler(55, 180, 0);
        var text = go.transform.Find("m_textContent").GetComponent<TextMeshProUGUI>();
        if (type == ZoneGuideType.E_Build)
        {
            text.text = "Advice Build";
        }
        else
        {
            text.text = "Advice Upgrade";
        }
    }

    public void Clear()
    {
        _resHandle.Restore();
        _resHandle = null;
    }
}

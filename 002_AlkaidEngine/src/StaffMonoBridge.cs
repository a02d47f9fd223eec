/*
 * Exposes a staff model's tools object and looks up effect sockets by type. GetSocket returns the
 * first matching entry's object, or null when none matches.
 */
using System.Collections.Generic;
using GameConfig;
using UnityEngine;

public class StaffMonoBridge : MonoBehaviour
{
    [SerializeField] public GameObject DTTools;
    [SerializeField] List<EffectSocket> _effectSockets;

    public GameObject GetSocket(EffectSocketType socketType)
    {
        for (int index = 0; index < _effectSockets.Count; index++)
        {
            if (_effectSockets[index].SocketType == socketType)
            {
                return _effectSockets[index].Socket;
            }
        }
        return null;
    }
}

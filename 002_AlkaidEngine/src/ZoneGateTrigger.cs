/*
 * Calls one bound callback on every trigger entry; binding again replaces it, and without one an
 * entry does nothing.
 */
using System;
using UnityEngine;

public class ZoneGateTrigger : MonoBehaviour
{
    private Action _onEnterEvent;
    public void BindEnterEvent(Action onEnter) => _onEnterEvent = onEnter;

    private void OnTriggerEnter(Collider other)
    {
        _onEnterEvent?.Invoke();
        return;
    }
}

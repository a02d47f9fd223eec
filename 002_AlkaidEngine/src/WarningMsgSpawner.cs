/*
 * Instantiates the prefab under the canvas and attaches a WarningMsgWidget that follows this
 * object's transform.
 */
using UnityEngine;

public class WarningMsgSpawner : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private GameObject Prefab;

    void Start()
    {
    }

    public void SpawnWarningMsg()
    {
        var msgObj = Instantiate(Prefab, _canvas.transform);
        // Resets scale and local position after parenting, so the message starts at the canvas
        // origin at unit scale.
        msgObj.transform.localScale = Vector3.one;
        msgObj.transform.localPosition = Vector3.zero;
        var msg=msgObj.AddComponent<WarningMsgWidget>();
        msg.FollowTarget = this.transform;
    }
}

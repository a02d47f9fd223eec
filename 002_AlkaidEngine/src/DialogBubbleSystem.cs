/*
 * Spawns pooled bubble widgets above actors and on a shared warning canvas. Dialog bubbles are
 * skipped when the actor already shows a warning, or when the camera is far and the trigger type
 * is on the far-layer list. Shown dialog bubbles are tracked, so a camera switch can restore them
 * all when going far, or move them to the near layer when coming close. Hover and common bubbles
 * are not tracked. The canvas is hidden while a new level is built and shown again when the build
 * completes.
 */
using System.Collections.Generic;
using AlkaidEngine;
using DG.Tweening;
using UnityEngine;

public class DialogBubbleSystem : GameSystem
{
    /// <summary>
    /// RemoveDialogBubble drops one entry; switching to far restores every tracked bubble and
    /// clears the list.
    /// </summary>
    private List<DialogBubbleWidget> _allDialogBubbles = new List<DialogBubbleWidget>(100);
    private GameObject _canvasRoot;
    
    /// <summary>
    /// Starts as true and is set from the camera system at game start.
    /// </summary>
    private bool _bFarLayer = true;
    public override void Init()
    {
        GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
        // The canvas is found by tag once; the level-build events turn it off and on.
        _canvasRoot = GameObject.FindWithTag("WarningMsgCanvas");
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelBegin, OnBuildNewLevelBegin);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelComplete, OnBuildNewLevelComplete);
    }

    /// <summary>
    /// 显示对话气泡
    /// </summary>
    /// <param name="triggerType"></param>
    public void ShowDialogBubble(GameConfig.DialogBubbleTriggerType triggerType, Actor followActor, object userData = null)
    {
        // No dialog bubble appears over an actor that has an active warning message.
        if (GameSystemLocator.WarningMsgSystem.HasWarningMsg(followActor.UID))
        {
            return;
        }
        if (!NeedShow(triggerType))
        {
            return;
        }
        var dialogBubbleConfig = ConfigProvider.Instance.Tables.DialogBubbleTable.Get(triggerType);
        if (dialogBubbleConfig == null)
        {
            return;
        }
        var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_DialogBubbleWidget");
        var widgetTrans = spawnHandle.GameObj.transform;
        // The bubble is placed at the actor's dialog socket with a fixed rotation and a 0.01
        // scale, and the socket is also passed to the widget.
        widgetTrans.position = followActor.DialogSocket.position;
        widgetTrans.rotation = Quaternion.Euler(50, 180, 0);
        widgetTrans.localScale = Vector3.one * 0.01f;
        var dialogBubbleWidget = spawnHandle.GameObj.GetComponent<DialogBubbleWidget>();
        dialogBubbleWidget.SetBubbleContent(spawnHandle, dialogBubbleConfig, followActor.DialogSocket, userData);
        _allDialogBubbles.Add(dialogBubbleWidget);
    }

    /// <summary>
    /// 远处摄像机只显示几种特殊气泡
    /// </summary>
    /// <param name="triggerType"></param>
    /// <returns></returns>
    private bool NeedShow(GameConfig.DialogBubbleTriggerType triggerType)
    {
        // In the far layer the listed trigger types are hidden; any other type still shows.
        if (_bFarLayer)
        {
            switch (triggerType)
            {
                case GameConfig.DialogBubbleTriggerType.CallPatient:
                case GameConfig.DialogBubbleTriggerType.GetMedicine:
                case GameConfig.DialogBubbleTriggerType.ReadyToTreatment:
                case GameConfig.DialogBubbleTriggerType.SearchPatient:
                case GameConfig.DialogBubbleTriggerType.CleanFacility:
                case GameConfig.DialogBubbleTriggerType.MergeStaff:
                case GameConfig.DialogBubbleTriggerType.MergeStaffFemale:
                case GameConfig.DialogBubbleTriggerType.ExamineBubble:
                case GameConfig.DialogBubbleTriggerType.TreatmentBubble:
                case GameConfig.DialogBubbleTriggerType.RepairBubble:
                case GameConfig.DialogBubbleTriggerType.CommonResearchBubble:
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 显示悬浮气泡
    /// </summary>
    /// <param name="triggerType"></param>
    /// <param name="followActor"></param>
    public SpawnHandle ShowHoverBubble(GameConfig.DialogBubbleTriggerType triggerType, Actor followActor, object userdata = null)
    {
        // Unlike dialog bubbles, hover bubbles skip the warning and far-layer checks, and the
        // spawn handle is returned to the caller.
        var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_HoverBubbleWidget");
        var widgetTrans = spawnHandle.GameObj.transform;
        widgetTrans.position = followActor.DialogSocket.position;
        widgetTrans.rotation = Quaternion.Euler(50, 180, 0);
        widgetTrans.localScale = Vector3.one * 0.01f;
        var hoverBubbleWidget = spawnHandle.GameObj.GetComponent<HoverBubbleWidget>();
        hoverBubbleWidget.SetBubbleContent(spawnHandle, followActor.DialogSocket, triggerType, userdata);
        return spawnHandle;
    }
    
    public void ShowCommonBubble(Transform followTrans, string msgContent)
    {
        var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_CommonBubbleWidget");
        var bubbleTrans = spawnHandle.GameObj.transform;
        // Common bubbles are parented to the warning canvas at unit scale instead of being placed
        // in world space.
        bubbleTrans.SetParent(_canvasRoot.transform, false);
        bubbleTrans.localScale = Vector3.one;
        var bubbleWidget = spawnHandle.GameObj.GetComponent<CommonBubbleWidget>();
        bubbleWidget.SetBubbleContent(spawnHandle, followTrans, msgContent);
    }

    /// <summary>
    /// 摄像机远、近切换
    /// </summary>
    /// <param name="size"></param>
    private void OnCameraSizeChange(float size)
    {
        //摄像机进入远距离状态，关闭大部分气泡
        if (_bFarLayer != GameSystemLocator.CameraSystem.InFarLayer)
        {
            _bFarLayer = GameSystemLocator.CameraSystem.InFarLayer;
            if (_bFarLayer)
            {
                for (int i = 0; i < _allDialogBubbles.Count; i++)
                {
                    _allDialogBubbles[i].Restore();
                }

                _allDialogBubbles.Clear();
            }
            else
            {
                //切换回近距离状态时，需要显示气泡
                for (int i = 0; i < _allDialogBubbles.Count; i++)
                {
                    _allDialogBubbles[i].SwitchToNearLayer();
                }
            }
        }
    }
    
    private void OnGameStart()
    {
        _bFarLayer = GameSystemLocator.CameraSystem.InFarLayer;
    }

    public void RemoveDialogBubble(DialogBubbleWidget dialogBubble)
    {
        _allDialogBubbles.Remove(dialogBubble);
    }

    private void OnBuildNewLevelBegin()
    {
        _canvasRoot.gameObject.SetActive(false);
    }

    private void OnBuildNewLevelComplete()
    {
        _canvasRoot.gameObject.SetActive(true);
    }
}

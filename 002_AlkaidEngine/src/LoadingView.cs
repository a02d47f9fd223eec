/*
 * A full-screen elevator transition between two map IDs. OnRefresh closes the clouds and shows the
 * current floor number. When GameWorldReady fires, ElevatorAnimation waits, plays the up or down
 * animation, rolls the floor numbers to the next ID, opens the clouds and closes the view.
 */
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GameBase;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[View(UILayer.Top, "UP_LoadingView", isFullScreenView: true)]
public class LoadingView : UIView
{
    private Animator _acCloud;
    private List<TextMeshProUGUI> _textNumbers = new List<TextMeshProUGUI>();
    private bool _goUpstairs;
    private int _curMapID;
    private int _nextMapID;
    private GameObject _goNumber;

    public override void BindScriptComponent()
    {
        _acCloud = FindChildComponent<Animator>("m_canvasClouds/m_acCloud");
        _goNumber = FindChild("m_canvasClouds/m_acCloud/Mask/m_goNumber").gameObject;

        for (int i = 0; i < _goNumber.transform.childCount; i++)
        {
            _textNumbers.Add(_goNumber.transform.GetChild(i).GetComponent<TextMeshProUGUI>());
        }
    }

    public override void RegisterEvent()
    {
        AddUIEvent(AppEvent.GameWorldReady, OnLoadingCompleted);
    }

    public override void OnRefresh()
    {
        _acCloud.Play("AS_Close");
        // Without exactly two entries (current and next map ID), the fields keep their earlier
        // values.
        if (UserDatas.Length != 2)
        {
            return;
        }
        _curMapID = (int)UserDatas[0];
        _nextMapID = (int)UserDatas[1];
        _goUpstairs = _curMapID < _nextMapID;

        _textNumbers[0].text = _curMapID.ToString();
        DisableRedundanceText(1);
    }

    private void OnLoadingCompleted()
    {
        ElevatorAnimation().Forget();
    }

    private async UniTaskVoid ElevatorAnimation()
    {
        await UniTask.WaitForSeconds(1f); //存1s防止渲染没开始，色块帧率低，Setnumber失败

        if (_goUpstairs) {
            _acCloud.Play("AS_UP");
        } else {
            _acCloud.Play("AS_Down");
        }

        await RollFloorNumber(1f);

        _acCloud.Play("AS_Open");

        await UniTask.WaitForSeconds(1);
        Close();
    }

    private async UniTask RollFloorNumber(float totalSeconds)
    {
        // Example: current 2 and next 5 give 3. SetNumber fills texts 0 to 3 with 2, 3, 4, 5 at Y
        // 0, 70, 140, 210, and the tween moves the container to Y -210, so 5 ends where 2 started.
        int deltaFloor = Mathf.Abs(_curMapID - _nextMapID);

        SetNumber(deltaFloor);

        var upHigh = _goUpstairs ? -70 : 70;

        await _goNumber.transform.DOLocalMoveY(upHigh * deltaFloor, totalSeconds).SetEase(Ease.OutCubic).ToUniTask();

    }

    private void SetNumber(int deltaFloor)
    {
        int high = _goUpstairs ? 70 : -70;
        // Needs at least deltaFloor + 1 child texts. The post-increment or post-decrement changes
        // _curMapID itself, leaving it one step past the next ID.
        for (int i = 0; i <= deltaFloor; i++)
        {
            _textNumbers[i].text = _goUpstairs ? _curMapID++.ToString() : _curMapID--.ToString();
            _textNumbers[i].rectTransform.localPosition = new Vector3(0, i * high, 0);
            _textNumbers[i].enabled = true;
        }
    }

    private void DisableRedundanceText(int startIndex)
    {
        for (int i = startIndex; i < _textNumbers.Count; i++)
        {
            _textNumbers[i].enabled = false;
        }
    }
}

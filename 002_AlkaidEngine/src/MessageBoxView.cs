using AlkaidEngine;
using TMPro;
using GameBase;
using UnityEngine.UI;
using System;

/// <summary>
/// The box closes before its Yes callback runs, so a Yes callback that opens another message box
/// shows it; the No callback runs first, then the box closes.
/// </summary>
[View(UILayer.Top, "UP_MessageBoxView", false, 10)]
class MessageBoxView : UIView
{
    private TextMeshProUGUI _textTitle;
    private Image _imgbackground;
    private TextMeshProUGUI _textMessage;
    private Button _btnYes;
    private Button _btnNo;

    private Action _yesAction;
    private Action _noAction;

    public override void BindScriptComponent()
    {
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle");
        _imgbackground = FindChildComponent<Image>("m_imgbackground");
        _textMessage = FindChildComponent<TextMeshProUGUI>("m_imgbackground/m_textMessage");
        _btnYes = FindChildComponent<Button>("m_imgbackground/buttonContent/m_btnYes");
        _btnNo = FindChildComponent<Button>("m_imgbackground/buttonContent/m_btnNo");
        _btnYes.onClick.AddListener(OnClick_btnYesBtn);
        _btnNo.onClick.AddListener(OnClick_btnNoBtn);
    }

    public override void OnRefresh()
    {
        // userDatas must hold style, message, yes action and no action at indexes 0 to 3. Either
        // action may be null.
        if ((MsgBoxStyle)userDatas[0] == MsgBoxStyle.OnlyYes)
        {
            // No is hidden here and shown again for any other style, since the box may be reused.
            _btnNo.gameObject.SetActive(false);
        }
        else
        {
            _btnNo.gameObject.SetActive(true);
        }

        _textMessage.text = (string)userDatas[1];
        _yesAction = (Action)userDatas[2];  // 存储 yesAction
        _noAction = (Action)userDatas[3];   // 存储 noAction
    }

    private void OnClick_btnYesBtn()
    {
        Close();
        _yesAction?.Invoke();  // 调用 YES 按钮的回调
    }

    private void OnClick_btnNoBtn()
    {
        _noAction?.Invoke();  // 调用 NO 按钮的回调
        Close();
    }
}

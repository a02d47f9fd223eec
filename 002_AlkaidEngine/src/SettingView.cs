/*
 * Settings screen that shows the player's user ID, with buttons to bind a third-party account,
 * wipe progress, copy the ID and close, plus, in debug builds only, a button that jumps to the
 * cheat view. Binding asks for confirmation, records the chosen BindType in _bindType and starts
 * the SDK bind. Both kinds of bind result arrive on the same app event and refresh the ID text on
 * success. The delete button uploads empty game data after a yes-no prompt.
 */
using AlkaidEngine;
using Harerush.SDK.BindManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Normal, "UP_SettingView", true, 10)]
public class SettingView : UIView
{
    /// <summary>
    /// Holds the type last confirmed for binding; the _btnGoagle handler reads it to skip a repeat
    /// request.
    /// </summary>
    private BindType _bindType;
    private Button _btnTaptoClose;
    private TextMeshProUGUI _textTitle;
    private Button _btnFacebook;
    private GameObject _itemBound;
    private TextMeshProUGUI _textFacebook;
    private Button _btnGoagle;
    private GameObject _itemBoundGoagle;
    private Button _btnDelete;
    private TextMeshProUGUI _textUserID;
    private TextMeshProUGUI _textVersionNumber;
    private Button _btnGameCheatView;
    private Button _btnCopy;

    public override void BindScriptComponent()
    {
        // 获取组件
        this._btnTaptoClose = FindChildComponent<Button>($"m_btnTaptoClose");
        this._textTitle = FindChildComponent<TextMeshProUGUI>($"ViewContent/img_TitleBg/m_textTitle");
        this._btnFacebook = FindChildComponent<Button>($"ViewContent/AccountContent/m_btnFacebook");
        this._itemBound = FindChild($"ViewContent/AccountContent/m_btnFacebook/m_itemBound").gameObject;
        this._textFacebook = FindChildComponent<TextMeshProUGUI>($"ViewContent/AccountContent/m_btnFacebook/m_textFacebook");
        this._btnGoagle = FindChildComponent<Button>($"ViewContent/AccountContent/m_btnGoagle");
        this._itemBoundGoagle = FindChild($"ViewContent/AccountContent/m_btnGoagle/m_itemBoundGoagle").gameObject;
        this._btnDelete = FindChildComponent<Button>($"ViewContent/m_btnDelete");
        this._textUserID = FindChildComponent<TextMeshProUGUI>($"Message/m_textUserID");
        this._textVersionNumber = FindChildComponent<TextMeshProUGUI>($"Message/m_textVersionNumber");
        this._btnGameCheatView = FindChildComponent<Button>($"m_btnGameCheatView");
        this._btnCopy = FindChildComponent<Button>($"m_btnCopy");
        // 绑定事件回调
        this._btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
        this._btnFacebook.onClick.AddListener(OnClick_btnFacebookBtn);
        this._btnGoagle.onClick.AddListener(OnClick_btnGoagleBtn);
        this._btnDelete.onClick.AddListener(OnClick_btnDeleteBtn);
        this._btnGameCheatView.onClick.AddListener(OnClick_btnGameCheatViewBtn);
        this._btnCopy.onClick.AddListener(OnClick_btnCopyBtn);
    }

    public override void BindMemberProperty()
    {
        // The cheat button is shown only when Debug.isDebugBuild is true, so release builds hide
        // it.
        _btnGameCheatView.gameObject.SetActive(Debug.isDebugBuild);
    }

    public override void RegisterEvent()
    {
        // Two handlers share one event id and are told apart by payload type; each refreshes only
        // when the result reports success.
        AddUIEvent<BindResult>(AppEvent.BindThirdResult, OnBindThirdIDResult);
        AddUIEvent<BindChangeResult>(AppEvent.BindThirdResult, OnBindThirdIDResult);
    }

    public override void OnRefresh()
    {
        // A refresh redraws only the user ID line, which is why a successful bind result simply
        // calls it again.
        _textUserID.text = ModuleLocator.Localization.GetString("9500030", GameSystemLocator.PlayerSystem.UserID);
    }

    private void OnBindThirdIDResult(BindResult result)
    {
        if (!result.IsSuccess)
        {
            return;
        }
        OnRefresh();
    }

    private void OnBindThirdIDResult(BindChangeResult result)
    {
        if (!result.IsSuccess)
        {
            return;
        }
        OnRefresh();
    }


    private void RefreshVisitor()
    {
        _btnGoagle.gameObject.SetActive(true);
        _itemBoundGoagle.SetActive(false);
    }

    private void RefreshFacebook()
    {
    }
    private void RefreshGoogle()
    {
        _btnFacebook.gameObject.SetActive(false);
        _itemBoundGoagle.SetActive(true);
    }

    private void OnClick_btnDeleteBtn()
    {
        // Progress is replaced only after the player confirms the yes-no box, because the upload
        // runs inside the confirm callback.
        string judgeContent = ModuleLocator.Localization.GetString("9500026");
        ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.YesNo, judgeContent, () =>
        {
            GameSystemLocator.SaveDataSystem.UploadAEmptyGameData();
        });
    }

    private void OnClick_btnFacebookBtn()
    {
        string judgeContent = ModuleLocator.Localization.GetString("9500033");
        ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.YesNo, judgeContent, () =>
        {
            // _bindType changes only on confirmation, so cancelling leaves the earlier choice in
            // place.
            _bindType = BindType.Facebook;
            SDKProvider.Instance.BindThirdAccount(_bindType);
        });
    }
    private void OnClick_btnGoagleBtn()
    {
        // Once the type this button binds has been confirmed, further taps do nothing, not even
        // the prompt; the other account button has no such check.
        if (_bindType == BindType.Google)
        {
            return;
        }

        string judgeContent = ModuleLocator.Localization.GetString("9500033");
        ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.YesNo, judgeContent, () =>
        {
            _bindType = BindType.Google;
            SDKProvider.Instance.BindThirdAccount(_bindType);
        });
    }

    private void OnClick_btnGameCheatViewBtn()
    {
        Close();
        ModuleLocator.UI.ShowUI<GameCheatView>();
    }

    private void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }

    private void OnClick_btnCopyBtn()
    {
        // Copies the raw user ID through the SDK, without the localized text shown in _textUserID.
        SDKProvider.Instance.SetClipboard(GameSystemLocator.PlayerSystem.UserID);
    }
}

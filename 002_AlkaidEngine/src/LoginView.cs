/*
 * A login screen that reports login steps, loading progress and the user ID, then opens the clouds
 * once the game world is ready. RegisterEvent subscribes to app events and to SimulateDirector's
 * loading progress callback. OnDestroy removes that callback and cancels _cts. The slider, step
 * text and user ID are toggled through a SetActive overload that takes a visibility flag by ref.
 */
using AlkaidEngine;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using GameBase;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = Harerush.SDK.Debug;

[View(UILayer.Top, "UP_LoginView")]
class LoginView : UIView
{
    private Animator _acCloud;
    private Image _imgBackGround;
    private Image _imgChar;
    private Image _imgLogo;
    private Slider _sliderProgress;
    private Image _imgLoadingTxt;
    private TextMeshProUGUI _textLoginStep;
    private Button _btnUser;
    private TextMeshProUGUI _textUserId;

    /// <summary>
    /// Each flag is passed by ref with its object's SetActive call; all three start as true.
    /// </summary>
    private bool _sliderProgressVisible = true;
    private bool _textLoginStepVisible = true;
    private bool _textUserIdVisible = true;

    /// <summary>
    /// Cancelled and disposed in OnDestroy, which stops DelayOpen's frame wait if the view goes
    /// away first.
    /// </summary>
    private CancellationTokenSource _cts = new CancellationTokenSource();

    public override void BindScriptComponent()
    {
        _imgBackGround = FindChildComponent<Image>("m_imgBackGround");
        _imgChar = FindChildComponent<Image>("m_imgChar");
        _imgLogo = FindChildComponent<Image>("m_imgLogo");
        _sliderProgress = FindChildComponent<Slider>("m_sliderProgress");
        _imgLoadingTxt = FindChildComponent<Image>("m_sliderProgress/m_imgLoadingTxt");
        _textLoginStep = FindChildComponent<TextMeshProUGUI>("m_textLoginStep");
        _btnUser = FindChildComponent<Button>("m_btnUser");
        _textUserId = FindChildComponent<TextMeshProUGUI>("m_textUserId");
        _btnUser.onClick.AddListener(OnClick_btnUserBtn);
    }

    public override void BindMemberProperty()
    {
        _acCloud = FindChildComponent<Animator>("m_canvasClouds/m_acCloud");
    }

    public override void OnRefresh()
    {
        //应该是隐藏
        _sliderProgress.gameObject.SetActive(false, ref _sliderProgressVisible);
        // The step and ID texts are cleared here and filled later by OnLoginToServer and
        // OnLoginSuccess.
        _textLoginStep.text = "";
        _textUserId.text = "";
    }

    public override void RegisterEvent()
    {
        AddUIEvent(AppEvent.GameWorldReady, OnGameWorldReady);
        AddUIEvent<LoginStep>(AppEvent.UpdateLoginStep, OnLoginToServer);
        AddUIEvent(AppEvent.OnLoginSuccess, OnLoginSuccess);
        Singleton<SimulateDirector>.Instance.LoadingProgressCallback += OnLoadingProgress;
    }

    public override void OnDestroy()
    {
        Singleton<SimulateDirector>.Instance.LoadingProgressCallback -= OnLoadingProgress;
        _cts?.Cancel();
        _cts?.Dispose();
    }

    #region PRIVATE METHODS
    private void OnLoadingProgress(float progress)
    {
        _sliderProgress.value = progress;
        // Every progress tick hides the step text and the user id and shows the slider, so the
        // value set just above is visible.
        _textLoginStep.gameObject.SetActive(false, ref _textLoginStepVisible);
        _sliderProgress.gameObject.SetActive(true, ref _sliderProgressVisible);
        _textUserId.gameObject.SetActive(false, ref _textUserIdVisible);
        // At full progress the clouds close and the slider hides; DelayOpen opens the clouds again
        // after GameWorldReady.
        if (progress >= 1f)
        {
            _acCloud.Play("AS_Close");
            _sliderProgress.gameObject.SetActive(false);
        }
    }


    private void OnClick_btnUserBtn()
    {
        // Copies the same ID that OnLoginSuccess displays to the clipboard through the SDK
        // provider.
        SDKProvider.Instance.SetClipboard(LoginService.Instance.UserID);
    }

    private void OnGameWorldReady()
    {
        DelayOpen().Forget();
    }

    private void OnLoginToServer(LoginStep step)
    {
        switch (step)
        {
            case LoginStep.LoginToServer:
                _textLoginStep.text = "Login to server...";
                return;
            case LoginStep.CheckUserData:
                _textLoginStep.text = "Check user data...";
                return;
            case LoginStep.LoadUserData:
                _textLoginStep.text = "Load user data...";
                return;
            // Any other step leaves the previous step text unchanged.
            default:
                return;
        }
    }
    private void OnLoginSuccess()
    {
        _textUserId.text = "ID: " + LoginService.Instance.UserID;
    }

    private async UniTaskVoid DelayOpen()
    {
        // Waits two frames, cancellable through _cts, before hiding the splash images and opening
        // the clouds.
        await UniTask.DelayFrame(2, cancellationToken: _cts.Token);
        _imgBackGround.gameObject.SetActive(false);
        _imgChar.gameObject.SetActive(false);
        _imgLogo.gameObject.SetActive(false);

        _acCloud.Play("AS_Open");

        // The second argument makes the 800 ms wait ignore Time.timeScale; the view closes after
        // it.
        await UniTask.Delay(800, true);
        Close();
    }

    #endregion
}

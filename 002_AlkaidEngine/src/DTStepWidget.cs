/*
 * Shows one step of a patient's treatment sequence: the step number, the zone function's icon and
 * localized name, a warning when the hospital dispatch system reports the function inactive, and
 * markers for the current or already passed step. BindScriptComponent finds the child parts and
 * wires the click. SetData must run before any click, because the click opens FunctionTipsView
 * with the config that SetData stored. CloseArrow and OptenArrow switch the connector arrow on and
 * off for the list that owns the widget.
 */
using GameConfig;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AlkaidEngine;

public class DTStepWidget : UIWidget
{
    /// <summary>
    /// Set by either SetData overload and handed to the tips view on click; it stays null until
    /// SetData has run.
    /// </summary>
    private ZoneFunctionTypeConfig _zoneFunctionTypeConfig;
    private Image _imgDTIcon;
    private TextMeshProUGUI _textStep;
    private Image _imgDtState;
    private TextMeshProUGUI _textFunction;
    private Image _imgArrow;
    private Image _imgWarning;
    private Image _imgProcessBg;//当前治疗流程背景
    private Image _imgInProcess;
    private Button _btnClick;
    public override void BindScriptComponent()
    {
        this._imgDTIcon = FindChildComponent<Image>($"m_imgDTIcon");
        this._textStep = FindChildComponent<TextMeshProUGUI>($"m_textStep");
        this._imgDtState = FindChildComponent<Image>($"m_imgDtState");
        this._textFunction = FindChildComponent<TextMeshProUGUI>($"m_textFunction");
        this._imgArrow = FindChildComponent<Image>($"m_imgArrow");
        this._imgWarning = FindChildComponent<Image>($"m_imgWarning");
        this._imgProcessBg = FindChildComponent<Image>($"m_imgProcessBg");
        this._imgInProcess = FindChildComponent<Image>($"m_imgInProcess");
        this._btnClick = FindChildComponent<Button>($"m_btnClick");
        this._btnClick.onClick.AddListener(OnClick_btnClickBtn);
    }

    private void OnClick_btnClickBtn()
    {
        FunctionTipsParams functionTipsParams = new FunctionTipsParams(null, _zoneFunctionTypeConfig);
        ModuleLocator.UI.ShowUI<FunctionTipsView>(functionTipsParams);
    }

    public void SetData(int step, ZoneFunctionType function, int inProcessIndex)
    {
        // Steps are zero-based here but shown one-based, so step 0 is formatted as 1.
        this._textStep.text = ModuleLocator.Localization.GetString("9000024", step + 1);
        _zoneFunctionTypeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(function);
        this._imgDTIcon.SetSprite(_zoneFunctionTypeConfig.Icon);
        // Only the step equal to inProcessIndex gets the in-progress highlight and its background.
        _imgInProcess.gameObject.SetActive(step == inProcessIndex);
        _imgProcessBg.gameObject.SetActive(step == inProcessIndex);

        this._textFunction.text = _zoneFunctionTypeConfig.Name.Localize();

        // An inactive function shows the warning and greys the icon, and an active one clears
        // both, so a reused widget keeps no stale state.
        bool IsActive = GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(function);
        this._imgWarning.gameObject.SetActive(!IsActive);
        this._imgDTIcon.ToggleGrayscale(!IsActive);

        // Steps before the current one show the state image: with inProcessIndex 2, steps 0 and 1
        // show it and steps 2 onward hide it.
        _imgDtState.gameObject.SetActive(step < inProcessIndex);

    }

    /// <summary>
    /// Lighter form that updates only the label, icon, name and warning, leaving the in-progress
    /// markers, state image and grayscale as they were.
    /// </summary>
    public void SetData(int step, ZoneFunctionType function)
    {
        this._textStep.text = ModuleLocator.Localization.GetString("9000024", step + 1);
        _zoneFunctionTypeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(function);
        this._imgDTIcon.SetSprite(_zoneFunctionTypeConfig.Icon);

        this._textFunction.text = _zoneFunctionTypeConfig.Name.Localize();

        bool IsActive = GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(function);
        this._imgWarning.gameObject.SetActive(!IsActive);
    }

    public void CloseArrow()
    {
        this._imgArrow.gameObject.SetActive(false);
    }

    public void OptenArrow()
    {
        this._imgArrow.gameObject.SetActive(true);
    }
}

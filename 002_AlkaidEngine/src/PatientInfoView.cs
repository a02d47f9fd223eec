/*
 * Shows the patient passed as UserData: portrait, name, description, health and mood bars with
 * their per-30s loss from the illness config, the illness icon, and the treatment steps. Nine
 * DTStepWidget cells are created once, from DTStep0 to DTStep8 under the scroll content. Each
 * refresh hides the cells past the patient's step count, restores the arrows, removes the arrow
 * from the last shown step, and fills each visited step with the in-progress index.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine.UI;

[View(UILayer.Top, "UP_PatientInfoView", false, 10)]
class PatientInfoView : UIView
{
    private Button _btnTaptoClose;
    private Image _imgIcon;
    private TextMeshProUGUI _textName;
    private TextMeshProUGUI _textDesc;
    private Slider _sliderHealth;
    private TextMeshProUGUI _textHealth;
    private TextMeshProUGUI _textHealDelta;
    private Slider _sliderMood;
    private TextMeshProUGUI _textMood;
    private TextMeshProUGUI _textMoodDelta;
    private Image _imgIllnessIcon;
    private ScrollRect _scrollDTSteps;
    /// <summary>
    /// Nine cells, one for each child from DTStep0 through DTStep8.
    /// </summary>
    private DTStepWidget[] _dtStepWidgets = new DTStepWidget[9];
    private TextMeshProUGUI _textTaptoClose;

    public override void BindScriptComponent()
    {
        // 获取组件
        this._btnTaptoClose = FindChildComponent<Button>($"m_btnTaptoClose");
        this._imgIcon = FindChildComponent<Image>($"Content/PatientInfo/m_imgIcon");
        this._textName = FindChildComponent<TextMeshProUGUI>($"Content/PatientInfo/m_textName");
        this._textDesc = FindChildComponent<TextMeshProUGUI>($"Content/PatientInfo/m_textDesc");
        this._sliderHealth = FindChildComponent<Slider>($"Content/PatientInfo/Health/m_sliderHealth");
        this._textHealth = FindChildComponent<TextMeshProUGUI>($"Content/PatientInfo/Health/m_sliderHealth/m_textHealth");
        this._textHealDelta = FindChildComponent<TextMeshProUGUI>($"Content/PatientInfo/Health/m_textHealDelta");
        this._sliderMood = FindChildComponent<Slider>($"Content/PatientInfo/Mood/m_sliderMood");
        this._textMood = FindChildComponent<TextMeshProUGUI>($"Content/PatientInfo/Mood/m_sliderMood/m_textMood");
        this._textMoodDelta = FindChildComponent<TextMeshProUGUI>($"Content/PatientInfo/Mood/m_textMoodDelta");
        this._imgIllnessIcon = FindChildComponent<Image>($"Content/Text (TMP)/m_imgIllnessIcon");
        this._scrollDTSteps = FindChildComponent<ScrollRect>($"Content/m_scrollDTSteps");
        this._textTaptoClose = FindChildComponent<TextMeshProUGUI>("m_textTaptoClose");
        // 绑定事件回调
        this._btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
        BindDTStepWidget();
    }

    private void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }

    private void BindDTStepWidget()
    {
        for (int i = 0; i < 9; i++)
        {
            _dtStepWidgets[i] = CreateWidget<DTStepWidget>(_scrollDTSteps.transform.Find($"Viewport/Content/DTStep{i}").gameObject);
        }
    }

    public override void OnRefresh()
    {
        // This is an as-cast, so UserData that is not a Patient gives null, which fails at the
        // first member access below.
        Patient patient = UserData as Patient;
        SetPatientBaseInfo(patient);
        SetDTStepInfo(patient);
    }

    private void SetPatientBaseInfo(Patient patient)
    {
        this._imgIcon.SetSprite(patient.PortaitIcon);
        this._textName.text = patient.FullName;
        this._textDesc.text = patient.Desc;
        // HP and Mood are treated as values from 0 to 100: HP 75 shows "75/100" and sets the
        // slider to 0.75.
        this._textHealth.text = $"{patient.HP}/100";
        this._textMood.text = $"{patient.Mood}/100";
        this._sliderHealth.value = patient.HP / 100f;
        this._sliderMood.value = patient.Mood / 100f;
        // A damage of zero or less leaves the delta label empty instead of showing a rate.
        this._textHealDelta.text = patient.Illness.Config.HpDamage > 0 ? $"{patient.Illness.Config.HpDamage}/30s" : string.Empty;
        this._textMoodDelta.text = patient.Illness.Config.MpDamage > 0 ? $"{patient.Illness.Config.MpDamage}/30s" : string.Empty;
        this._imgIllnessIcon.SetSprite(patient.Illness.Icon);
    }


    private void SetDTStepInfo(Patient patient)
    {
        int dtStepCount = patient.GetDTStepCount();
        // This must run before CloseArrow because it re-opens every arrow; in the reverse order
        // the last step's arrow would stay visible.
        DisableUnusedDTStepWidgets(dtStepCount);
        // Indexes dtStepCount - 1, so the count must be between 1 and 9 to fit the nine cells.
        _dtStepWidgets[dtStepCount - 1].CloseArrow();

        int inProcessDtIndex = patient.GetInProcessDTStepIndex();
        patient.VisitDTStep((index, functionType) =>
        {
            // Every visited step gets the same in-progress index, so each widget decides for
            // itself whether its step is current, passed or ahead.
            _dtStepWidgets[index].SetData(index, functionType, inProcessDtIndex);
        });
    }

    /// <summary>
    /// Cells below dtStepCount are shown with their arrows and cells from dtStepCount up are hidden,
    /// so the view can be reused for a patient with more steps.
    /// </summary>
    private void DisableUnusedDTStepWidgets(int dtStepCount)
    {
        for (int i = 0; i < 9; i++)
        {
            _dtStepWidgets[i].gameObject.SetActive(i < dtStepCount);
            _dtStepWidgets[i].OptenArrow();
        }
    }
}

/*
 * Shows one Illness, passed as UserData, with its icons, name, description, damage rates, cure
 * progress bar, three reward items and a row of up to nine diagnostic step widgets.
 * BindScriptComponent must run first, because it creates the nine step widgets and the currency
 * widget that OnRefresh fills. OnRefresh reads the bar's position and width and hands them, with
 * the cure target, to the reward widgets before it draws progress. Progress is drawn again
 * whenever a RewardsEvent.OnRefreshRewards event arrives for the same illness.
 */
using AlkaidEngine;
using DG.Tweening;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Top, "UP_IllnessDetailView",followInputFocus:false)]
public class IllnessDetailView : UIView
{
    private Illness _illness;

    /// <summary>
    /// Fixed at nine slots, matching the DTStep0 to DTStep8 children bound in CreateDTStepWidget;
    /// steps from all three method lists share these slots.
    /// </summary>
    private DTStepWidget[] _dtStepWidgets = new DTStepWidget[9];

    //疾病详情界面

    private Button _btnTaptoClose; //关闭按钮

    private TextMeshProUGUI _textTitle; //标题

    private Image _imgdecorate; //标题底部装饰

    private Image _imgIcon; //疾病图标

    private TextMeshProUGUI _textName; //疾病名字

    private TextMeshProUGUI _textDesc; //疾病描述

    private Image _imgTypeIcon; //类型图标

    private TextMeshProUGUI _textHpDamage; //生命伤害

    private TextMeshProUGUI _textMpDamage; //情绪伤害

    private GameObject _gameObjectHp; //是否有生命伤害

    private GameObject _gameObjectMp; //是否有情绪伤害

    private GameObject _rewards; //奖励

    private Image _iconPatient; //治疗量图标

    private TextMeshProUGUI _textCureCount; //治疗量

    private Image _imgProgressTop; //进度条

    private float _xStart; //开始位置 

    private float _longMax; //长度

    /// <summary>
    /// Cure count that fills the bar completely, taken from the third cured-reward entry.
    /// </summary>
    private int _maxTargetCount;

    private ScrollRect _scrollDTStepss;

    private CurrencyWidget _currencyWidget;

    private IllnessRewardsItemWidget[] illnessRewardsItemWidget = new IllnessRewardsItemWidget[3];

    /// <summary>
    /// Running slot index while the three method lists are written into the step widgets.
    /// </summary>
    int _dtStepCount;

    public override void BindScriptComponent()
    {
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _btnTaptoClose.onClick.AddListener(OnBtnTaptoCloseClick);
        _textTitle = FindChildComponent<TextMeshProUGUI>("Content/txt_Title");
        _imgdecorate = FindChildComponent<Image>("Content/img_decorate");
        _imgIcon = FindChildComponent<Image>("Content/DiseaseInfo/Icon/UP_IllnessIcon/m_imgIcon");
        _textName = FindChildComponent<TextMeshProUGUI>("Content/DiseaseInfo/m_textName");
        _textDesc = FindChildComponent<TextMeshProUGUI>("Content/DiseaseInfo/m_textDesc");
        _imgTypeIcon = FindChildComponent<Image>("Content/DiseaseInfo/m_imgTypeIcon");
        _textHpDamage = FindChildComponent<TextMeshProUGUI>("Content/Attribute/m_goHealthDmg/m_textHealValue");
        _textMpDamage = FindChildComponent<TextMeshProUGUI>("Content/Attribute/m_goMoodDmg/m_textMoodValue");
        _gameObjectHp = FindChildComponent<Transform>("Content/Attribute/m_goHealthDmg").gameObject;
        _gameObjectMp = FindChildComponent<Transform>("Content/Attribute/m_goMoodDmg").gameObject;
        _rewards = GameObject.Find("Content/m_rewards");
        _iconPatient = FindChildComponent<Image>("Content/m_imgProgressBg/iconPatient");
        _textCureCount = FindChildComponent<TextMeshProUGUI>("Content/m_imgProgressBg/m_textCureCount");
        _imgProgressTop = FindChildComponent<Image>("Content/m_imgProgressBg/m_imgProgressTop");
        _scrollDTStepss = FindChildComponent<ScrollRect>("Content/m_scrollDTSteps");

        CreateDTStepWidget();

        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
        _currencyWidget.CloseResearchPoint();
    }


    public override void RegisterEvent()
    {
        // Any illness can raise this event; RefreshImgCuredProgress ignores those whose ID differs
        // from the one shown.
        AddUIEvent<Illness>(RewardsEvent.OnRefreshRewards, RefreshImgCuredProgress);
    }


    private void CreateDTStepWidget()
    {
        for (int i = 0; i < 9; i++)
        {
            _dtStepWidgets[i] =
                this.CreateWidget<DTStepWidget>(_scrollDTStepss.transform.Find($"Viewport/Content/DTStep{i}").gameObject);
        }
    }

    public override void OnRefresh()
    {
        _illness = (Illness)UserData;
        // CuredRewards needs at least three entries; the third one's CuredCount is the divisor for
        // the bar fill.
        _maxTargetCount = _illness.Config.CuredRewards[2].CuredCount;
        // Bar geometry is read again on each refresh and passed to the reward widgets as XStart
        // and ProgressLength.
        _xStart = _imgProgressTop.rectTransform.localPosition.x;
        _longMax = _imgProgressTop.rectTransform.sizeDelta.x;
        _currencyWidget.OnRefresh();
        _imgIcon.SetSprite(_illness.Icon);
        _textCureCount.text = _illness.GetCuredPatientCount().ToString();
        IllnessProficiencyTypeConfig illnessProficiencyTypeConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessProficiencyTypeTable.Get(_illness.Config.IllnessType);
        _imgTypeIcon.SetSprite(illnessProficiencyTypeConfig.Icon);
        _textName.text = _illness.Name;
        // Order matters: RefreshIllnessRewards creates the reward widgets before
        // RefreshImgCuredProgress calls RefreshRewardsStatus on them.
        RefreshIllnessInfo(_illness);
        RefreshIllnessRewards();
        RefreshImgCuredProgress(_illness);
        RefreshDTStepWidget();
    }


    private void RefreshIllnessInfo(Illness illness)
    {
        // With no patient cured yet, the icon is grey, the description is a localized placeholder
        // in red and both damages read ???. RefreshDamage is not called, so the damage rows keep
        // their previous active state.
        if (illness.GetCuredPatientCount() == 0)
        {
            _imgIcon.ToggleGrayscale(true);
            _textDesc.text = ModuleLocator.Localization.GetString("9000201");
            _textDesc.color = Color.red;
            _textHpDamage.text = "???";
            _textMpDamage.text = "???";
        }
        else
        {
            _imgIcon.ToggleGrayscale(false);
            _textDesc.text = illness.Desc;
            _textDesc.color = Color.black;
            RefreshDamage();
        }
    }


    private void RefreshDamage()
    {
        // Each damage row shows only for a positive value, written per 30 seconds, e.g. HpDamage 5
        // gives 5/30s; zero or less hides the row.
        if (_illness.Config.HpDamage > 0)
        {
            _textHpDamage.text = _illness.Config.HpDamage + "/30s";
            _gameObjectHp.SetActive(true);
        }
        else
        {
            _gameObjectHp.SetActive(false);
        }

        if (_illness.Config.MpDamage > 0)
        {
            _textMpDamage.text = _illness.Config.MpDamage + "/30s";
            _gameObjectMp.SetActive(true);
        }
        else
        {
            _gameObjectMp.SetActive(false);
        }
    }


    //奖励
    private void RefreshIllnessRewards()
    {
        for (var i = 0; i < 3; i++)
        {
            // Reward widgets are created on the first refresh and reused, so a tap claims once.
            if (illnessRewardsItemWidget[i] == null)
            {
                illnessRewardsItemWidget[i] = CreateWidget<IllnessRewardsItemWidget>(_rewards.transform, "RewardsItem" + i);
            }
            illnessRewardsItemWidget[i].MaxCount = _maxTargetCount;
            illnessRewardsItemWidget[i].XStart = _xStart;
            illnessRewardsItemWidget[i].ProgressLength = _longMax;
            illnessRewardsItemWidget[i].Illness = _illness;
            illnessRewardsItemWidget[i].RewardIndex = i;
        }
    }


    private void RefreshImgCuredProgress(Illness illness)
    {
        if (_illness.ID != illness.ID)
        {
            return;
        }

        int curOnceRewardCount = _illness.GetCuredPatientCount();
        _textCureCount.text = curOnceRewardCount.ToString();
        // Fill is cured count over the target, e.g. 12 cured of a 30 target gives 0.4.
        _imgProgressTop.fillAmount = (float)curOnceRewardCount / (float)this._maxTargetCount;
        // Reward statuses are refreshed only once at least one patient is cured.
        if (illness.GetCuredPatientCount() > 0)
        {
            for (var i = 0; i < 3; i++)
            {
                illnessRewardsItemWidget[i].RefreshRewardsStatus(illness);
            }
        }
    }

    private void RefreshDTStepWidget()
    {
        // _dtStepCount is reset here, so each refresh fills slots from the first widget.
        _dtStepCount = 0;
        // Steps are laid out in order: physical exam methods, then medical tests, then treatments.
        // For example, lists of 2, 3 and 1 fill slots 0 to 5, hide slots 6 to 8 and close the
        // arrow on slot 5.
        CreatDTStepWidget(_illness.Config.PhysicalExamMethod);
        CreatDTStepWidget(_illness.Config.MedicalTestMethod);
        CreatDTStepWidget(_illness.Config.MedicalTreatmentMethod);
        DisableUnusedDTStepWidgets(_dtStepCount);
    }

    private void CreatDTStepWidget(System.Collections.Generic.List<DTMethod> MethodDesc)
    {
        for (int i = 0; i < MethodDesc.Count; i++)
        {
            SetDTStepInfo(_dtStepCount, MethodDesc[i].DependencyFunction);
            _dtStepCount++;
        }
    }

    private void SetDTStepInfo(int index, GameConfig.ZoneFunctionType function)
    {
        _dtStepWidgets[index].gameObject.SetActive(true);
        // Each used slot first gets its arrow opened, and DisableUnusedDTStepWidgets closes it
        // again on the last one, so arrows only join consecutive steps.
        _dtStepWidgets[index].OptenArrow();
        _dtStepWidgets[index].SetData(index, function);
    }


    private void DisableUnusedDTStepWidgets(int dtStepCount)
    {
        for (var i = dtStepCount; i < 9; i++)
        {
            _dtStepWidgets[i].gameObject.SetActive(false);
        }

        // dtStepCount - 1 is the last filled slot.
        _dtStepWidgets[dtStepCount - 1].CloseArrow();
    }

    private void OnBtnTaptoCloseClick()
    {
        Close();
    }
}

/*
 * Runs the patient tip window for one disease of a map. OnRefresh reads the disease and map from
 * UserDatas, finds the disease's slot in the map's unlock list, decides from the hospital level
 * whether it is unlocked, then fills the info panel, the diagnosis-and-treatment step strip and
 * the five disease tabs. Clicking a tab calls OnSelectLabel, which redraws the same parts for that
 * tab's disease; _illness, _map, _index and _state carry the shared state between these steps.
 */
using System.Collections.Generic;
using GameConfig;
using GameProto;
using GameBase;
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Top, "UP_PatientMainTipsView", false, 10)]
public class PatientMainTipsView : UIView
{
    private Illness _illness;
    private Map _map;
    private bool _state;
    private int _index;
    private Patient _patient;

  
    private Button _btnTaptoClose;
    private TextMeshProUGUI _textTitle;
    private Image _imgdecorate;
    private Image _imgIcon;
    private TextMeshProUGUI _textName;
    private TextMeshProUGUI _textDesc;
    private Image _imgTypeIcon;
    private GameObject _unlockDesc;
    private GameObject _lockDesc;

    private TextMeshProUGUI _textHpDamage;
    private TextMeshProUGUI _textMpDamage;
    private GameObject _gameObjectHp;
    private GameObject _gameObjectMp;
    private Image _imgDepartmentIcon;
    private TextMeshProUGUI _textLockDesc;

    private Image _rewardIcon;
    private TextMeshProUGUI _rewardNumber;
    private GameObject _interFromMainInterface;
    private GameObject _interFromPatientChart;

    private GameObject _rewards;
    private TextMeshProUGUI _textCureCount;
    private Image _imgProgressTop;
    /// <summary>
    /// Nine fixed step slots, one per child DTStep0 to DTStep8; a disease's three method lists
    /// together must fit in them.
    /// </summary>
    private DTStepWidget[] _dtStepWidgets = new DTStepWidget[9];

    private float _xStart;
    private float _longMax;
    private int _maxTargetCount;

    /// <summary>
    /// Five tabs, matching the children PatientLabel_0 to PatientLabel_4; only as many as the map
    /// has unlock entries are shown.
    /// </summary>
    private List<PatientLabelWidget> _patientList = new List<PatientLabelWidget>(5);
    private GameObject _patientLabelsContent;
    private ScrollRect _scrollDTStepss;
    private CurrencyWidget _currencyWidget;
    /// <summary>
    /// Running slot index while the method lists are laid out; after RefreshDTStepWidget it holds
    /// the number of used slots.
    /// </summary>
    private int _dtStepCount;
      public override void BindScriptComponent()
    {        
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _btnTaptoClose.onClick.AddListener(OnBtnTaptoCloseClick);

        _textTitle = FindChildComponent<TextMeshProUGUI>("Content/txt_Title");
        _imgIcon = FindChildComponent<Image>("Content/DiseaseInfo/Icon/UP_PatientIcon/m_imgIcon");
        _textName = FindChildComponent<TextMeshProUGUI>("Content/DiseaseInfo/UnLockDesc/m_textName");
        _textDesc = FindChildComponent<TextMeshProUGUI>("Content/DiseaseInfo/UnLockDesc/m_textDesc");
        _imgDepartmentIcon = FindChildComponent<Image>("Content/DiseaseInfo/LockDesc/ImageBg/m_imgDepartmentIcon");
        _textLockDesc = FindChildComponent<TextMeshProUGUI>("Content/DiseaseInfo/LockDesc/m_textLockDesc");

        _unlockDesc = rectTransform.Find("Content/DiseaseInfo/UnLockDesc").gameObject;
        _lockDesc = rectTransform.Find("Content/DiseaseInfo/LockDesc").gameObject;
        _imgTypeIcon = FindChildComponent<Image>("Content/DiseaseInfo/UnLockDesc/m_imgTypeIcon");

        _textHpDamage = FindChildComponent<TextMeshProUGUI>("Content/Attribute/m_goHealthDmg/m_textHealValue");
        _textMpDamage = FindChildComponent<TextMeshProUGUI>("Content/Attribute/m_goMoodDmg/m_textMoodValue");

        _gameObjectHp = FindChildComponent<Transform>("Content/Attribute/m_goHealthDmg").gameObject;
        _gameObjectMp = FindChildComponent<Transform>("Content/Attribute/m_goMoodDmg").gameObject;

        _rewardIcon = FindChildComponent<Image>("Content/InterFromMainInterface/Icon");
        _rewardNumber = FindChildComponent<TextMeshProUGUI>("Content/InterFromMainInterface/m_textNumber");

        _interFromMainInterface = rectTransform.Find("Content/InterFromMainInterface").gameObject;
        _interFromPatientChart = rectTransform.Find("Content/InterFromPatientChart").gameObject;
        _rewards = rectTransform.Find("Content/InterFromPatientChart/m_rewards").gameObject;

        _textCureCount = FindChildComponent<TextMeshProUGUI>("Content/InterFromPatientChart/m_imgProgressBg/m_textCureCount");
        _imgProgressTop = FindChildComponent<Image>("Content/InterFromPatientChart/m_imgProgressBg/m_imgProgressTop");
        
        _scrollDTStepss = FindChildComponent<ScrollRect>("Content/m_scrollDTSteps");
        CreateDTStepWidget();

        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget",true);
        _currencyWidget.CloseResearchPoint();

        _patientLabelsContent = rectTransform.Find("PatientLabelsContent").gameObject;
        // Tabs are created once here; each refresh only re-binds them.
        initPatientLabe();
        
    }

    private void initPatientLabe()
    {
        for (int i = 0; i < 5; i++)
        {
            var patientLabelWidget = CreateWidget<PatientLabelWidget>(_patientLabelsContent.transform, $"PatientLabel_{i}");
            patientLabelWidget.SelectPatientLabe = OnSelectLabel;
            _patientList.Add(patientLabelWidget);
        }
    }

    private void RefreshPatientLabel()
    {
        
        for (var i = 0; i < _patientList.Count; i++)
        {
            // Tabs beyond the map's unlock list are hidden and not bound, so InitItem never
            // indexes past the list.
            if (i >= _map.PatientUnlockList.Count)
            {
                _patientList[i].gameObject.SetActive(false);
                continue;
            }
            _patientList[i].gameObject.SetActive(true);
            _patientList[i].InitItem(i,_map);
        }
    }

    public override void RegisterEvent()
    {

    }

    private void CreateDTStepWidget()
    {
        for (int i = 0; i < 9; i++)
        {
            _dtStepWidgets[i] = CreateWidget<DTStepWidget>(_scrollDTStepss.transform.Find($"Viewport/Content/DTStep{i}").gameObject);
        }
    }

    /// <summary>
    /// 刷新医疗设施指示组件
    /// </summary>
    private void RefreshDTStepWidget(Illness illness)
    {
        // The counter restarts for each disease so slots fill from 0, in the order physical exam,
        // medical test, treatment.
        _dtStepCount = 0;
        CreatDTStepWidget(illness.Config.PhysicalExamMethod);
        CreatDTStepWidget(illness.Config.MedicalTestMethod);
        CreatDTStepWidget(illness.Config.MedicalTreatmentMethod);
      
        DisableUnusedDTStepWidgets(_dtStepCount);
    }

    private void CreatDTStepWidget(List<DTMethod> MethodDesc)
    {
        for (int j = 0; j <MethodDesc.Count; j++)
        {
            SetDTStepInfo(_dtStepCount, MethodDesc[j].DependencyFunction);
            _dtStepCount++;
        }
    }

    private void SetDTStepInfo(int index, ZoneFunctionType function)
    {
        // Each slot gets its position and the zone function it depends on.
        _dtStepWidgets[index].SetData(index, function);
    }

    private void DisableUnusedDTStepWidgets(int dtStepCount)
    {
        // Every slot is first shown with its arrow, undoing the previous disease's hiding and
        // closed arrow. Example: 2 + 1 + 2 methods give 5, so slots 5 to 8 are hidden and slot 4,
        // the last shown, loses its arrow.
        for (int i = 0; i < 9; i++)
        {
            _dtStepWidgets[i].gameObject.SetActive(true);
            _dtStepWidgets[i].OptenArrow();
        }
        for (int i = dtStepCount; i < 9; i++)
        {
            _dtStepWidgets[i].gameObject.SetActive(false);
        }
        // With no methods no slot is shown and no arrow is closed.
        if (dtStepCount > 0)
            _dtStepWidgets[dtStepCount-1].CloseArrow();
    }

    public override void OnRefresh()
    {
        // The caller passes the disease first and its map second.
        _illness = (Illness)UserDatas[0];
        _map = (Map)UserDatas[1];
        // The index must be found before the state, since SetIllnessState reads _index.
        SetPatientIndex(_illness);
        SetIllnessState(_index);
        
        RefreshIllnessInfo(_illness, _state);
        RefreshDTStepWidget(_illness);
        
        RefreshPatientLabel();
        // All five tabs get the selection, hidden ones too.
        for (var i = 0; i < 5; i++)
        {
            _patientList[i].OnLabelSelect(_illness);
        }
    }

    private void SetPatientIndex(Illness illness)
    {
        // Matches unlock entries by ID against the disease ID; with no match _index keeps its
        // previous value.
        for (var i = 0; i < _map.PatientUnlockList.Count; i++)
        {
            if (_map.PatientUnlockList[i].ID == illness.ID)
            {
                _index = i;
                return;
            }
        }
    }

    private void SetIllnessState(int index)
    {
        if (_map.PatientUnlockList[index].UnlockLevel <= GameSystemLocator.PlayerSystem.HospitalLevel)
        {
            // Same rule as the tabs: unlocked once HospitalLevel reaches UnlockLevel.
            _state = true;
        }
        else
        {
            _state = false;
        }
    }

    private void RefreshIllnessInfo(Illness illness,bool state)
    {
        SetPatientIndex(illness);
        // The reward icon comes from the map's reward item, the count from this disease's unlock
        // entry.
        _rewardIcon.SetSprite(GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(_map.CuredReward).Icon);
        _rewardNumber.text = $"x{_map.PatientUnlockList[_index].ItemCount}";
        _currencyWidget.OnRefresh();
        _textCureCount.text = illness.GetCuredPatientCount().ToString();

        var illnessConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessProficiencyTypeTable
            .Get(illness.Config.IllnessType);

        _imgTypeIcon.SetSprite(illnessConfig.Icon);
        _imgDepartmentIcon.SetSprite(illnessConfig.Icon);
        _textName.text = illness.Name;
        // Both panels share the name and type icon set above; only one of the two is active.
        if (!state)
        {
            _unlockDesc.SetActive(false);
            _lockDesc.SetActive(true);
            _imgIcon.SetSprite(illness.Config.Icon+ "_02");
            // The text is looked up by key and formatted with the required level and the disease
            // name.
            _textLockDesc.text =
                ModuleLocator.Localization.GetString("9500001",
                    _map.PatientUnlockList[_index].UnlockLevel , illness.Name);
        }
        else
        {
            _unlockDesc.SetActive(true);
            _lockDesc.SetActive(false);
            _imgIcon.SetSprite(illness.Config.Icon);
            _textDesc.text = illness.Config.LockedDesc.Localize();
            RefreshDamage();
        }
    }

    private void RefreshDamage()
    {
        // The health row is shown only for a positive value, the mood row for any nonzero value;
        // both texts end in "/30s".
        if (_illness.Config.HpDamage > 0)
        {
            _textHpDamage.text = _illness.Config.HpDamage.ToString()+"/30s";
            _gameObjectHp.SetActive(true);
        }
        else
        {
            _gameObjectHp.SetActive(false);
        }

        if (_illness.Config.MpDamage != 0)
        {
            _textMpDamage.text = _illness.Config.MpDamage.ToString()+"/30s";
            _gameObjectMp.SetActive(true);
        }
        else
        {
            _gameObjectMp.SetActive(false);
        }
    }
    
    /// <summary>
    /// The damage rows use _illness, so it is set to the disease of the tab chosen here.
    /// </summary>
    private void OnSelectLabel(Illness illness,bool state)
    {
        for (var i = 0; i < 5; i++)
        {
            _patientList[i].OnLabelSelect(illness);
        }
        _illness = illness;
        RefreshIllnessInfo(illness,state);
        RefreshDTStepWidget(illness);
        // The tabs are re-bound after the info is redrawn and keep the selection set at the top,
        // since InitItem does not touch their frames.
        RefreshPatientLabel();
    }

    private void OnBtnTaptoCloseClick()//处理返回
    {
        Close();
    }
}

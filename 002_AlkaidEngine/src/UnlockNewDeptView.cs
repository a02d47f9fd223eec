/*
 * Popup announcing a newly unlocked department. It fills up to five patient slots from the next
 * map's patient unlock list and up to five clinic slots from the current map's new-clinic list,
 * then hides the unused slots. The opener must pass the current and next map configs as UserDatas
 * 0 and 1. The switch button plays the first-entry animation only when the save already holds the
 * next map, then closes the view.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解锁新科室界面
/// </summary>
[View(UILayer.Popup, "UP_UnlockNewDeptView", false, 10)]
public class UnlockNewDeptView : UIView
{
    /// <summary>
    /// Slot counts are fixed at five, so the unlock lists read in OnRefresh must not hold more
    /// entries than that.
    /// </summary>
    private newPatientItem[] _newPatientItems = new newPatientItem[5];
    private newClinicItem[] _newClinicItems = new newClinicItem[5];
    Map _map;
    Map _nextMap;
    Illness _illness;

    private TextMeshProUGUI _textTapToClose;
    private Button _btnClose;
    private Image _imgLine;
    private Button _btnSwitchNextMap;
    private GameObject _newPatients;
    private GameObject _newClinic;


    #region 模板方法

    public override void BindScriptComponent()
    {
        {
            _textTapToClose = FindChildComponent<TextMeshProUGUI>("m_textTapToClose");
            _btnClose = FindChildComponent<Button>("m_btnClose");
            _imgLine = FindChildComponent<Image>("m_imgLine");
            _btnSwitchNextMap = FindChildComponent<Button>("m_btnSwitchNextMap");
            _btnSwitchNextMap.onClick.AddListener(OnClickSwitchNextMapBtn);
        }
    }


    public override void BindMemberProperty()
    {
        {
            InitNewPatients();
            InitNewClinic();
        }
    }

    void InitNewPatients()
    {
        for (int i = 0; i < 5; i++)
        {
            // Slots are found by indexed child names, so the prefab must contain _newPatien0 to
            // _newPatien4, each with these children.
            var newPatientsItem = new newPatientItem{
            patientItem = this.rectTransform.Find("newPatient/Count/_newPatien" + i).gameObject,
            imgPatientIcon = this.rectTransform.Find("newPatient/Count/_newPatien" + i +"/img_patientIcon").GetComponent<Image>(),
            imgPatientNew = this.rectTransform.Find("newPatient/Count/_newPatien" + i +"/img_new").GetComponent<Image>()
            };
            _newPatientItems[i] = newPatientsItem;
        }
    }

    void InitNewClinic()
    {
        for(int i = 0;i<5;i++)
        {
            // The clinic icon is the Image on the slot root itself, unlike the patient slot, which
            // uses a child image.
            var clinicItem = new newClinicItem
            {
                clinicItem = this.rectTransform.Find("newClinic/Count/_newClinic" + i).gameObject,
                imgClinicIcon = this.rectTransform.Find("newClinic/Count/_newClinic" + i).GetComponent<Image>(),
                imgClinicNew = this.rectTransform.Find("newClinic/Count/_newClinic" + i + "/img_new").GetComponent<Image>()
            };
            _newClinicItems[i] = clinicItem;
        }
    }

    #endregion

    public override void OnRefresh()
    {
        _map = (GameConfig.Map)UserDatas[0];
        _nextMap = (GameConfig.Map)UserDatas[1];

        for (int i = 0; i < _nextMap.PatientUnlockList.Count; i++)
        {
                // Each unlock entry resolves through its spawn config to an illness, whose icon
                // fills the slot.
                var config = Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable.Get(_nextMap.PatientUnlockList[i].ID);
                _illness = GameSystemLocator.IllnessSystem.GetIllness(config.IllnessId);
                _newPatientItems[i].patientItem.SetActive(true);
                _newPatientItems[i].imgPatientIcon.SetSprite(_illness.Config.Icon);
    
        }

        for(int i = _nextMap.PatientUnlockList.Count;i<_newPatientItems.Length;i++)
        {
            _newPatientItems[i].patientItem.SetActive(false);
        }


        for (int i = 0; i < _map.CanGetNewClinics.Count; i++)
        { 
            // Scans all zone configs in order. If several share the zone type, the last match's
            // icon wins; with no match the slot keeps its previous sprite but is still shown.
            foreach(var clinic in Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.DataList)
            {
                if(clinic.ZoneType ==  _map.CanGetNewClinics[i])
                {
                    _newClinicItems[i].imgClinicIcon.SetSprite(clinic.Icon);
                    
                }
            }
            _newClinicItems[i].clinicItem.SetActive(true);
           
        }

        for(int i = _map.CanGetNewClinics.Count; i < _newClinicItems.Length; i++)
        {
            _newClinicItems[i].clinicItem.SetActive(false);
        }
    }


    /// <summary>
    /// 切换下一个世界
    /// </summary>
    void OnClickSwitchNextMapBtn()
    {
        if(GameSystemLocator.SaveDataSystem.CurData.LevelDatas.ContainsKey(_nextMap.Id))
        {
            // The animation runs without being awaited, and the view closes straight away either
            // way.
            ProceduralAnimation.FirstEnterNewLevelAnimation(_nextMap.Id).Forget();
        }

        Close();
    }
}

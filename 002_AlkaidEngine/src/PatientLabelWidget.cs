/*
 * Shows one tab in the patient tip window's row of disease tabs, built from one entry of a map's
 * patient unlock list. InitItem resolves the entry's spawn config to its disease and draws the tab
 * either unlocked, with the normal icon and a warning while not all diagnosis and treatment
 * methods are ready, or locked, with the "_02" icon variant. Clicking hands the disease and the
 * unlocked flag to SelectPatientLabe, and OnLabelSelect toggles the selected frame.
 */
using System;
using System.Collections.Generic;
using GameConfig;
using GameProto;
using AlkaidEngine;
using GameBase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PatientLabelWidget : UIWidget
{
    private int _index;
    private Map _map;
    private Illness _illness;
    /// <summary>
    /// True when the hospital level reaches this entry's unlock level; passed out on click.
    /// </summary>
    private bool _state;
    private Image _imgSelect;
    private Image _imgUnSelect;
    private Image _imgPatientICcon;
    private Image _imgWarning;

    private Button _btnSelect;
    
    public Action<Illness,bool> SelectPatientLabe { get; set; }

    public override void BindScriptComponent()
    {
        _imgSelect = FindChildComponent<Image>("m_imgSelect");
        _imgUnSelect = FindChildComponent<Image>("m_imgUnSelect");
        _imgPatientICcon = FindChildComponent<Image>("m_imgPatientICcon");
        _imgWarning = FindChildComponent<Image>("m_imgWarning");
        _btnSelect = FindChildComponent<Button>("m_btnSelect");
        _btnSelect.onClick.AddListener(OnClickSelectBtn);
    }
    
    public void InitItem(int index,Map map)
    {

        _index = index;
        _map = map;
        // The unlock entry's ID keys the spawn table, and the spawn config's IllnessId gives the
        // disease.
        PatientUnlockInfo patientUnlockInfo = _map.PatientUnlockList[index];
        PatientSpawnDataConfig spawnConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable
            .Get(patientUnlockInfo.ID);
        Illness illness = GameSystemLocator.IllnessSystem.GetIllness(spawnConfig.IllnessId);
        _illness = illness;
        RefreshPatientState();
    }
    
    public void OnLabelSelect(Illness illness)
    {
        // Exactly one of the two frames ends up enabled: selected for the matching disease,
        // unselected for all others.
        if (illness == _illness)
        {
            _imgSelect.enabled = true;
            _imgUnSelect.enabled = false;
            return;
        }

        _imgSelect.enabled = false;
        _imgUnSelect.enabled = true;
    }

    private void RefreshPatientState()
    {
        if(_map is null) return;
        
        // Reaching the level is enough: UnlockLevel 3 with HospitalLevel 3 counts as unlocked.
        if (_map.PatientUnlockList[_index].UnlockLevel <= GameSystemLocator.PlayerSystem.HospitalLevel)
        {
            RefreshPatientItemUnLock();
        }
        else
        {
            RefreshPatientItemLock();
        }
    }

    private void RefreshPatientItemUnLock()
    {
        _state = true;
        _imgPatientICcon.SetSprite(_illness.Config.Icon);
        RefreshUnLockWarning();
    }

    private void RefreshUnLockWarning()
    {
       
            if(_illness.IsAllDTMethodReady())
                _imgWarning.enabled = false;
            else
                _imgWarning.enabled = true;  
    }
    
    private void RefreshPatientItemLock()
    {
        _imgWarning.enabled = false;
        _state = false;
        _imgPatientICcon.SetSprite(_illness.Config.Icon + "_02");
    }

    private bool IsDTFacilitiesComplete()
    {
        // All three method lists must pass; an empty list passes.
        if (IsDTFacilityComplete(_illness.Config.PhysicalExamMethod) 
            && IsDTFacilityComplete(_illness.Config.MedicalTestMethod)
            && IsDTFacilityComplete(_illness.Config.MedicalTreatmentMethod))
        {
            return true;
        }

        return false;
    }

    private bool IsDTFacilityComplete(List<DTMethod> MethodDesc)
    {
        if (MethodDesc.Count == 0)
        {
            return true;
        }
        // One satisfied method is enough: it returns true on the first unlocked zone holding a
        // valid node of a method's function, and false only when no method of the list finds one.
        foreach (var method in MethodDesc)
        {
            var zones =
                GameSystemLocator.HospitalDispatchSystem.GetAllZonesInHospitalByFunction((1, method.DependencyFunction));
            
            foreach (var zone in zones)
            {
                if (zone.ZoneState == ZoneState.E_Unlocked)
                {
                    foreach (var dtNode in zone.DTNodes)
                    {
                        if (dtNode.FunctionType == method.DependencyFunction && dtNode.bValidate)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }


    private void OnClickSelectBtn()
    {
        SelectPatientLabe?.Invoke(_illness, _state);
    }
}

/*
 * Shows one patient slot from the map's patient list as either unlocked or locked. On a hospital
 * level-up, RefreshPatientState compares the slot's unlock level in PatientUnlockList with the
 * hospital level. An unlocked slot shows the illness icon, plus a warning unless every non-empty
 * method list has a validated node in an unlocked zone. A locked slot shows a greyed icon and,
 * only for the next slot to unlock, the level it needs. Clicks open PatientMainTipsView once the
 * pharmacy guide is complete.
 */
using System.Collections.Generic;
using AlkaidEngine;
using TMPro;
using UnityEngine.UI;

public class PatientMainItemWidget : UIWidget
{
    private int _index;
    private Illness _illness;
    private GameConfig.Map _map;
    private Image _imgBackground;
    private Image _imgPatientIcon;
    private Image _imgBackgroundNone;
    /// <summary>
    /// True after the unlocked look is applied and false after the locked look. It is passed to the
    /// tips view on click.
    /// </summary>
    private bool _itemSate = false;
    private Image _imgWarning;
    private TextMeshProUGUI _textUnLockLeve;
    private Button _btnClick;

    public override void BindScriptComponent()
    {
        _imgBackground = FindChildComponent<Image>("m_imgBackground");
        _imgPatientIcon = FindChildComponent<Image>("m_imgPatientIcon");
        _imgBackgroundNone = FindChildComponent<Image>("m_imgBackgroundNone");
        _imgWarning = FindChildComponent<Image>("m_imgWarning");
        _textUnLockLeve = FindChildComponent<TextMeshProUGUI>("m_textUnLockLeve");
        _btnClick = FindChildComponent<Button>("m_btnClick");
        _btnClick.onClick.AddListener(OnClick_btnClickBtn);
    }

    /// <summary>
    /// All three method lists (physical exam, medical test, treatment) must pass for the facilities
    /// to count as complete.
    /// </summary>
    private bool IsDTFacilitiesComplete()
    {
        if (IsDTFacilityComplete(_illness.Config.PhysicalExamMethod)
            && IsDTFacilityComplete(_illness.Config.MedicalTestMethod)
            && IsDTFacilityComplete(_illness.Config.MedicalTreatmentMethod))
        {
            return true;
        }

        return false;
    }
    

    /// <summary>
    /// Returns true for an empty list, or as soon as any one method in the list has a validated
    /// node of its function in an unlocked zone. A single satisfied method is enough for the whole
    /// list.
    /// </summary>
    private bool IsDTFacilityComplete(List<GameConfig.DTMethod> MethodDesc)
    {
        if (MethodDesc.Count == 0)
        {
            return true;
        }
        foreach (GameConfig.DTMethod tmpMethod in MethodDesc)
        {
            IEnumerable<Zone> zoneList = GameSystemLocator.HospitalDispatchSystem.GetAllZonesInHospitalByFunction((1, tmpMethod.DependencyFunction));
            foreach (Zone zone in zoneList)
            {
                // Zones that are not unlocked are skipped, so their nodes never count even when
                // they are validated.
                if (zone.ZoneState != ZoneState.E_Unlocked)
                {
                    continue;
                }

                foreach (DTNode node in zone.DTNodes)
                {
                    if (node.FunctionType == tmpMethod.DependencyFunction)
                    {
                        if (node.bValidate)
                        {
                            return true;
                        }
                    }
                }    
            }
        }
        return false;
    }

    public override void RegisterEvent()
    {
        AddUIEvent(HospitalEvent.OnHospitalLevelUp, RefreshPatientState);
    }

    private void RefreshPatientState()
    {
        if (_map == null)
        {
            return;
        }
        // Reaching the unlock level counts, so an unlock level of 5 with a hospital level of 5
        // shows the slot as unlocked.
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
        _itemSate = true;
        _imgBackground.enabled = true;
        _imgBackgroundNone.enabled = false;
        _textUnLockLeve.enabled = false;
        _imgPatientIcon.SetSprite(_illness.Config.Icon);
        RefreshUnLockWarning();
    }

    private void RefreshUnLockWarning()
    {
        if (IsDTFacilitiesComplete())
        {
            _imgWarning.enabled = false;
        }
        else
        {
            _imgWarning.enabled = true;
        }
    }
    
    private void RefreshPatientItemLock()
    {
        _itemSate = false;
        _imgBackground.enabled = false;
        _imgBackgroundNone.enabled = true;
        _imgWarning.enabled = false;
        // The locked icon uses the illness sprite name with "_02" appended.
        _imgPatientIcon.SetSprite(_illness.Config.Icon + "_02");
        // The unlocked-entry count equals the index of the first locked entry when unlock levels
        // rise along the list. For example, with levels 1, 3, 5 and 8 and a hospital level of 4,
        // the count is 2, so only index 2 shows "Lv.5".
        var levelUpper = GetUnlockProgress();
        if (levelUpper == _index)
        {
            _textUnLockLeve.enabled = true;
            _textUnLockLeve.text = "Lv." + _map.PatientUnlockList[_index].UnlockLevel;
        }
        else
        {
            _textUnLockLeve.enabled = false;
        }
    }

    private int GetUnlockProgress()
    {
        int i = 0;
        foreach (GameConfig.PatientUnlockInfo info in _map.PatientUnlockList)
        {
            if (info.UnlockLevel <= GameSystemLocator.PlayerSystem.HospitalLevel)
            {
                i++;
            }
        }
      
        return i;
    }

    private void OnClick_btnClickBtn()
    {
        // Clicks are ignored until the PharmacyBuilt guide module is complete.
        if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt))
        {
            return;
        }
      
        ModuleLocator.UI.ShowUI<PatientMainTipsView>(_illness, _map, _itemSate);
    }
}

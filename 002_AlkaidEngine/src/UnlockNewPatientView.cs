/*
 * A popup announcing a newly unlocked patient type. OnRefresh takes the Illness from UserData,
 * shows its icon and name, and reads the current map's config for the department icon. The map's
 * PatientUnlockList entry with the same ID supplies the reward count and the unlock level. The
 * reward icon comes from the item named by the map's CuredReward. Closing the popup asks the guide
 * system to try the NewPatientAwareness guide.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_UnlockNewPatientView", false, 10)]
public class UnlockNewPatientView : UIView
{
    private Illness _illness;

    private Button _btnClose;
    private TextMeshProUGUI _textTitle;
    private Image _imgDepartment;
    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textIllnessName;
    private Image _imgPatientIcon;
    private TextMeshProUGUI _textnumber;
    private Image _imgIcon;
    
    

    public override void BindScriptComponent()
    {
        _btnClose = FindChildComponent<Button>("m_btnClose");
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle");
        _imgDepartment = FindChildComponent<Image>("m_textTitle/imgBg/m_imgDepartment");
        _textLevel = FindChildComponent<TextMeshProUGUI>("m_textTitle/m_textLevel");
        _textIllnessName  = FindChildComponent<TextMeshProUGUI>("newPatient/m_imgBg/m_textIllnessName");
        _imgPatientIcon = FindChildComponent<Image>("newPatient/m_newPatien/m_imgPatientIcon");
        _textnumber =FindChildComponent<TextMeshProUGUI>( "newReward/m_textnumber");
        _imgIcon = FindChildComponent<Image>("newReward/m_RewardBg/m_imgIcon");
        _btnClose.onClick.AddListener(OnClickCloseBtn);
    }
    
    public override void OnRefresh()
    {
        _illness = (Illness) UserData;
        RefreshPatientInfo();
        GameConfig.Map curMap = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        
        _imgDepartment.SetSprite(curMap.DepartmentTypeIcon);

        
        // If no entry matches, the reward and level texts keep whatever they showed before. With
        // duplicate IDs, the last match is the one shown.
        foreach (GameConfig.PatientUnlockInfo patientUnlockInfo in curMap.PatientUnlockList)
        {
            if (_illness.ID == patientUnlockInfo.ID)
            {
               _textnumber.text = "x" + patientUnlockInfo.ItemCount;
               _textLevel.text = "Lv." + patientUnlockInfo.UnlockLevel;
               // The reward icon depends only on the map's CuredReward item, not on the matched
               // entry.
               _imgIcon.SetSprite(GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(curMap.CuredReward).Icon);
            }
        }
       
    }

    private void RefreshPatientInfo()
    {
        _imgPatientIcon.SetSprite(_illness.Config.QuadIcon);
        // Appends the fixed English word " Patient" to the illness name.
        _textIllnessName.text = _illness.Name + " Patient";
    }

    void OnClickCloseBtn()
    {
        ModuleLocator.UI.CloseView(GetType());
        // The guide is attempted only after the view has been closed by its type through the UI
        // module.
        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.NewPatientAwareness);
    }
}

/*
 * Shows one level objective, chosen by MissionID, either as a progress count or as a finished
 * star. RefreshProgress reads the mission's current value from the mission system and its target
 * from the mission table for the current map. The widget refreshes when a patient is cured
 * (missions 2001 and 2002) or when a positive appraisal is added (mission 2003). Listeners added
 * in RegisterEvent are removed in OnDestroy.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine.UI;

public class LevelObjectiveWidget : UIWidget
{
    private Image _imgState;
    private TextMeshProUGUI _textObjecitve;
    private TextMeshProUGUI _textProgress;
    private Image _imgFinish;

    /// <summary>
    /// Must be set before the first refresh, because both the table lookup and the event filtering
    /// depend on it.
    /// </summary>
    public int MissionID = 0;
    /// <summary>
    /// Set once the completed look has been applied, so the star sprite and finish image are set
    /// only once for each widget instance.
    /// </summary>
    private bool bAlreadyComplete = false;

    public override void BindScriptComponent()
    {
        _imgState = FindChildComponent<Image>("m_imgState");
        _textObjecitve = FindChildComponent<TextMeshProUGUI>("m_textObjecitve");
        _textProgress = FindChildComponent<TextMeshProUGUI>("m_textProgress");
        _imgFinish = FindChildComponent<Image>("m_imgFinish");
    }

    public override void RegisterEvent()
    {
        GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientCure, OnPatientCure);
        GameEvent.AddEventListener<Patient>(HospitalEvent.OnPositiveAppraisalAdd, OnPositiveAppraisalAdd);
       
    }

    public override void OnDestroy()
    {
        GameEvent.RemoveEventListener<Patient>(PatientEvent.OnPatientCure, OnPatientCure);
        GameEvent.RemoveEventListener<Patient>(HospitalEvent.OnPositiveAppraisalAdd, OnPositiveAppraisalAdd);
        base.OnDestroy();
    }

    public override void OnRefresh()
    {
        RefreshProgress();
    }

    public void OnPatientCure(Patient patient)
    {
        if (MissionID == 2001 || MissionID == 2002)
        {
            RefreshProgress();
        }
    }
    public void OnPositiveAppraisalAdd(Patient patient)
    {
        if (MissionID == 2003)
        {
            RefreshProgress();
        }
    }

    private void RefreshProgress()
    {
        MissionState missionState = GameSystemLocator.MissionSystem.GetMissionStateByID(MissionID);
        GameConfig.MissionConfig missionConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(MissionID, GameSystemLocator.PlayerSystem.CurMapID);
        // Mission 2002 is measured against Param2 and every other mission against Param1. For
        // example, a value of 3 against a target of 5 shows "3/5".
        int targetValue = MissionID == 2002 ? missionConfig.Param2 : missionConfig.Param1;
        // Reaching or passing the target counts as complete, so a value of 5 against a target of 5
        // shows the finish image.
        if (missionState.Value >= targetValue)
        {
            if (!bAlreadyComplete)
            {
                bAlreadyComplete = true;
                _imgState.SetSprite("T_Star");
                _imgFinish.gameObject.SetActive(true);
                _textProgress.gameObject.SetActive(false);
            }
        }
        else
        {
            _imgFinish.gameObject.SetActive(false);
            _textProgress.text = string.Format("{0}/{1}", missionState.Value, targetValue);
        }
    }
}

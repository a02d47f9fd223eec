/*
 * Static helpers that guide steps call for scripted scene actions around the first staff member of
 * zone 401101. One places that staff member at a fixed spot and focuses the camera on it. The
 * other plays a smoke effect at the landmark, applies the hospital name and marks it for saving,
 * and returns the staff to its BornTransform. It then completes the current guide step.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public static class GuideActionTask
{
    public static void PlaceActorToSpecificPosition()
    {
        var staff = SimulateDirector.Instance.GetZoneById(401101).GetStaffByIndex(0);
        staff.PlayAnimation(AnimationHash.IdleStand);
        staff.NavMeshAgent.Warp(new Vector3(11.2f, 0.11f, 8.81f));
        staff.RootTransform.eulerAngles = new Vector3(0f, 0f, 0f);
        
        GameSystemLocator.CameraSystem.MoveCamera(staff.RootTransform.position, false, 0.2f);
    }

    public static async UniTask HospitalNameAnimation(string name)
    {
        var smokeEffGo = ModuleLocator.Resource.LoadGameObject("FX_Smoke_01", null);
        smokeEffGo.transform.position = SimulateDirector.Instance.LandMark.transform.position;
        await UniTask.Delay(1000);
        
        SimulateDirector.Instance.SetHospitalName(name);
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        
        var staff = SimulateDirector.Instance.GetZoneById(401101).GetStaffByIndex(0);
        staff.NavMeshAgent.Warp(staff.BornTransform.position);
        staff.RootTransform.rotation = staff.BornTransform.rotation;
        staff.PlayAnimation(AnimationHash.IdleSit);
        
        // The current step completes only after the name and the staff pose are set; the smoke
        // effect is destroyed afterwards.
        GameSystemLocator.GuideSystem.CompleteCurGuideStep();
        Object.Destroy(smokeEffGo);
    }
}

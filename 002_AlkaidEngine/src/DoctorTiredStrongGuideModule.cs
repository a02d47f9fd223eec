/*
 * Defines the doctor-tired guide as two steps: a dialogue focused on the guide instigator, then a
 * dialogue over zone 403201 that opens its build view on exit. It is always ready. It counts as
 * already done on maps above 2, or when that zone is missing, unlocked or being built.
 */
using AlkaidEngine;

public class DoctorTiredStrongGuideModule : StrongGuideModule
{
    public DoctorTiredStrongGuideModule()
    {
        ModuleType = GuideModuleType.DoctorTired;

        var step = new DoctorTriedGuideStep1()
        {
            DialogueID = "1199933"
        };
        _guideSteps.Add(step);

        // This ZoneID repeats the step's own default and must stay equal to the zone id checked in
        // CanCompleteDirectly.
        var step2 = new DoctorTriedGuideStep2()
        {
            DialogueID = "1199934",
            ZoneID = 403201,
            ArrowStyle = 4,
        };
        _guideSteps.Add(step2);

    }
    public override bool IsPrepare()
    {
        return true;
    }
    public override bool CanCompleteDirectly()
    {
        if (GameSystemLocator.PlayerSystem.CurMapID > 2)
            return true;
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(403201);
        if (null == zone)
            return true;
        if (zone.IsUnlocked() || zone.IsInBuilding())
            return true;
        return false;
    }
}

/*
 * Two-step guide that focuses on the triggering staff member and then on the zone's build spot. It
 * is always prepared, and it is skipped as already done when that zone is missing, already
 * unlocked or already being built.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;

public class UrgeToUrinateStrongGuideModule : StrongGuideModule
{
    public int ZoneID = 402101;
    public UrgeToUrinateStrongGuideModule()
    {
        ModuleType = GuideModuleType.UrgeToUrinate;
        //转视角到触发的员工，播台词
        UrgeToUrinateGuideStep1 step1 = new UrgeToUrinateGuideStep1(this);
        step1.DialogueID = "1199929";
        _guideSteps.Add(step1);
        //台词播完转round视角到厕所初建
        UrgeToUrinateGuideStep2 step2 = new UrgeToUrinateGuideStep2(this);
        // The module's zone id is copied into step 2 at construction, so changing ZoneID later
        // does not reach that step.
        step2.ZoneID = ZoneID;
        step2.DialogueID = "1199930";
        _guideSteps.Add(step2);
    }

    public override bool IsPrepare()
    {
        return true;
    }

    /// <summary>
    /// Any of the three zone checks below completes the guide through TryToStartGuide without
    /// running either step.
    /// </summary>
    public override bool CanCompleteDirectly()
    {
        //如果在未解锁时，就意外完成了该门诊的建造，无需播强引导
        Zone urinal = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        //当区域意外达到解锁状态时，直接完成引导
        if (null == urinal)
        {
            return true;
        }
        if (urinal.IsUnlocked())
        {
            return true;
        }
        //当区域意外达到建造状态时，直接完成引导
        if (urinal.IsInBuilding())
        {
            return true;
        }

        return false;
    }
}

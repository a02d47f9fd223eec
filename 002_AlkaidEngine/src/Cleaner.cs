/*
 * A staff type that sweeps litter. It reports how many litter items one sweep clears, taken from a
 * config base and scaled by its CleaningExpert attribute. It shows its cleaning tool only while a
 * sweep is playing.
 */
using AlkaidEngine.Utility;

public class Cleaner : Staff
{
    public Cleaner(Zone zone, StaffMetaNode staffNode) : base(zone, staffNode)
    {

    }

    public int GetSweepCount()
    {
        // CleaningExpert is in basis points. Example: base 5 with 2000 gives (int)(5 × 1.2) =
        // 6.
        var sweepCount = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.SweepLitter *
                     (1 + GetAttributeByType(GameConfig.AttributeType.CleaningExpert) / 10000f);
        return (int)sweepCount;
    }
    
    protected override void PostProcessAfterSpawned()
    {
        base.PostProcessAfterSpawned();
        // This runs after the base call because the base assigns _staffMonoBridge; the tool stays
        // hidden until PlaySweepBehavior.
        _staffMonoBridge.DTTools.SetActive(false);
    }

    public void PlaySweepBehavior()
    {
        _staffMonoBridge.DTTools.SetActive(true);
        PlayAnimation(AnimationHash.AS_CleanSweeping);
    }

    public void StopSweepBehavior()
    {
        _staffMonoBridge.DTTools.SetActive(false);
    }
}

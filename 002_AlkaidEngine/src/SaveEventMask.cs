using System;

/// <summary>
/// Bits of the save data's EventMask (the numbers of EventMask). Local marks the research points
/// as claimed, which ResearchPointClaimStrongGuideModule tests.
/// </summary>
[Flags]
public enum SaveEventMask : long
{
    Local = EventMask.ClaimResearchPoint,
}

/*
 * Holds the integer ids that Unity's Animator.StringToHash produces for animator state and
 * parameter names, so animation code can hand ints to the Animator instead of hashing strings on
 * every call. Every field is computed once, when the class is first touched. The fields are
 * loosely grouped: facilities, staff and patient poses and actions, judgement reactions,
 * posture-specific phenotype clips, and small monsters. They are plain static ints rather than
 * readonly, so any code can overwrite one, and every later user then sees the new value.
 */
using UnityEngine;

/// <summary>
/// A hash matches only when its string is spelled exactly like the state or parameter in the
/// animator controller. A single changed letter yields an id that no state carries, and nothing
/// here reports it.
/// </summary>
public static class AnimationHash
{
    //--------设施---------
    public static int FacilityBorn = Animator.StringToHash("AS_Facility_Born");
    public static int AS_Xray_Working = Animator.StringToHash("AS_Xray_Working");
    public static int AS_Facility_Idle = Animator.StringToHash("AS_Facility_Idle");

    
    /// <summary>
    /// IdleSit and Sitting hash the same string, so they are equal ints and interchangeable in any
    /// comparison or Animator call.
    /// </summary>
    public static int IdleSit = Animator.StringToHash("Sitting");
    public static int Sitting = Animator.StringToHash("Sitting");
    public static int IdleSquat = Animator.StringToHash("IdleSquat");
    public static int IdleStand = Animator.StringToHash("IdleStand");
    public static int IdleToSitting = Animator.StringToHash("IdleToSitting");
    public static int SittingToIdle = Animator.StringToHash("SittingToIdle");
    public static int StandingTalking = Animator.StringToHash("StandingTalking");
    public static int Walking = Animator.StringToHash("Walking");
    public static int SittingTalking = Animator.StringToHash("SittingTalking");
    public static int Sitting_Drinking = Animator.StringToHash("Sitting_Drinking");
    public static int ToiletIdleSit = Animator.StringToHash("ToiletIdleSit");
    public static int ToiletIdleToSitting = Animator.StringToHash("ToiletIdleToSitting");
    public static int Sleeping = Animator.StringToHash("Sleeping");
    public static int StandingToAuscultation = Animator.StringToHash("StandingToAuscultation");
    public static int StandingAuscultation = Animator.StringToHash("StandingAuscultation");
    /// <summary>
    /// StandToWorking is the hash of "StandToSearching", not of its own field name, so the
    /// controller must contain a state by that string.
    /// </summary>
    public static int StandToWorking = Animator.StringToHash("StandToSearching");
    public static int AS_Inspect = Animator.StringToHash("AS_Inspect");
    public static int AS_Auscultation = Animator.StringToHash("AS_Auscultation");
    public static int AS_Dispensing = Animator.StringToHash("AS_Dispensing");
    public static int AS_Injection = Animator.StringToHash("AS_Injection");
    public static int AS_PreparationInfusion = Animator.StringToHash("AS_PreparationInfusion");
    public static int AS_CleanInfusion = Animator.StringToHash("AS_CleanInfusion");
    public static int AS_BloodCollection = Animator.StringToHash("AS_BloodCollection");
    public static int AS_SetupMachine = Animator.StringToHash("AS_SetupMachine");
    public static int AS_StandingDrink = Animator.StringToHash("AS_StandingDrink");
    public static int AS_CleanSweeping = Animator.StringToHash("AS_CleanSweeping");
    public static int AS_CleanGarbage = Animator.StringToHash("AS_CleanGarbage");
    public static int AS_Bandaging = Animator.StringToHash("AS_Bandaging");
    public static int AS_PositiveBone = Animator.StringToHash("AS_PositiveBone");
    public static int AS_GeneralSurgicalProcedures = Animator.StringToHash("AS_GeneralSurgicalProcedures");
    public static int AS_StandingMoblileCalling = Animator.StringToHash("AS_StandingMoblileCalling");
    public static int AS_NurseWaiting = Animator.StringToHash("AS_NurseWaiting");
    public static int AS_OpenNewspaper = Animator.StringToHash("AS_OpenNewspaper");
    public static int AS_ReadNewspaper = Animator.StringToHash("AS_ReadNewspaper");
    public static int AS_CloseNewspaper = Animator.StringToHash("AS_CloseNewspaper");
    /// <summary>
    /// This string and the one in AS_StandingMoblileCalling are hashed exactly as spelled. Renaming
    /// the field is harmless, but editing the string needs the same edit in the animator.
    /// </summary>
    public static int AS_FilpNewspaper = Animator.StringToHash("AS_FilpNewspaper");
    public static int AS_ThrowingDarts = Animator.StringToHash("AS_ThrowingDarts");
    public static int AS_PlayGame = Animator.StringToHash("AS_PlayGame");
    public static int AS_KeepOrder = Animator.StringToHash("AS_KeepOrder");
    public static int AS_Reassure = Animator.StringToHash("AS_Reassure");

    public static int StandToLayingDown = Animator.StringToHash("StandToLayingDown");

    public static int PositiveJudge = Animator.StringToHash("PositiveJudge");
    public static int NegativeJudge = Animator.StringToHash("NegativeJudge");
    public static int Return = Animator.StringToHash("Return");

    /// <summary>
    /// Each of standing, sitting and squatting has four numbered phenotype variants, so code that
    /// picks one by number can only use 1 to 4 in each posture.
    /// </summary>
    public static int StandPhenotype1 = Animator.StringToHash("StandPhenotype1");
    public static int StandPhenotype2 = Animator.StringToHash("StandPhenotype2");
    public static int StandPhenotype3 = Animator.StringToHash("StandPhenotype3");
    public static int StandPhenotype4 = Animator.StringToHash("StandPhenotype4");

    public static int SitPhenotype1 = Animator.StringToHash("SitPhenotype1");
    public static int SitPhenotype2 = Animator.StringToHash("SitPhenotype2");
    public static int SitPhenotype3 = Animator.StringToHash("SitPhenotype3");
    public static int SitPhenotype4 = Animator.StringToHash("SitPhenotype4");

    public static int SquatPhenotype1 = Animator.StringToHash("SquatPhenotype1");
    public static int SquatPhenotype2 = Animator.StringToHash("SquatPhenotype2");
    public static int SquatPhenotype3 = Animator.StringToHash("SquatPhenotype3");
    public static int SquatPhenotype4 = Animator.StringToHash("SquatPhenotype4");

    //--------小怪-------
    public static int AS_Jump = Animator.StringToHash("AS_Jump");
    /// <summary>
    /// These monster ids are separate from the staff idle ids above (IdleStand, IdleSquat), so
    /// monster code must use these AS_ names.
    /// </summary>
    public static int AS_Click = Animator.StringToHash("AS_Click");
    public static int AS_Idle = Animator.StringToHash("AS_Idle");
}

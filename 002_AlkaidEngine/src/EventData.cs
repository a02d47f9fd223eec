/*
 * Defines the integer keys for the game's event messages, grouped into static classes by area: app
 * and login flow, shop, input, facilities, items and currencies, skills, staff, zones, hospital
 * progress and research. Each key is computed once by StringId.StringToHash from a string when its
 * class is first used, and is readonly afterwards. Senders and listeners meet only through these
 * ints; SDKProvider, for example, calls GameEvent.Send with AppEvent.BindThirdResult and the bind
 * result as payload. All classes hash into the same int space, so the grouping only aids reading:
 * two fields built from the same string would be the same event.
 */
using AlkaidEngine;

/// <summary>
/// A key does not fix the payload that travels with it, so listeners must check what they receive.
/// </summary>
public static class AppEvent
{
    public static readonly int LoseControl = StringId.StringToHash("LoseControl");
    public static readonly int RegainControl = StringId.StringToHash("RegainControl");
    public static readonly int GameWorldReady = StringId.StringToHash("GameWorldReady");
    public static readonly int CameraSizeChange = StringId.StringToHash("CameraSizeChange");
    public static readonly int CameraMoveInFarLayer = StringId.StringToHash("CameraMoveInFarLayer");

    public static readonly int UpdateLoginStep = StringId.StringToHash("UpdateLoginStep");
    /// <summary>
    /// SDKProvider sends this key from two places: with a BindManager.BindResult after a plain
    /// bind, and with a BindManager.BindChangeResult after a rebind. A listener can therefore see
    /// either type.
    /// </summary>
    public static readonly int BindThirdResult = StringId.StringToHash("BindThirdResult");
    public static readonly int OnSaveDataReload = StringId.StringToHash("OnSaveDataReload");

    public static readonly int OnLoginSuccess = StringId.StringToHash("OnLoginSuccess");
    
}

public static class ShoppingEvent
{
    public static readonly int OnScrollMove = StringId.StringToHash("OnScrollMove");
    public static readonly int OnBuySuccessful = StringId.StringToHash("OnBuySuccessful");

    
}

public static class InputEvent
{
    /// <summary>
    /// Move start, move and move end are separate keys, so a drag listener that needs the whole
    /// gesture must subscribe to all three.
    /// </summary>
    public static readonly int OnMouseMove = StringId.StringToHash("OnMouseMove");//touch move
    public static readonly int OnMouseMoveStart = StringId.StringToHash("OnMouseMoveStart");
    public static readonly int OnMouseMoveEnd = StringId.StringToHash("OnMouseMoveEnd");
    
    public static readonly int OnMouseClick = StringId.StringToHash("OnMouseClick");
    
    public static readonly int OnPinch = StringId.StringToHash("OnPinch");
}

public static class FacilityEvent
{
    /// <summary>
    /// OnFacilityUpgrade is hashed from "OnFacilityLevelUp". The field name and the string differ,
    /// so any code that hashes the string itself must use "OnFacilityLevelUp".
    /// </summary>
    public static readonly int OnFacilityUpgrade = StringId.StringToHash("OnFacilityLevelUp");
    public static readonly int OnFacilityBuilt = StringId.StringToHash("OnFacilityBuilt");
    
    
}

public static class ItemEvent
{
    public static readonly int OnItemAdd = StringId.StringToHash("OnItemAdd");
    public static readonly int OnGoldChanged = StringId.StringToHash("OnGoldChanged");
    public static readonly int OnDiamondChanged = StringId.StringToHash("OnDiamondChanged");
    public static readonly int OnResearchPointChanged = StringId.StringToHash("OnResearchPointChanged");
    public static readonly int OnGenePointChanged = StringId.StringToHash("OnGenePointChanged");
    public static readonly int OnSodaPendingChanged = StringId.StringToHash("OnSodaPendingChanged");
    public static readonly int OnSodaChanged = StringId.StringToHash("OnSodaChanged");


}

public static class SkillEvent
{
    /// <summary>
    /// Likewise, OnSkillResearchStart comes from "OnSkillResearch", while the completion key uses
    /// its full name.
    /// </summary>
    public static readonly int OnSkillResearchStart = StringId.StringToHash("OnSkillResearch");
    public static readonly int OnSkillResearchComplete = StringId.StringToHash("OnSkillResearchComplete");


}

public static class StaffEvent
{
    public static readonly int OnStaffRecruit = StringId.StringToHash("OnStaffRecruit");
    public static readonly int OnStaffTraining = StringId.StringToHash("OnStaffTraining");
    public static readonly int OnStaffPromote = StringId.StringToHash("OnStaffPromote");
    public static readonly int OnStaffLearnedSkill = StringId.StringToHash("OnStaffLearnedSkill");
    public static readonly int OnStaffStartTraining = StringId.StringToHash("OnStaffStartTraining");

}

public static class ZoneEvent
{
    //ZoneManager
    public static readonly int OnZoneBuildComplete = StringId.StringToHash("OnZoneBuildComplete");
    public static readonly int OnZoneRibbonCutting = StringId.StringToHash("OnZoneRibbonCutting");
    public static readonly int OnZoneUpgrade = StringId.StringToHash("OnZoneUpgrade");
    /// <summary>
    /// AddWarning and RemoveWarning are separate keys, so a listener that tracks active warnings
    /// needs both.
    /// </summary>
    public static readonly int AddWarning = StringId.StringToHash("AddWarning");
    /// <summary>
    /// OnNewFunctionUnlock is hashed from "NewFunctionUnlock" without the On prefix. That string
    /// also differs from HospitalEvent.NewFunctionAvailable, so the two are separate events.
    /// </summary>
    public static readonly int OnNewFunctionUnlock = StringId.StringToHash("NewFunctionUnlock");
    public static readonly int OnDTValidate = StringId.StringToHash("OnDTValidate");
    public static readonly int RemoveWarning = StringId.StringToHash("RemoveWarning");
}

public static class HospitalEvent
{
    public static readonly int OnGameStart = StringId.StringToHash("OnGameStart");

    public static readonly int OnWillChangeMap = StringId.StringToHash("OnWillChangeMap");
    public static readonly int OnChangeMapComplete = StringId.StringToHash("OnChangeMapComplete");

    public static readonly int OnHospitalLevelUp = StringId.StringToHash("OnHospitalLevelUp");

    public static readonly int OnHospitalExpAdd = StringId.StringToHash("OnHospitalExpAdd");
    
    public static readonly int OnRDLevelUp = StringId.StringToHash("OnRDLevelUp");

    public static readonly int OnPositiveAppraisalAdd = StringId.StringToHash("OnPositiveAppraisalAdd");
    public static readonly int OnNegativeAppraisalAdd = StringId.StringToHash("OnNegativeAppraisalAdd");
    
    public static readonly int OnClaimResearchPoints = StringId.StringToHash("OnClaimResearchPoints");
    
    public static readonly int GameplayFeatureUnlock = StringId.StringToHash("GameplayFeatureUnlock");

    public static readonly int OnLackZone = StringId.StringToHash("OnLackZone");
    public static readonly int OnQueueMaxLimit = StringId.StringToHash("OnQueueMaxLimit");

    public static readonly int OnUrgeToUrinate = StringId.StringToHash("OnUrgeToUrinate");
    public static readonly int OnGovernmentSubsidies = StringId.StringToHash("OnGovernmentSubsidies");

    public static readonly int OnGuideCompleted = StringId.StringToHash("OnGuideCompleted");

    public static readonly int OnStaffTired = StringId.StringToHash("OnStaffTired");
    
    public static readonly int OnNeighborhoodUnlock = StringId.StringToHash("OnNeighborhoodUnlock");
    
    /// <summary>
    /// StaffDevelopment is hashed from "StaffDevelopmentUnlock", not from its field name.
    /// </summary>
    public static readonly int StaffDevelopment = StringId.StringToHash("StaffDevelopmentUnlock");
    
    public static readonly int OfflineRewardReady = StringId.StringToHash("OfflineRewardReady");
    public static readonly int PiggyBankReady = StringId.StringToHash("PiggyBankReady");
    public static readonly int PiggyBankClear = StringId.StringToHash("PiggyBankClear");
    
    public static readonly int NewFunctionAvailable = StringId.StringToHash("NewFunctionAvailable");
    
    /// <summary>
    /// BuildNewLevelBegin and BuildNewLevelComplete bracket a build, and NewLevelBuilt is a third,
    /// separate key; sending one does not raise the others.
    /// </summary>
    public static readonly int BuildNewLevelBegin = StringId.StringToHash("BuildNewLevelBegin");
    public static readonly int BuildNewLevelComplete = StringId.StringToHash("BuildNewLevelComplete");
    
    public static readonly int NewLevelBuilt = StringId.StringToHash("NewLevelBuilt");
}

public static class RDEvent
{
    public static readonly int PlayMiniGames = StringId.StringToHash("PlayMiniGames");

    public static readonly int OnIllnessUnlock = StringId.StringToHash("OnIllnessUnlock");
    /// <summary>
    /// DeepResearchDisease is hashed from "ResearchDisease".
    /// </summary>
    public static readonly int DeepResearchDisease = StringId.StringToHash("ResearchDisease");
}

/*
 * Decodes a map definition row from a ByteBuf: scalar settings, several nested lists of beans,
 * ints and enum values, and closing string fields, all consumed in the order the constructor lists
 * them. ResolveRef walks the three nested bean lists. GetFacilityUpgradeLimit searches one of
 * those lists, and ToString renders every field for debugging.
 */
using Luban;

namespace GameConfig
{
public sealed class Map :  Luban.BeanBase 
{
	public Map(ByteBuf _buf) 
	{
		// Every read below advances the same buffer cursor. Inserting, removing or reordering a
		// read misaligns every later field and every row after this one.
		Id = _buf.ReadInt();
		Name = _buf.ReadString();
		Desc = _buf.ReadString();
		SceneFile = _buf.ReadString();
		NeighborhoodFile = _buf.ReadString();
		HospitalLevel = _buf.ReadInt();
		ReputationLevel = _buf.ReadInt();
		Gold = _buf.ReadInt();
		PriceExponent = _buf.ReadFloat();
		ZoneUnlockPriceMultiple = _buf.ReadFloat();
		FacilityUpgradePriceMultiple = _buf.ReadFloat();
		// DiamondPriceMultiple is read with ReadInt while the neighbouring multipliers use
		// ReadFloat, so the stored data must hold an int in this slot.
		DiamondPriceMultiple = _buf.ReadInt();
		StaffUpgradePriceMultiple = _buf.ReadFloat();
		// Each list that follows is a size prefix, clamped by Math.Min to _buf.Size, then that
		// many elements. Nested beans are decoded by their own static Deserialize methods, which
		// consume their fields from this same buffer.
		CurrencyMultiple = _buf.ReadFloat();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);FacilityUpgradeLimits = new System.Collections.Generic.List<FacilitUpgradeLimit>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { FacilitUpgradeLimit _e0;  _e0 = FacilitUpgradeLimit.DeserializeFacilitUpgradeLimit(_buf); FacilityUpgradeLimits.Add(_e0);}}
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);StaffUpgradeLimits = new System.Collections.Generic.List<StaffUpgradeLimit>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { StaffUpgradeLimit _e0;  _e0 = StaffUpgradeLimit.DeserializeStaffUpgradeLimit(_buf); StaffUpgradeLimits.Add(_e0);}}
		// ZoneUpgradeLimit sits between the StaffUpgradeLimits and MainMissionLineInitIDs lists,
		// so it is read only after every StaffUpgradeLimit element has been consumed.
		ZoneUpgradeLimit = _buf.ReadInt();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);MainMissionLineInitIDs = new System.Collections.Generic.List<int>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { int _e0;  _e0 = _buf.ReadInt(); MainMissionLineInitIDs.Add(_e0);}}
		StartingStoryID = _buf.ReadInt();
		EndingStory = _buf.ReadInt();
		MaxNeighborhoodLevel = _buf.ReadInt();
		BgmFile = _buf.ReadString();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);ExcludeFeatures = new System.Collections.Generic.List<GameConfig.GameplayFeatureType>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { GameConfig.GameplayFeatureType _e0;  _e0 = (GameConfig.GameplayFeatureType)_buf.ReadInt(); ExcludeFeatures.Add(_e0);}}
		// CameraMaxSize follows the ExcludeFeatures list, whose elements are GameplayFeatureType
		// values cast from raw ints.
		CameraMaxSize = _buf.ReadInt();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);PatientUnlockList = new System.Collections.Generic.List<PatientUnlockInfo>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { PatientUnlockInfo _e0;  _e0 = PatientUnlockInfo.DeserializePatientUnlockInfo(_buf); PatientUnlockList.Add(_e0);}}
		// CuredReward and UnlockTargetNumber come after the PatientUnlockList beans and before the
		// CanGetNewClinics list of ZoneType values.
		CuredReward = _buf.ReadInt();
		UnlockTargetNumber = _buf.ReadInt();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);CanGetNewClinics = new System.Collections.Generic.List<GameConfig.ZoneType>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { GameConfig.ZoneType _e0;  _e0 = (GameConfig.ZoneType)_buf.ReadInt(); CanGetNewClinics.Add(_e0);}}
		MaxGainsScore = _buf.ReadInt();
		MinGainsScore = _buf.ReadInt();
		MinGainsValue = _buf.ReadInt();
		GainsUnitPrice = _buf.ReadFloat();
		DepartmentTypeIcon = _buf.ReadString();
		PromoteCostItem = _buf.ReadInt();
		// BuildEffPrefab is the last field of the row; the next row in the buffer begins right
		// after it.
		BuildEffPrefab = _buf.ReadString();
	}

	public static Map DeserializeMap(ByteBuf _buf)
	{
		return new GameConfig.Map(_buf);
	}

	public readonly int Id;
	public readonly string Name;
	public readonly string Desc;
	public readonly string SceneFile;
	public readonly string NeighborhoodFile;
	public readonly int HospitalLevel;
	public readonly int ReputationLevel;
	public readonly int Gold;
	public readonly float PriceExponent;
	public readonly float ZoneUnlockPriceMultiple;
	public readonly float FacilityUpgradePriceMultiple;
	public readonly int DiamondPriceMultiple;
	public readonly float StaffUpgradePriceMultiple;
	public readonly float CurrencyMultiple;
	public readonly System.Collections.Generic.List<GameConfig.FacilitUpgradeLimit> FacilityUpgradeLimits;
	public readonly System.Collections.Generic.List<GameConfig.StaffUpgradeLimit> StaffUpgradeLimits;
	public readonly int ZoneUpgradeLimit;
	public readonly System.Collections.Generic.List<int> MainMissionLineInitIDs;
	public readonly int StartingStoryID;
	public readonly int EndingStory;
	public readonly int MaxNeighborhoodLevel;
	public readonly string BgmFile;
	public readonly System.Collections.Generic.List<GameConfig.GameplayFeatureType> ExcludeFeatures;
	public readonly int CameraMaxSize;
	public readonly System.Collections.Generic.List<GameConfig.PatientUnlockInfo> PatientUnlockList;
	public readonly int CuredReward;
	public readonly int UnlockTargetNumber;
	public readonly System.Collections.Generic.List<GameConfig.ZoneType> CanGetNewClinics;
	public readonly int MaxGainsScore;
	public readonly int MinGainsScore;
	public readonly int MinGainsValue;
	public readonly float GainsUnitPrice;
	public readonly string DepartmentTypeIcon;
	public readonly int PromoteCostItem;
	public readonly string BuildEffPrefab;
   
   
	public const int __ID__ = 77116;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
		// The null-conditional call skips null elements. The lists themselves are created by the
		// constructor, so iterating them does not throw on a loaded Map.
		foreach (var _e0 in FacilityUpgradeLimits) { _e0?.ResolveRef(tables); }
		foreach (var _e0 in StaffUpgradeLimits) { _e0?.ResolveRef(tables); }
		foreach (var _e0 in PatientUnlockList) { _e0?.ResolveRef(tables); }
	}

	/// <summary>
	/// 获取FacilityUpgradeLimits List中,FunctionType等于这个枚举的有效数据，如果没找到返回int最大值
	/// </summary>
	/// <param name="functionType"></param>
	/// <returns></returns>
	public int GetFacilityUpgradeLimit(GameConfig.FacilityFunctionType functionType)
	{
	    // The scan runs in list order and the first match wins: with entries (A, 3) then (A, 5), a
	    // query for A returns 3, and a query for a type with no entry falls through.
	    foreach (var pair in FacilityUpgradeLimits)
	    {
	        var v = pair;
	        if (v.FunctionType == functionType)
	        {
	            return v.Limit;
	        }
	    }
	    return int.MaxValue;
	}
	

	public override string ToString()
	{
		// Most labels use lower camel case, but MainMissionLineInitIDs and CameraMaxSize keep
		// their field spelling. List fields are formatted through StringUtil.CollectionToString.
		return "{ "
		+ "id:" + Id + ","
		+ "name:" + Name + ","
		+ "desc:" + Desc + ","
		+ "sceneFile:" + SceneFile + ","
		+ "neighborhoodFile:" + NeighborhoodFile + ","
		+ "hospitalLevel:" + HospitalLevel + ","
		+ "reputationLevel:" + ReputationLevel + ","
		+ "gold:" + Gold + ","
		+ "priceExponent:" + PriceExponent + ","
		+ "zoneUnlockPriceMultiple:" + ZoneUnlockPriceMultiple + ","
		+ "facilityUpgradePriceMultiple:" + FacilityUpgradePriceMultiple + ","
		+ "diamondPriceMultiple:" + DiamondPriceMultiple + ","
		+ "staffUpgradePriceMultiple:" + StaffUpgradePriceMultiple + ","
		+ "currencyMultiple:" + CurrencyMultiple + ","
		+ "facilityUpgradeLimits:" + Luban.StringUtil.CollectionToString(FacilityUpgradeLimits) + ","
		+ "staffUpgradeLimits:" + Luban.StringUtil.CollectionToString(StaffUpgradeLimits) + ","
		+ "zoneUpgradeLimit:" + ZoneUpgradeLimit + ","
		+ "MainMissionLineInitIDs:" + Luban.StringUtil.CollectionToString(MainMissionLineInitIDs) + ","
		+ "startingStoryID:" + StartingStoryID + ","
		+ "endingStory:" + EndingStory + ","
		+ "maxNeighborhoodLevel:" + MaxNeighborhoodLevel + ","
		+ "bgmFile:" + BgmFile + ","
		+ "excludeFeatures:" + Luban.StringUtil.CollectionToString(ExcludeFeatures) + ","
		+ "CameraMaxSize:" + CameraMaxSize + ","
		+ "patientUnlockList:" + Luban.StringUtil.CollectionToString(PatientUnlockList) + ","
		+ "curedReward:" + CuredReward + ","
		+ "unlockTargetNumber:" + UnlockTargetNumber + ","
		+ "canGetNewClinics:" + Luban.StringUtil.CollectionToString(CanGetNewClinics) + ","
		+ "maxGainsScore:" + MaxGainsScore + ","
		+ "minGainsScore:" + MinGainsScore + ","
		+ "minGainsValue:" + MinGainsValue + ","
		+ "gainsUnitPrice:" + GainsUnitPrice + ","
		+ "departmentTypeIcon:" + DepartmentTypeIcon + ","
		+ "promoteCostItem:" + PromoteCostItem + ","
		+ "buildEffPrefab:" + BuildEffPrefab + ","
		+ "}";
	}
}
}

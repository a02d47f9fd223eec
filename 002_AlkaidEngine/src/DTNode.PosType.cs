/*
 * A static table that maps each service device type to the position type under which its device
 * provider is described. Nodes call GetDTPosType and compare the result with a provider's PosType
 * to pick which staff position to bind. Many device types share one position type, for example
 * Sofa, DartboardMat, LazySofa, Bench and DoctorChair all map to StaffStartAndEnd. A comparison
 * therefore matches any provider of that position type, not one device.
 */
using GameConfig;
using System.Collections.Generic;
using UnityEngine;

public static class ServiceDeviceToDTPos
{
    /// <summary>
    /// Read-only after the static constructor fills it, so every lookup sees the same mapping.
    /// </summary>
    private static readonly Dictionary<ServiceDeviceType, DTPosType> _typeDic;
    /// <summary>
    /// Uses the dictionary indexer, so a device type that has no entry throws KeyNotFoundException.
    /// </summary>
    public static DTPosType GetDTPosType(ServiceDeviceType deviceType)
    {
        return _typeDic[deviceType];
    }

    /// <summary>
    /// Runs once, before the first GetDTPosType call, so the table is complete before any node
    /// binds.
    /// </summary>
    static ServiceDeviceToDTPos()
    {
        _typeDic = new Dictionary<ServiceDeviceType, DTPosType>()
        {
	        { ServiceDeviceType.DoctorChair, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.GPCPatientStool, DTPosType.BothOperationRotate },
            { ServiceDeviceType.ExaminationBed, DTPosType.BothOperationLayDown },
            { ServiceDeviceType.NurseChair, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.PatientStool, DTPosType.PatientStartAndEnd },
            { ServiceDeviceType.MedicineRack, DTPosType.StaffOperation },
            { ServiceDeviceType.NurseSeat, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.InjectionChair, DTPosType.BothOperation },
            { ServiceDeviceType.InfusionBed, DTPosType.BothOperationLayDown },
            { ServiceDeviceType.DialysisMachine, DTPosType.StaffOperation },
            { ServiceDeviceType.TherapyLounge, DTPosType.BothOperationLayDown },
            { ServiceDeviceType.BloodCellAnalyzer, DTPosType.StaffOperation },
            { ServiceDeviceType.BiochemicalAnalyzer, DTPosType.StaffOperation },
            { ServiceDeviceType.DNASequencer, DTPosType.StaffOperation },
            { ServiceDeviceType.Toilet, DTPosType.BothOperation },
            { ServiceDeviceType.Sofa, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.DartboardMat, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.LazySofa, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.TriageNurseSeat, DTPosType.BothOperation },
            { ServiceDeviceType.CleaningEquipmentCabinet, DTPosType.StaffOperation },
            { ServiceDeviceType.Bench, DTPosType.StaffStartAndEnd },
            { ServiceDeviceType.MobileXRayMachine, DTPosType.PatientOperation },
            { ServiceDeviceType.MobileWorkbench, DTPosType.StaffOperation },
            { ServiceDeviceType.FixedXRayMachine, DTPosType.PatientLayDown },
            { ServiceDeviceType.ImagingWorkbench, DTPosType.StaffOperation },
            { ServiceDeviceType.SkullXRayMachine, DTPosType.PatientOperation },
            { ServiceDeviceType.Screen, DTPosType.StaffScreenOperation }
        };
    }
}

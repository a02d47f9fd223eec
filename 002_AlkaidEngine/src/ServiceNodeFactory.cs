using AlkaidEngine;
using GameConfig;

/// <summary>
/// Maps room function types to node implementations; unknown types are logged and get a null node
/// instead of throwing.
/// </summary>
public static class ServiceNodeFactory
{
    public static DTNode CreateDtNode(DTNodeMeta nodeMeta)
    {
        switch (nodeMeta.FunctionType)
        {
            case ZoneFunctionType.Auscultation:
                return new AusculationNode(nodeMeta);
            case ZoneFunctionType.ExternalInspection:
                return new ConsultationNode(nodeMeta);
            case ZoneFunctionType.InternalInspection:
                return new InternalExamNode(nodeMeta);
            // Both dispensing function types share one node type.
            case ZoneFunctionType.Drugdispensing1:
            case ZoneFunctionType.Drugdispensing2:
                return new DispensingNode(nodeMeta);
            case ZoneFunctionType.InjectionRoom:
                return new InjectionNode(nodeMeta);
            case ZoneFunctionType.TriageSystem:
                return new TriageNode(nodeMeta);
            case ZoneFunctionType.TransfusionRoom:
                return new InfusionNode(nodeMeta);
            case ZoneFunctionType.BloodCellAnalysisInstrument:
                return new FBCNode(nodeMeta);
            case ZoneFunctionType.BloodBiochemistryAnalyzer:
                return new BloodBiochemistryNode(nodeMeta);
            case ZoneFunctionType.DnaTestingInstruments:
                return new DNATestingNode(nodeMeta);
            case ZoneFunctionType.DisinfectionRoom:
                return new CleanerNode(nodeMeta);
            case ZoneFunctionType.SkeletalXRayMachine:
                return new SkeletalXRNode(nodeMeta);
            case ZoneFunctionType.ChestXRayMachine:
                return new NormalXRNode(nodeMeta);
            case ZoneFunctionType.MaxillofacialXRayMachine:
                return new SkullXRNode(nodeMeta);
            case ZoneFunctionType.Bandaging:
                return new BandagingNode(nodeMeta);
            case ZoneFunctionType.OrthopedicFixationRoom:
                return new OrthopedicFixationNode(nodeMeta);
            case ZoneFunctionType.PhysicalExaminationSurgery:
                return new GeneralSurgeryNode(nodeMeta);
            default:
                Log.Info("There is a not support function: " + nodeMeta.FunctionType.ToString());
                // Returning a do-nothing node keeps callers free of null checks.
                return new NullDTNode(nodeMeta);
        }
    }

    public static USNode CreateUsNode(USNodeMeta nodeMeta)
    {
        switch (nodeMeta.FunctionType)
        {
            case ZoneFunctionType.RestRoom:
                return new RestRoomUsageNode(nodeMeta);
            case ZoneFunctionType.VideoGameConsole:
                return new PlayGameNode(nodeMeta);
            case ZoneFunctionType.ArcadeMachine:
                return new DartsNode(nodeMeta);
            case ZoneFunctionType.RosteringMachine:
                return new ReadingPaperNode(nodeMeta);
            default:
                Log.Info("There is a not support function: " + nodeMeta.FunctionType.ToString());
                // Same fallback rule applies for usage nodes.
                return new NullUSNode(nodeMeta);
        }
    }
}

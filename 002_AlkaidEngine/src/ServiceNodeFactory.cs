/*
 * Turns node metadata into the concrete node object for its function type. CreateDtNode builds the
 * diagnostic node family and CreateUsNode builds the other family. Each call returns a new
 * instance. A function type with no case is logged and answered with a null-object node, so
 * callers get a usable node instead of null.
 */
using AlkaidEngine;
using GameConfig;
using ProtoHelper;

public static class ServiceNodeFactory
{
    /// <summary>
    /// The shown node classes do not resolve staff, positions or facilities in their constructors.
    /// That happens later in Organize.
    /// </summary>
    public static DTNode CreateDtNode(DTNodeMeta nodeMeta)
    {
        switch (nodeMeta.FunctionType)
        {
            case ZoneFunctionType.Ausculation:
                return new AusculationNode(nodeMeta);
            case ZoneFunctionType.Consulation:
                return new ConsultationNode(nodeMeta);
            case ZoneFunctionType.InternalExam:
                return new InternalExamNode(nodeMeta);
            // Dispensing and MixDispense are both served by the same node class.
            case ZoneFunctionType.Dispensing:
            case ZoneFunctionType.MixDispense:
                return new DispensingNode(nodeMeta);
            case ZoneFunctionType.Injection:
                return new InjectionNode(nodeMeta);
            case ZoneFunctionType.Triage:
                return new TriageNode(nodeMeta);
            case ZoneFunctionType.Infusion:
                return new InfusionNode(nodeMeta);
            case ZoneFunctionType.BloodTest:
                // Case and class names differ here: BloodTest maps to FBCNode, and BMP maps to
                // BloodBiochemistryNode.
                return new FBCNode(nodeMeta);
            case ZoneFunctionType.BMP:
                return new BloodBiochemistryNode(nodeMeta);
            case ZoneFunctionType.DNATest:
                return new DNATestingNode(nodeMeta);
            case ZoneFunctionType.Clean:
                return new CleanerNode(nodeMeta);
            case ZoneFunctionType.SkeletalXR:
                return new SkeletalXRNode(nodeMeta);
            case ZoneFunctionType.NormalXR:
                return new NormalXRNode(nodeMeta);
            case ZoneFunctionType.SkullXR:
                return new SkullXRNode(nodeMeta);
            case ZoneFunctionType.Bandaging:
                return new BandagingNode(nodeMeta);
            case ZoneFunctionType.OrthopedicFixation:
                return new OrthopedicFixationNode(nodeMeta);
            case ZoneFunctionType.GeneralSurgery:
                return new GeneralSurgeryNode(nodeMeta);
            // Unsupported types fall back to NullDTNode, whose Execute just yields a frame, so the
            // zone keeps running without doing anything for that function.
            default:
                Log.Info("There is a not support function: " + nodeMeta.FunctionType.ToString());
                return new NullDTNode(nodeMeta);
        }
    }

    public static USNode CreateUsNode(USNodeMeta nodeMeta)
    {
        switch (nodeMeta.FunctionType)
        {
            case ZoneFunctionType.RelieveOneself:
                return new RestRoomUsageNode(nodeMeta);
            case ZoneFunctionType.PlayGame:
                return new PlayGameNode(nodeMeta);
            case ZoneFunctionType.Darts:
                return new DartsNode(nodeMeta);
            case ZoneFunctionType.ReadingPaper:
                return new ReadingPaperNode(nodeMeta);
            // The other node family uses the same fallback, with NullUSNode.
            default:
                Log.Info("There is a not support function: " + nodeMeta.FunctionType.ToString());
                return new NullUSNode(nodeMeta);
        }
    }
}

/*
 * Stands in for a diagnostic node whose function type has no implementation. It keeps the meta
 * node and reports function type None, every hook is empty, and Execute only yields one frame.
 */
using System.Threading;
using Cysharp.Threading.Tasks;

public class NullDTNode : DTNode
{
    public NullDTNode(DTNodeMeta dtMetaNode)
    {
        DTMetaNode = dtMetaNode;
        this.FunctionType = GameConfig.ZoneFunctionType.None;
    }

    public override void Organize()
    {
        
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt = default)
    {
        await UniTask.Yield();
    }

    protected override void BindFacility(Facility facility)
    {
        
    }

    protected override void ProcessPatientPayment()
    {
        
    }

    protected override void PatientLeave()
    {
        
    }

    protected override void DTFinished()
    {
        
    }
}

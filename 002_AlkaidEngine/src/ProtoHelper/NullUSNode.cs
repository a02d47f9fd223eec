/*
 * A placeholder resting node that marks itself Busy when built and invalid in Organize. It binds
 * no devices or facilities and ignores the meta it is given.
 */
#nullable enable
using Cysharp.Threading.Tasks;
using GameConfig;

namespace ProtoHelper
{
    public class NullUSNode : USNode
    {
        public NullUSNode(USNodeMeta nodeMeta)
        {
            base.Busy = true;
        }

        public override void BindServiceDevice(DeviceProviderDesc deviceProviderDes)
        {
        }

        public override void Organize()
        {
            bValidate = false;
        }
        
        protected override void BindFacility(Facility facility)
        {
        }
    }
}

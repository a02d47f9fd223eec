/*
 * A resting activity in which a staff member throws darts. Execute walks the staff to the mat if
 * needed, plays the throw, and grants stamina over a progress circle whose length comes from the
 * darts target. Afterwards a staff member who is still below max tries a coffee trip. A full staff
 * member then leaves resting, and one still below max is handed to the zone's next resting node.
 */
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using System.Threading;
using UnityEngine;

namespace ProtoHelper
{
    public class DartsNode : USNode
    {
        Staff              _staff;
        /// <summary>
        /// Staff position from the dartboard mat provider, bound in BindServiceDevice.
        /// </summary>
        GameObject         _dartsMattGo;
        Facility           _dartsTarget;
        public DartsNode(USNodeMeta nodeMeta)
        {
            FunctionType = nodeMeta.FunctionType;
            _metaNode    = nodeMeta;
        }

        /// <summary>
        /// Both the walk target and the stamina amount depend on fields set by BindServiceDevice
        /// and BindFacility.
        /// </summary>
        public override async UniTask Execute(Actor staff, CancellationToken clt)
        {
            USStart();
            _staff = staff as Staff;

            staff.AIType = ActorAIType.Resting;
            // A staff member already within 0.5 units of the mat skips the walk and keeps the
            // current rotation.
            if (Vector3.Distance(_dartsMattGo.transform.position, staff.InteractCircleSocket.position) > 0.5f)
            {
                await staff.MoveToDestination(_dartsMattGo.transform.position, clt);
                staff.RootTransform.rotation = _dartsMattGo.transform.rotation;
            }

            _staff.PlayAnimation(AnimationHash.AS_ThrowingDarts);
            var prog = GetAProgressCircle();
            prog.transform.position = _staff.InteractCircleSocket.position;

            var  cd    = GetCD();
            // The stamina gain and the cooldown are computed once and shared by ModifyStamina and
            // the progress circle.
            _staff.ModifyStamina(GetStamina(), cd);
            await prog.Wait(cd, this, clt);

            #region 接下来：1.外出喝咖啡 或者 2.回座位上坐着休息
            if (_staff.Stamina < _staff.StaminaMax)
            {
                // 尝试去外面买咖啡
                await TryToDrinkCoffee(_staff, clt);
            }
            USFinished();

            // Stamina is read again after the coffee attempt, so that trip can push the staff
            // member to max and end resting.
            if (_staff.Stamina >= _staff.StaminaMax)
            {
                _staff.AfterResting(Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
            }
            else
            {
                var nextRestingUSNode = base.Zone.GetNextRestingUSNode(FunctionType);
                // If the zone has no next resting node, ?. skips the call and the staff member is
                // left as is.
                nextRestingUSNode?.Execute(_staff, clt).Forget();
            }
            #endregion
        }

        public override void BindServiceDevice(DeviceProviderDesc deviceProviderDesc)
        {
            if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.DartboardMat))
            {
                _dartsMattGo = deviceProviderDesc.StaffPos;
            }
            
        }

        protected override void BindFacility(Facility facility)
        {
            if (facility.FacilityType == FacilityType.DartsTarget)
            {
                this._dartsTarget = facility;
            }
        }

        /// <summary>
        /// Example: DartsRecover 100 with DartsMaster 2500 gives 100 × 1.25 = 125, truncated to an
        /// int.
        /// </summary>
        int GetStamina()
        {
            return (int)(_dartsTarget.GetAttributeByType(AttributeType.DartsRecover)
                   * (1 + _staff.GetAttributeByType(AttributeType.DartsMaster) / 10000f));
        }
        
        /// <summary>
        /// The float attribute is truncated to an int, and GetTotalTime reports the same value.
        /// </summary>
        int GetCD()
        {
            return (int)(_dartsTarget.GetAttributeByType(AttributeType.DartsTime));
        }

        public override float GetTotalTime()
        {
            return GetCD();
        }
    }
}

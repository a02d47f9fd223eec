/*
 * A resting activity in which a staff member plays games on the lazy sofa. Execute walks the staff
 * to the sofa if needed, parks them there with navigation off, and grants stamina over a progress
 * circle timed by the game console. It then follows the same tail as the other resting nodes: a
 * coffee try if stamina is below max, then either leaving rest or moving to the zone's next
 * resting node.
 */
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using System.Threading;
using UnityEngine;

namespace ProtoHelper
{
    public class PlayGameNode : USNode
    {
        Staff              _staff;
        /// <summary>
        /// Staff position from the LazySofa provider; because matching is by position type, any
        /// StaffStartAndEnd provider also binds here.
        /// </summary>
        GameObject         _lazySofaGo;
        Facility           _gameConsole;
        public PlayGameNode(USNodeMeta nodeMeta)
        {
            FunctionType = nodeMeta.FunctionType;
            _metaNode    = nodeMeta;
        }

        public override async UniTask Execute(Actor actor, CancellationToken clt)
        {
            USStart();
            _staff = actor as Staff;

            _staff.AIType = ActorAIType.Resting;
            // A staff member within 0.5 units of the sofa skips the walk and keeps the current
            // rotation.
            if (Vector3.Distance(_lazySofaGo.transform.position, _staff.InteractCircleSocket.position) > 0.5f)
            {
                await _staff.MoveToDestination(_lazySofaGo.transform.position, clt);
                _staff.RootTransform.rotation = _lazySofaGo.transform.rotation;
            }

            // With the NavMeshAgent disabled, the direct position writes are not overridden by
            // navigation while the staff member sits.
            _staff.NavMeshAgent.enabled   = false; 
            _staff.RootTransform.position = _lazySofaGo.transform.position; 
            
            _staff.PlayAnimation(AnimationHash.AS_PlayGame);
            var prog = GetAProgressCircle();
            prog.transform.position = _staff.InteractCircleSocket.position;

            var  cd    = GetCD();
            _staff.ModifyStamina(GetStamina(), cd);
            await prog.Wait(cd, this, clt);

            // The position is written again before navigation is turned back on, so the agent
            // resumes from the sofa spot.
            _staff.RootTransform.position = _lazySofaGo.transform.position;
            _staff.NavMeshAgent.enabled   = true;
            
            #region 接下来：1.外出喝咖啡 或者 2.回座位上坐着休息
            if (_staff.Stamina < _staff.StaminaMax)
            {
                // 尝试去外面买咖啡
                await TryToDrinkCoffee(_staff, clt);
            }
            USFinished();

            // Stamina is checked again after the coffee attempt, which can raise it to max.
            if (_staff.Stamina >= _staff.StaminaMax)
            {
                _staff.AfterResting(Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
            }
            else
            {
                var nextRestingUSNode = base.Zone.GetNextRestingUSNode(FunctionType);
                nextRestingUSNode?.Execute(_staff, clt).Forget();
            }
            #endregion
        }

        public override void BindServiceDevice(DeviceProviderDesc deviceProviderDesc)
        {
            if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.LazySofa))
            {
                _lazySofaGo = deviceProviderDesc.StaffPos;
            }
        }

        protected override void BindFacility(Facility facility)
        {
            if (facility.FacilityType == FacilityType.GameConsole)
            {
                this._gameConsole = facility;
            }
        }

        int GetStamina()
        {
            // Example: GameRecover 80 with GamingExpert 5000 gives 80 × 1.5 = 120, truncated to an
            // int.
            return (int)(_gameConsole.GetAttributeByType(AttributeType.GameRecover)
                   * (1 + _staff.GetAttributeByType(AttributeType.GamingExpert) / 10000f));
        }

        /// <summary>
        /// The float game time is truncated to an int and used as both the cooldown and
        /// GetTotalTime.
        /// </summary>
        int GetCD()
        {
            return (int)(_gameConsole.GetAttributeByType(AttributeType.GameTime));
        }

        public override float GetTotalTime()
        {
            return GetCD();
        }
    }
}

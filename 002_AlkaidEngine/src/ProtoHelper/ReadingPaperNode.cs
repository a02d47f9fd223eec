/*
 * A resting activity in which a staff member reads the newspaper on a sofa. Execute always walks
 * to the sofa position, then turns navigation off and faces the sofa for the reading animation.
 * Stamina recovery is read from the sofa facility and reading time from the newspaper facility, so
 * both must be bound. The same tail as the other resting nodes follows: try coffee if below max,
 * then leave rest or pass to the zone's next resting node.
 */
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using System.Threading;
using UnityEngine;

namespace ProtoHelper
{
    public class ReadingPaperNode : USNode
    {
        Staff              _staff;
        // 椅
        GameObject         _sofaGo;
        // 椅子
        Facility           _sofa;
        // 报纸
        Facility           _newspaper;
        public ReadingPaperNode(USNodeMeta nodeMeta)
        {
            FunctionType = nodeMeta.FunctionType;
            _metaNode    = nodeMeta;
        }

        /// <summary>
        /// Matches by position type, so any StaffStartAndEnd provider, not only a Sofa, sets
        /// _sofaGo, and the last one wins.
        /// </summary>
        public override void BindServiceDevice(DeviceProviderDesc deviceProviderDes)
        {
            if (deviceProviderDes.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.Sofa))
            {
                _sofaGo = deviceProviderDes.StaffPos;
            }
        }

        protected override void BindFacility(Facility facility)
        {
            // Facilities of other types fall through the switch and are ignored.
            switch (facility.FacilityType)
            {
                case FacilityType.Sofa:
                    _sofa      = facility;
                    break;
                case FacilityType.NewsPapers:
                    _newspaper = facility;
                    break;
            }
        }

        public override async UniTask Execute(Actor actor, CancellationToken clt)
        {

            
            USStart();
            _staff = actor as Staff;
            
            _staff.AIType = ActorAIType.Resting;
            // 移动到椅子上
            await _staff.MoveToDestination(_sofaGo.transform.position, clt);

            _staff.NavMeshAgent.enabled   = false;
            _staff.RootTransform.rotation = _sofaGo.transform.rotation;

            // 演出
            _staff.PlayAnimation(AnimationHash.AS_ReadNewspaper);
            var prog = GetAProgressCircle();
            prog.transform.position = _staff.InteractCircleSocket.position;

            var  cd = GetCD();
            _staff.ModifyStamina(GetStamina(), cd);
            await prog.Wait(cd, this, clt);

            // Navigation is turned back on without repositioning, so the staff member leaves from
            // wherever the walk ended.
            _staff.NavMeshAgent.enabled = true;


            #region 接下来：1.外出喝咖啡 或者 2.回座位上坐着休息
            if (_staff.Stamina < _staff.StaminaMax)
            {
                await TryToDrinkCoffee(_staff, clt);
            }
            USFinished();

            if (_staff.Stamina >= _staff.StaminaMax)
            {
                _staff.AfterResting(Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
            }
            else
            {
                var nextRestingUSNode =  base.Zone.GetNextRestingUSNode(FunctionType);
                nextRestingUSNode?.Execute(_staff, clt).Forget();
            }
            #endregion
        }

        /// <summary>
        /// Example: ReadingRecover 60 with NewspaperAficionado 1000 gives 60 × 1.1 = 66, truncated
        /// to an int.
        /// </summary>
        int GetStamina()
        {
            return (int)(_sofa.GetAttributeByType(AttributeType.ReadingRecover)
                         * (1 + _staff.GetAttributeByType(AttributeType.NewspaperAficionado) / 10000f));
        }
        
        int GetCD()
        {
            return (int)(_newspaper.GetAttributeByType(AttributeType.ReadingTime));
        }
        
        public override float GetTotalTime()
        {
            return GetCD();
        }
    }
}

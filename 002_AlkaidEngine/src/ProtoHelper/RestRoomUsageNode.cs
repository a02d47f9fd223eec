/*
 * A toilet room node shared by patients and staff. Execute walks the actor to the toilet position,
 * waits for the sit-down animation, shows a state bar and waits the washing time. It then applies
 * the wash basin's recovery and frees the node for the next actor. The washing time comes from the
 * toilet room facility and the recovery from the wash basin, so both need to be bound.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using System.Threading;
using UnityEngine;

namespace ProtoHelper
{
    public class RestRoomUsageNode : USNode
    {
        GameObject _wcDeviceInteractPos;
        
        // 厕所
        Facility   _toiletRoom;
        
        // 洗手池
        Facility _washBasin;

        public RestRoomUsageNode(USNodeMeta nodeMeta)
        {
            FunctionType = nodeMeta.FunctionType;
            _metaNode    = nodeMeta;
        }

        /// <summary>
        /// Because matching is by position type, any BothOperation provider, not only a Toilet,
        /// sets the interaction position.
        /// </summary>
        public override void BindServiceDevice(DeviceProviderDesc deviceProviderDes)
        {
            if (deviceProviderDes.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.Toilet))
            {
                _wcDeviceInteractPos = deviceProviderDes.StaffPos;
            }
        }

        protected override void BindFacility(Facility facility)
        {
            switch (facility.FacilityType)
            {
                case FacilityType.ToiletRoom:
                    _toiletRoom = facility;
                    break;
                case FacilityType.WashBasin:
                    _washBasin = facility;
                    break;
            }
        }

        public override async UniTask Execute(Actor actor, CancellationToken clt)
        {
            USStart();
            
            actor.AIType = ActorAIType.InToiletRoom;
            await actor.MoveToDestination(_wcDeviceInteractPos.transform.position, clt);
            actor.RootTransform.rotation = _wcDeviceInteractPos.transform.rotation;
            await DTUitl.WaitForAnimationFinish(actor, AnimationHash.ToiletIdleToSitting, clt);
            
            // The float washing time is truncated to an int and passed to UniTask.Delay, which
            // reads an int as milliseconds.
            var cd = (int)(GetCD());
            GameSystemLocator.StateBarSystem.PopupStateBar(actor,
                                                           StateBarUsage.ToiletNeed,
                                                           0,
                                                           100,
                                                           100,
                                                           cd);
            
            await UniTask.Delay(cd, cancellationToken:clt);
            ModifyAttribute(actor);

            actor.AfterUsingToilet(clt);
            
            // 推送到下一个有空的地方
            USFinished();
            // USFinished runs before CallNextActor, so the node is free by the time the next actor
            // is called.
            CallNextActor();
        }

        float GetCD()
        {
            return _toiletRoom.GetAttributeByType(AttributeType.WashingTime);
        }

        /// <summary>
        /// ToiletNeedValue is reset for every actor. A patient gains MoodRecover as mood and a
        /// staff member gains EnergeRecover as stamina. Any other actor gets only the reset.
        /// </summary>
        void ModifyAttribute(Actor actor)
        {
            actor.ToiletNeedValue = 0;
            if (actor is Patient p)
            {
                var mood = (int)(_washBasin.GetAttributeByType(AttributeType.MoodRecover));
                p.Mood += mood;
                return;
            }
           
            if (actor is Staff s)
            {
                var stamina = (int)(_washBasin.GetAttributeByType(AttributeType.EnergeRecover));
                // A duration of 0 is passed, unlike the resting nodes, which pass their cooldown.
                s.ModifyStamina(stamina, 0);
                return;
            }
        }

        public override float GetTotalTime()
        {
            return GetCD();
        }
    }
}

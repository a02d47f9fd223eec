/*
 * The abstract base for zone service nodes, which holds the owning zone, the function type, the
 * validity flag and a Busy flag. Only subclasses can set Busy. Subclasses supply facility binding,
 * availability and the facility metas that AllFacilitiesBuilt checks. The base also spawns the
 * progress circles that nodes await during timed work.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace ProtoHelper
{
    public abstract class ServiceNode
    {
        public Zone                 Zone;
        public ZoneFunctionType     FunctionType;
        public bool                 bValidate;
        protected bool _busy = false;
        public abstract void Organize();
        protected abstract void BindFacility(Facility facility);
        public abstract bool IsAvailable();

        public abstract List<FacilityMetaNode> GetFacilityMetaNodes();

        /// <summary>
        /// Publicly readable, but only a subclass can change it.
        /// </summary>
        public bool Busy
        {
            get => _busy;
            protected set => _busy = value;
        }

        /// <summary>
        /// The default bodies only yield one frame, so a subclass that does not override Execute
        /// finishes at once.
        /// </summary>
        public virtual async UniTask Execute(Patient patient, CancellationToken clt)
        {
            await UniTask.Yield();
        }

        public virtual async UniTask Execute(Actor patient, CancellationToken clt)
        {
            await UniTask.Yield();
        }

        /// <summary>
        /// Returns true for an empty meta list, and false at the first facility that has not been
        /// built.
        /// </summary>
        public bool AllFacilitiesBuilt()
        {
            var nodeMetas = GetFacilityMetaNodes();
            for (int i = 0; i < nodeMetas.Count; i++)
            {
                var facility = Zone.GetFacilityByID(nodeMetas[i]._facilityInstanceID);
                if (!facility.HasBuilt())
                    return false;
            }
            return true;
        }

        public virtual float GetTotalTime()
        {
            return 1;
        }

        public virtual int GetTotalMoney()
        {
            return 1;
        }

        /// <summary>
        /// Spawns from the pool under the progress canvas, keeps the spawn handle on the circle,
        /// and tilts it to a fixed 50/180/0 facing.
        /// </summary>
        public ProgressCircle GetAProgressCircle()
        {
            var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync(
            GameSettings.ProgressCirclePrefab,
            GameSystemLocator.CanvasMonitorSystem.ProgressRootCanvasTransform);
            var prog        = spawnHandle.GameObj.GetComponent<ProgressCircle>();
            prog.SpawnHandle          = spawnHandle;
            prog.transform.eulerAngles = new Vector3(50,180,0);

            return prog.GetComponent<ProgressCircle>();
        }
    }
}

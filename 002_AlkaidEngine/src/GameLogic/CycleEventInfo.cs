/*
 * Groups a cycle event's config row and data record with its startup-delay settings. Id reads from
 * Data, so Data must be set before Id is used.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using Coffee.UIEffect;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using GameConfig;
using GameProto;

namespace GameLogic
{
    internal class CycleEventInfo
    {
        public int Id => Data.Id;
        public CycleEventConfig Config;
        public CycleEventData Data;
        public int StartupDelayTime;
        public bool ResetDelayTime;
    }
}

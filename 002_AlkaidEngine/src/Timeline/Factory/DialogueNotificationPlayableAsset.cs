/*
 * Timeline clip asset for dialogue cues: each time a graph is built, CreatePlayable makes a script
 * playable whose behaviour gets this clip's DialogueGroup and a cleared HasTriggered flag, so each
 * new graph can fire the dialogue again.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;


namespace Timeline.Factory
{
    /// <summary>
    /// 对话通知轨道Clip数据资产
    /// </summary>
    [System.Serializable]
    public class DialogueNotificationPlayableAsset : PlayableAsset, ITimelineClipAsset
    {
        /// <summary>
        /// 对话组ID
        /// </summary>
        public int DialogueGroup;

        public ClipCaps clipCaps
        {
            get
            {
                // ClipCaps.None offers no blending, looping, speed change or extrapolation for
                // these clips.
                return ClipCaps.None;
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            var p = ScriptPlayable<DialogueNotificationPlayableBehaviour>.Create(graph);
            var b = p.GetBehaviour();
            b.DialogueGroup = DialogueGroup;
            b.HasTriggered = false;
            return p;
        }
    }
}

/*
 * Starts a dialogue group once while Timeline plays the clip: ProcessFrame returns early until
 * clip time is past zero, the playable is not done and the app is playing. It then sets
 * HasTriggered and passes the graph's PlayableDirector and DialogueGroup to the dialogue system.
 */
using AlkaidEngine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Object = UnityEngine.Object;

namespace Timeline.Factory
{
    public class DialogueNotificationPlayableBehaviour : PlayableBehaviour
    {
        /// <summary>
        /// 对话组ID
        /// </summary>
        public int DialogueGroup;
        
        /// <summary>
        /// 是否已经触发
        /// </summary>
        public bool HasTriggered;

        public DialogueNotificationPlayableAsset Asset;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (HasTriggered)
                return;

            if (playable.GetTime() <= 0d)
                return;

            if (playable.IsDone())
                return;

            // 只在运行时触发，编辑器预览时不触发
            if (!Application.isPlaying)
                return;

            // The flag is set before the director lookup, so the dialogue fires at most once, and
            // it is not retried later even when no director is found.
            HasTriggered = true;

            // 触发对话
            var director = playable.GetGraph().GetResolver() as PlayableDirector;
            if (director != null)
            {
                GameSystemLocator.DialogueSystem.StartDialogueFromTimeline(director, DialogueGroup);
            }
        }
    }
}

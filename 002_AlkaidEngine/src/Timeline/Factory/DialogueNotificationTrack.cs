/*
 * Timeline track that accepts only dialogue notification clips and shows them in the editor in
 * light grey.
 */
using GameBase;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Timeline.Factory
{
    [TrackColor(0.855f, 0.8623f, 0.870f)]
    [TrackClipType(typeof(DialogueNotificationPlayableAsset))]
    public class DialogueNotificationTrack : TrackAsset
    {
    }
}

// Stand-in for Unity Timeline's TrackAsset, ITimelineClipAsset, ClipCaps and the track attributes, as the game's
// dialogue track (Timeline/Factory) uses them.
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        // A track's own playable only mixes its clips: a node with no behaviour.
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return new Playable(new PlayableNode { Graph = graph });
        }
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [Flags]
    public enum ClipCaps
    {
        None = 0,
    }

    // Editor metadata: inert.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass)
        {
        }
    }

    // Editor metadata: inert.
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
        }
    }
}

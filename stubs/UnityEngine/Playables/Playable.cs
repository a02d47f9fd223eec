// Stand-in for Unity's Playables core: Playable, PlayableGraph, FrameData, ScriptPlayable<T> and the Playable
// extensions, as the game's dialogue track (Timeline/Factory) builds and reads them.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private readonly object _resolver;

        internal PlayableGraph(object resolver)
        {
            _resolver = resolver;
        }

        // The object that resolves exposed references: the PlayableDirector that plays the graph.
        public object GetResolver()
        {
            return _resolver;
        }
    }

    public struct FrameData
    {
    }

    // One node of a graph and its behaviour, if any.
    internal sealed class PlayableNode
    {
        public PlayableGraph Graph;
        public PlayableBehaviour Behaviour;
    }

    public struct Playable
    {
        internal readonly PlayableNode Node;

        internal Playable(PlayableNode node)
        {
            Node = node;
        }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private readonly PlayableNode _node;

        private ScriptPlayable(PlayableNode node)
        {
            _node = node;
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph)
        {
            return new ScriptPlayable<T>(new PlayableNode { Graph = graph, Behaviour = new T() });
        }

        public T GetBehaviour()
        {
            return (T)_node.Behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable._node);
        }
    }

    // No timeline asset is loaded, so no graph is ever evaluated: a playable stays as created, at time 0 and not done.
    public static class PlayableExtensions
    {
        public static PlayableGraph GetGraph(this Playable playable)
        {
            return playable.Node.Graph;
        }

        public static double GetTime(this Playable playable)
        {
            return 0d;
        }

        public static bool IsDone(this Playable playable)
        {
            return false;
        }
    }
}

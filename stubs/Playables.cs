// Stand-in for the game engine's Playables and Timeline (UnityEngine.Playables, UnityEngine.Timeline):
// a graph of playable nodes with inputs, weights, play state and script behaviours; the host calls
// a mixer's ProcessFrame as the timeline would.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public struct FrameData
    {
    }

    public interface IPlayableBehaviour
    {
    }

    public class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    internal sealed class PlayableNode
    {
        internal readonly List<Playable> inputs = new List<Playable>();
        internal readonly List<float> weights = new List<float>();
        internal PlayState state = PlayState.Playing;
        internal object behaviour;
    }

    public struct PlayableGraph
    {
        internal bool valid;

        public static PlayableGraph Create() { return new PlayableGraph { valid = true }; }

        /// <summary>
        /// The graph and sourceOutputPort are ignored; missing input slots on the destination are
        /// added with weight 0 until destinationInputPort exists.
        /// </summary>
        public bool Connect(Playable source, int sourceOutputPort, Playable destination, int destinationInputPort)
        {
            var inputs = destination.node.inputs;
            while (inputs.Count <= destinationInputPort)
            {
                inputs.Add(Playable.Null);
                destination.node.weights.Add(0);
            }
            inputs[destinationInputPort] = source;
            return true;
        }
    }

    public struct Playable
    {
        internal PlayableNode node;

        public static Playable Null { get { return new Playable(); } }

        internal static Playable Create(int inputCount, object behaviour)
        {
            var p = new Playable { node = new PlayableNode { behaviour = behaviour } };
            for (int i = 0; i < inputCount; i++)
            {
                p.node.inputs.Add(Null);
                p.node.weights.Add(0);
            }
            return p;
        }

        public bool IsValid() { return node != null; }
        public int GetInputCount() { return node.inputs.Count; }
        public Playable GetInput(int inputIndex) { return node.inputs[inputIndex]; }
        public float GetInputWeight(int inputIndex) { return node.weights[inputIndex]; }
        public void SetInputWeight(int inputIndex, float weight) { node.weights[inputIndex] = weight; }
        public PlayState GetPlayState() { return node.state; }
        public void Play() { node.state = PlayState.Playing; }
        public void Pause() { node.state = PlayState.Paused; }
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        Playable handle;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T> { handle = Playable.Create(inputCount, new T()) };
        }

        /// <summary>
        /// The behaviour is a copy of the template.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            // Reflection copies every instance field, so a template field that refers to an object
            // ends up shared with the new behaviour.
            T behaviour = new T();
            if (template != null)
            {
                foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    f.SetValue(behaviour, f.GetValue(template));
                }
            }
            return new ScriptPlayable<T> { handle = Playable.Create(inputCount, behaviour) };
        }

        public T GetBehaviour() { return handle.node?.behaviour as T; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return playable.handle; }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.node != null && !(playable.node.behaviour is T))
            {
                throw new InvalidCastException("Can't cast the playable to ScriptPlayable<" + typeof(T).Name + ">");
            }
            return new ScriptPlayable<T> { handle = playable };
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Looping = 1,
        Extrapolation = 2,
        ClipIn = 4,
        SpeedMultiplier = 8,
        Blending = 16,
        All = 31
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) { return Playable.Null; }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(inputCount, null);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrackColorAttribute : Attribute
    {
        /// <summary>
        /// The color is dropped in this stub, while Unity keeps it to tint the track in the
        /// Timeline editor; the two attributes below drop their types the same way.
        /// </summary>
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }
}

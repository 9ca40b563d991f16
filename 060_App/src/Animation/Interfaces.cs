/*
 * Contracts for building and playing frame-based animations. An IFrameAnimator turns two
 * GraphFrame states into a FrameQueue, and IAnimation.Start takes such a queue for playback and
 * exposes started and finished events. IAlgorithmInfo describes a layout algorithm, and
 * IUpdateSink applies changes to a LayoutContext.
 */
namespace Animation
{
    public interface IFrameAnimator
    {
        int FrameCount { get; set; }

        FrameQueue CreateFrame(GraphFrame from, GraphFrame to, bool reverse);
    }

    public interface IAlgorithmInfo
    {
        string Name { get; }
        string Description { get; }
        bool SupportsSubsetEdgeRouting { get; }
    }

    internal interface IUpdateSink
    {
        /// <summary>
        /// Internal, unlike the public animation contracts around it, so it is only usable inside
        /// this assembly.
        /// </summary>
        void Apply(LayoutContext context);
    }

    public interface IAnimation
    {
        bool Enabled { get; }
        int FrameIntervalMillis { get; set; }

        event System.EventHandler AnimationStarted;
        event System.EventHandler AnimationFinished;

        void Start(FrameQueue frames, bool immediate);
        void Stop();
    }
}

using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Sequence create, drop and alter sets plus a source-to-target map for alters. Name comparison
    /// follows caseSensitive.
    /// </summary>
    public class SequencesChanges
    {
        public SequencesChanges(bool caseSensitive)
        {
            SequencesToCreate = new Deployment.Changes.Sequences(caseSensitive);
            SequencesToDrop = new Deployment.Changes.Sequences(caseSensitive);
            SequencesToAlter = new Deployment.Changes.Sequences(caseSensitive);
            SequenceTargets = new Dictionary<Model.Sequence, Model.Sequence>();
        }

        public Deployment.Changes.Sequences SequencesToCreate { get; }
        public Deployment.Changes.Sequences SequencesToDrop { get; }
        public Deployment.Changes.Sequences SequencesToAlter { get; }
        public Dictionary<Model.Sequence, Model.Sequence> SequenceTargets { get; }
    }
}

/*
 * Holds the sequence work planned for one deployment: sequences to create, drop and alter, each
 * built with the shared case-sensitivity flag, and a dictionary pairing each sequence with its
 * counterpart. All four start empty and are filled through the getters, since the setters are
 * private.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// This class holds the planned changes required to deploy sequences.
    /// </summary>
    public class SequencesChanges
    {
        public SequencesChanges(bool caseSensitive)
        {
            SequencesToCreate = new Sequences(caseSensitive);
            SequencesToDrop = new Sequences(caseSensitive);
            SequencesToAlter = new Sequences(caseSensitive);
            // The pairing dictionary uses Sequence's default equality, not the case-sensitivity
            // flag.
            SequenceTargets = new Dictionary<Sequence, Sequence>();
        }

        public Sequences SequencesToCreate { get; private set; }

        public Sequences SequencesToDrop { get; private set; }

        public Sequences SequencesToAlter { get; private set; }

        public Dictionary<Sequence, Sequence> SequenceTargets { get; private set; }
    }
}

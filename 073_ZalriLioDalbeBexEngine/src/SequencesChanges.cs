/*
 * Holds sequences to create, drop and alter, with one caseSensitive flag for all three
 * collections, plus a sequence-to-sequence map. Unlike the other change sets here, the class is
 * not sealed.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    public class SequencesChanges
    {
        public SequencesChanges(bool caseSensitive)
        {
            SequencesToCreate = new Sequences(caseSensitive);
            SequencesToDrop = new Sequences(caseSensitive);
            SequencesToAlter = new Sequences(caseSensitive);
            SequenceTargets = new Dictionary<Sequence, Sequence>();
        }

        public Sequences SequencesToCreate { get; }
        public Sequences SequencesToDrop { get; }
        public Sequences SequencesToAlter { get; }
        public Dictionary<Sequence, Sequence> SequenceTargets { get; }
    }
}

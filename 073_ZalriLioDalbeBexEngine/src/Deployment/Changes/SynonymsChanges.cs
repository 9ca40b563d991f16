/*
 * Holds synonyms to create and to drop, both with the caseSensitive flag, plus a
 * synonym-to-synonym dictionary; there is no alter set, unlike most holders here.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class SynonymsChanges
    {
        public Synonyms SynonymsToCreate { get; private set; }
        public Synonyms SynonymsToDrop { get; private set; }
        public Dictionary<Synonym, Synonym> SynonymTargets { get; private set; }


        public SynonymsChanges(bool caseSensitive)
        {
            SynonymsToCreate = new Synonyms(caseSensitive);
            SynonymsToDrop = new Synonyms(caseSensitive);
            SynonymTargets = new Dictionary<Synonym, Synonym>();
        }
    }
}

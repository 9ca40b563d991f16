using System.Collections.Generic;
using Contracts;

namespace AssemblyCaching {
    /// <summary>
    /// Immutable bundle of direct, loaded and excluded references under one label. The collections
    /// are returned as given, so callers can change them in place.
    /// </summary>
    internal class ReferenceGroup {
        private readonly ICollection<INamedItem> directReferences;

        private readonly ICollection<INamedItem> loadedReferences;

        private readonly ICollection<INamedItem> excludedReferences;

        private readonly string label;

        public ReferenceGroup(ICollection<INamedItem> directReferences, ICollection<INamedItem> loadedReferences, ICollection<INamedItem> excludedReferences, string label) {
            this.directReferences = directReferences;
            this.label = label;
            this.loadedReferences = loadedReferences;
            this.excludedReferences = excludedReferences;
        }

        public ICollection<INamedItem> GetLoadedReferences() {
            return this.loadedReferences;
        }

        public ICollection<INamedItem> GetExcludedReferences() {
            return this.excludedReferences;
        }

        public ICollection<INamedItem> GetDirectReferences() {
            return this.directReferences;
        }

        public string GetLabel() {
            return this.label;
        }
    }
}

/*
 * An option holder for a non-generic sequence of references and a NameFilterFunc delegate. Both
 * start null and are stored and returned unchanged, without validation.
 */
using System.Collections;

namespace ZalriLio.Reflector.Addin.Engine {
    public class ProcessProjectReferencesOptions {
        private IEnumerable references;

        private NameFilterFunc nameFilter;

        public IEnumerable References {
            get {
                return this.references;
            }
            set {
                this.references = value;
            }
        }

        public NameFilterFunc NameFilter {
            get {
                return this.nameFilter;
            }
            set {
                this.nameFilter = value;
            }
        }
    }
}

/*
 * Holds the general rewriter options as key/value entries, with the identifier-delimiting flag
 * registered as false by every constructor.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Rewriter.Refactor {
    public class GeneralOptions : KeyValue {
        public const string DelimitIdentifiersKey = "OptionDelimitIdentifiers";
        private const int NumEntries = 1;

        public bool DelimitIdentifiers {
            // The stored object is cast straight to bool, so this entry must hold a boolean.
            get { return (bool) this[DelimitIdentifiersKey]; }
            set { this[DelimitIdentifiersKey] = value; }
        }

        public GeneralOptions() {
            Initialise();
        }

        /// <summary>
        /// Derived option sets pass their own entry count, and NumEntries is added for the single
        /// entry this class registers.
        /// </summary>
        protected GeneralOptions(int capacity) : base(capacity + NumEntries) {
            Initialise();
        }

        public GeneralOptions(System.Collections.Generic.IDictionary<string, object> src) : base(src) {
            Initialise();
        }

        private void Initialise() {
            Add(DelimitIdentifiersKey, false);
        }
    }
}

/*
 * Passes one value to each of two assembly trackers, first then second. If the first Track throws,
 * the second is never called.
 */
namespace AssemblyCaching {
    internal class DualStoreWriter {
        private readonly IAssemblyTracker first;

        private readonly IAssemblyTracker second;

        public DualStoreWriter(IAssemblyTracker first, IAssemblyTracker second) {
            this.first = first;
            this.second = second;
        }

        public void WriteBoth(string firstValue, string secondValue) {
            this.first.Track(firstValue);
            this.second.Track(secondValue);
        }
    }
}

/*
 * Carries a file's hash bytes and whether hashing succeeded.
 */
using ZalriLio.Profiler.Engine.Memory;

namespace ZalriLio.Profiler.Engine {
    public struct FileHash {
        public byte[] Hash;
        public bool HasHash;
    }
}

/*
 * Event arguments carrying one ObjectInfoUI, set at construction, plus a public HasChanged flag
 * any holder may write.
 */
using System;

namespace ZalriLio.Profiler.UI
{
    internal sealed class ObjectInfoEventArgs : EventArgs
    {
        public bool HasChanged;
        private ObjectInfoUI objectInfo;

        public ObjectInfoEventArgs(ObjectInfoUI objectInfoUI)
        {
            objectInfo = objectInfoUI;
        }

        /// <summary>
        /// Returns the reference given to the constructor, which nothing here reassigns.
        /// </summary>
        public ObjectInfoUI ObjectInfo()
        {
            return objectInfo;
        }
    }
}

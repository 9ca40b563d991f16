using System.Threading;
using ZalriLio.SQLSourceControl.ProductInformation;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Locking
{
    /// <summary>
    /// Tells the first studio instance running the add-in from the others (written from the caller:
    /// the composition picks the run-time module for the first and the disabled one for the rest).
    /// </summary>
    public static class SingleInstanceCheck
    {
        // Held for the life of the process, so later instances find the name taken.
        static Mutex s_Mutex;

        public static bool AcquireMutex()
        {
            var mutex = new Mutex(true, SscApplication.ProductNameAndMajorVersion + " single instance", out var createdNew);
            if (createdNew)
                s_Mutex = mutex;
            else
                mutex.Dispose();
            return createdNew;
        }
    }
}

/*
 * Reports progress as text and/or percentage and carries a settable cancellation flag.
 */
namespace ZalriLio.BackupReader
{
    internal interface IProgressTracker
    {
        void SetStatus(string message);
        void SetStatus(int percentage);
        void SetStatus(string message, int percentage);
        
        bool Cancelled { get; set; }
    }
}

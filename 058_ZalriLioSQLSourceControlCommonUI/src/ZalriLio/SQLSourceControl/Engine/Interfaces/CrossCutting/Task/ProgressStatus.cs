namespace ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task
{
    /// <summary>
    /// One progress report of an operation: what it is doing and how far it has got, in percent.
    /// </summary>
    public class ProgressStatus
    {
        public ProgressStatus(string message, int percentage)
        {
            Message = message;
            Percentage = percentage;
        }

        public string Message { get; }

        public int Percentage { get; }
    }
}

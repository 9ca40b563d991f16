/*
 * Mutable progress record that starts at position 0, total 0 and not finished; nothing keeps the
 * position within the total.
 */
namespace ZalriLio.SqlPrompt.Metadata
{
    public class ProgressMeter
    {
        public ProgressMeter()
        {
            CurrentPosition = 0;
            Total = 0;
            Finished = false;
        }

        public int CurrentPosition { get; set; }

        public int Total { get; set; }

        public bool Finished { get; set; }
    }
}

/*
 * Short constants for offsets, secondary offsets, phases and slots, with each series starting at
 * 0.
 */
namespace GraphLayout
{
    internal static class OffsetConstants
    {
        public const short Offset0 = 0;
        public const short Offset1 = 1;
        public const short Offset2 = 2;
        public const short Offset3 = 3;
        public const short Offset4 = 4;
        public const short SecondOffset0 = 0;
        public const short SecondOffset1 = 1;
        public const short Phase0 = 0;
        public const short Phase1 = 1;
        public const short Phase2 = 2;
        public const short Slot0 = 0;
        public const short Slot1 = 1;
        /// <summary>
        /// Slot2 to Slot5 restart at 0, so Slot2 equals Slot0 and Slot3 equals Slot1 in value.
        /// </summary>
        public const short Slot2 = 0;
        public const short Slot3 = 1;
        public const short Slot4 = 2;
        public const short Slot5 = 3;
    }
}

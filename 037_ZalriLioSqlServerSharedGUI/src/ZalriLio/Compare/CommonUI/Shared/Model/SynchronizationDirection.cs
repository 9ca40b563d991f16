namespace ZalriLio.Compare.CommonUI.Shared.Model
{
    /// <summary>
    /// Which way a deployment goes. Forwards makes the right (target) side like the left (source)
    /// side; the other names are what the screens call the same two directions.
    /// </summary>
    public enum SynchronizationDirection
    {
        Forwards,
        Backwards,
        None,

        LeftToRight = Forwards,
        AtoB = Forwards,
        SourceToTarget = Forwards,
        FromLeftDbToRightDb = Forwards,
        ConformingToTarget = Forwards,
        Push = Forwards,

        RightToLeft = Backwards
    }

    public static class SynchronizationDirectionExtensions
    {
        /// <summary>The other direction. None stays None.</summary>
        public static SynchronizationDirection Swap(this SynchronizationDirection direction)
        {
            switch (direction)
            {
                case SynchronizationDirection.Forwards:
                    return SynchronizationDirection.Backwards;
                case SynchronizationDirection.Backwards:
                    return SynchronizationDirection.Forwards;
                default:
                    return direction;
            }
        }
    }
}

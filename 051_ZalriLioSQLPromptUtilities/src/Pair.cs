namespace ZalriLio.SQLPrompt.Utilities
{
    /// <summary>
    /// Two values carried together, such as the two halves of a split sequence or a pair of
    /// matching foreign-key columns.
    /// </summary>
    public class Pair<TLeft, TRight>
    {
        public Pair(TLeft left, TRight right)
        {
            Left = left;
            Right = right;
        }

        public TLeft Left { get; }

        public TRight Right { get; }
    }
}

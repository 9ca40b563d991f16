namespace ZalriLio.DalbeBex.Engine.Filter
{
    /// <summary>
    ///     A filter expression or filter file that cannot be understood.
    /// </summary>
    public class FilterException : DalbeBexException
    {
        public FilterException(string message)
            : base(message)
        { }
    }
}

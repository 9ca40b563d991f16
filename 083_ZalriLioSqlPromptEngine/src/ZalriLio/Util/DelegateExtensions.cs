namespace ZalriLio.Util
{
    /// <summary>
    /// Declares its own Action and Func delegates because the target framework, .NET 2.0, lacks
    /// most of them.
    /// </summary>
    public delegate void Action();
    public delegate void Action<TArg1, TArg2>(TArg1 arg1, TArg2 arg2);
    public delegate TResult Func<TResult>();
    public delegate TResult Func<TArg1, TResult>(TArg1 arg1);
    public delegate TResult Func<TArg1, TArg2, TResult>(TArg1 arg1, TArg2 arg2);


    /// <summary>
    /// Unlike the other delegates here, this one must return a value of the type it takes.
    /// This is so it can be used with the ?: operator to express conditional 
    /// transformations on objects as a single statement. Or other related uses.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public delegate T Map<T>(T value);
}

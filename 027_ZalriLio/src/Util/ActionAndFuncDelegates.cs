/*
 * Action and Func delegate types taking up to two arguments, distinct from System's same-named
 * delegates.
 */
namespace ZalriLio.Util
{
    public delegate void Action();
    public delegate void Action<TArg1, TArg2>(TArg1 arg1, TArg2 arg2);

    public delegate TResult Func<TResult>();
    public delegate TResult Func<TArg1, TResult>(TArg1 arg1);
    public delegate TResult Func<TArg1, TArg2, TResult>(TArg1 arg1, TArg2 arg2);
}

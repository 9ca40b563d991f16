/*
 * Lists the string operators for filter conditions, each positive test paired with its negation.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
    public enum ConditionOperator
    {
        BeginsWith,
        EndsWith,
        Contains,
        Equals,
        DoesNotBeginWith,
        DoesNotEndWith,
        DoesNotContain,
        DoesNotEqual,
        Like,
        NotLike
    }
}

/*
 * An MSI condition string with a description, tagged by a kind; None and LaunchCondition are the
 * only kinds.
 */
using System;

namespace ZalriLio.InstallerEngine.Interfaces
{
    [Serializable]
    public enum MsiExpressionType
    {
        None,
        LaunchCondition
    }

    public interface IMsiExpression
    {
        MsiExpressionType Type { get; }
        string Condition { get; }
        string Description { get; }
    }
}

/*
 * Names the comparison operators a condition can apply, with None as the zero default.
 */
using System;

namespace ZalriLio.InstallerEngine.InstallShield
{
    [Serializable]
    public enum ConditionComparison
    {
        None = 0,
        AND,
        NOT_AND,
        EQUAL,
        LESS_THAN,
        GREATER_THAN,
        LESS_THAN_OR_EQUAL,
        GREATER_THAN_OR_EQUAL
    }
}

/*
 * Shared string labels for known equality-difference details; being const fields, their values are
 * compiled into each caller, so changing one needs the callers recompiled.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Used to identify well known equality difference information.
    /// </summary>
    public static class EqualityDifferenceConstants
    {
        public const string DefaultValue = "Default value";
        public const string DefaultName = "Default name";
        public const string DefaultConstraintContext = "Default constraint";
        public const string DifferentColumnContext = "Column";
        public const string IndexIsDisabled = "Index is disabled";
        public const string DirectoryName = "Directory name";
    }
}

/*
 * Small scripting helpers: a nested-table datatype test and a guard that appends a line break only
 * when the text does not already end with Environment.NewLine.
 */
using System;
using System.ComponentModel;
using System.Text;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Utils
    {
        public static bool IsNestedTable(Datatype d)
        {
            return d is NestedTable;
        }

        public static void AddNewLineIfNotExists(IndentWriter sw)
        {
            if (sw.ToString().EndsWith(Environment.NewLine) == false)
            {
                sw.AppendLine();
            }
        }

        public static void AddNewLineIfNotExists(StringBuilder sw)
        {
            // ToString copies the whole builder, so each check costs time in proportion to its
            // length.
            if (sw.ToString().EndsWith(Environment.NewLine) == false)
            {
                sw.AppendLine();
            }
        }
    }
}

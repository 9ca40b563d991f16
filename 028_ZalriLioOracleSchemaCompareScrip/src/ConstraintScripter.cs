/*
 * Produces Oracle DROP CONSTRAINT statements for tables and views, and appends a constraint's
 * state keywords to a writer. The parent name is mapped through script information, while the
 * constraint name is used as stored.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
  public static class ConstraintScripter
  {
    public static string GetAlterTableDropConstraintSql(IConstraint constraint, ScriptInformation scriptInfo)
    {
      return string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", scriptInfo.GetMappedFQN(constraint.Parent), constraint.FullyQualifiedName);
    }

    public static string GetAlterViewDropConstraintSql(IConstraint constraint, ScriptInformation scriptInfo)
    {
      return String.Format("ALTER VIEW {0} DROP CONSTRAINT {1}", scriptInfo.GetMappedFQN(constraint.Parent), constraint.FullyQualifiedName);
    }

    /// <summary>
    /// If novalidateOnly is null, both groups are written. If false, only DEFERRABLE/RELY/DISABLE
    /// is written. If true, only the VALIDATE/NOVALIDATE part is written.
    /// </summary>
    public static void AppendConstraintOptions(IConstraint constraint, StringWriter sw, bool? novalidateOnly = null)
    {
      if (!novalidateOnly.HasValue | novalidateOnly == false)
      {
        if (constraint.Deferrable)
        {
          sw.Append(" DEFERRABLE");

          if (constraint.Deferred)
          {
            // INITIALLY DEFERRED is only possible after DEFERRABLE.
            sw.Append(" INITIALLY DEFERRED");
          }
        }

        if (constraint.Rely)
        {
          sw.Append(" RELY");
        }

        if (!constraint.Enabled)
        {
          sw.Append(" DISABLE");
        }
      }

      if (!novalidateOnly.HasValue | novalidateOnly == true)
      {
        // NOVALIDATE is redundant if constraint is disabled, so invert this logic
        if (!constraint.Validated && constraint.Enabled)
        {
          sw.Append(" NOVALIDATE");
        }
        else if (constraint.Validated && !constraint.Enabled)
        {
          sw.Append(" VALIDATE");
        }
      }
    }
  }
}

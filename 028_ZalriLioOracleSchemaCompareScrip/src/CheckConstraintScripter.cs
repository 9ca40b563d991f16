/*
 * Builds the text of an Oracle check or NOT NULL constraint. The result is either a full ALTER
 * TABLE ... ADD statement or a clause written into the caller's writer. All entry points go
 * through GetConstraintSql, which writes the optional name, then the predicate, then the state
 * options.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
  public static class CheckConstraintScripter
  {
    public static string GetAlterTableAddConstraintSql(ICheckConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
    {
      var writer = new StringWriter();
      GetConstraintSql(writer, scriptInfo.GetMappedSchema(constraint.Parent), constraint, false, constraintScriptOptions, scriptInfo);
      return string.Format("ALTER TABLE {0} ADD {1};", scriptInfo.GetMappedFQN(constraint.Parent), writer);
    }

    public static void GetOutOfLineConstraintSql(StringWriter sw, string parentSchema, ICheckConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
    {
      GetConstraintSql(sw, parentSchema, constraint, false, constraintScriptOptions, scriptInfo);
    }

    public static void GetInlineConstraintSql(StringWriter sw, string parentSchema, ICheckConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
    {
      // Only the inline form honours IsNotNull; the ALTER TABLE and out-of-line forms always write
      // CHECK (expression).
      GetConstraintSql(sw, parentSchema, constraint, constraint.IsNotNull, constraintScriptOptions, scriptInfo);
    }

    static void GetConstraintSql(StringWriter sw, string parentSchema, ICheckConstraint constraint, bool isNotNull, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
    {
      // A system-generated name is never scripted. A user name is also left out when scriptInfo
      // asks for a system name for the mapped schema-qualified name.
      if (!constraint.SystemName)
      {
        var name = constraintScriptOptions.GetName(constraint);
        if (!scriptInfo.UseSystemConstraintName(scriptInfo.GetMappedFQN(parentSchema, name)))
        {
          sw.AppendFormat("CONSTRAINT {0} ", name);
        }
      }

      if (isNotNull)
      {
        sw.Append("NOT NULL");
      }
      else
      {
        sw.AppendFormat("CHECK ({0})", constraint.Expression);
      }
      // With novalidateOnly omitted, both option groups are appended, e.g. "CHECK (x > 0) DISABLE
      // VALIDATE".
      ConstraintScripter.AppendConstraintOptions(constraint, sw);
    }
  }
}

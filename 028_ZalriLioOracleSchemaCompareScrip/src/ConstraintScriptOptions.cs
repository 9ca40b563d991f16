using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
  // Class to ensure consistent naming of constraints referencing other constraints or indeces
  // which might be a temp name if one object needs to defer to another one.
  public sealed class ConstraintScriptOptions
  {
    /// <summary>
    /// When true, each constraint or index gets one random temporary name on first request, and
    /// later requests return the same name so cross-references stay consistent.
    /// </summary>
    private readonly bool m_UseTemporaryNames;
    private readonly Dictionary<IConstraint, string> m_Constraints = new Dictionary<IConstraint, string>();
    private readonly Dictionary<IIndex, string> m_Indexes = new Dictionary<IIndex, string>();

    public ConstraintScriptOptions(bool useTemporaryNames)
    {
      m_UseTemporaryNames = useTemporaryNames;
    }

    /// <summary>
    /// Exposed so callers can read or pre-seed name assignments; a pre-seeded entry wins over both
    /// temporary and real names.
    /// </summary>
    public Dictionary<IConstraint, string> Constraints
    {
      get
      {
        return m_Constraints;
      }
    }

    public Dictionary<IIndex, string> Indexes
    {
      get
      {
        return m_Indexes;
      }
    }

    public string GetName(IConstraint constraint)
    {
      string name;
      if (!m_Constraints.TryGetValue(constraint, out name))
      {
        if (m_UseTemporaryNames)
        {
          // Constraint's value isn't in the table yet. Generate a new temp name and store it in the table.
          name = NameGenerator.GenerateRandomTempName();
          m_Constraints.Add(constraint, name);
        }
        else
        {
          // Without temporary names the real name is returned and not stored, so it is
          // recalculated on each call.
          name = constraint.FullyQualifiedName;
        }
      }

      return name;
    }
    public string GetName(IIndex index)
    {
      string name;
      if (!m_Indexes.TryGetValue(index, out name))
      {
        if (m_UseTemporaryNames)
        {
          // Index's value isn't in the table yet. Generate a new temp name and store it in the table.
          name = NameGenerator.GenerateRandomTempName();
          m_Indexes.Add(index, name);
        }
        else
        {
          // Indexes use their plain Name, whereas constraints use the fully qualified name.
          name = index.Name;
        }
      }

      return name;
    }
  }
}

/*
 * Renders an Oracle attribute-clustering clause and appends it to a writer.
 * AppendClusteringDefinition stores the script information in a field, then assembles the parts in
 * a fixed order: joins, the BY LINEAR/INTERLEAVED ORDER column list, the load and data-movement
 * flags, and an empty zone-map part. The column list is written flat or as parenthesised groups,
 * depending on the clustering type and on how GroupId values are spread. Names of joined tables
 * and qualified columns are mapped through the stored script information.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
  public sealed class ClusteringScripter
  {
    /// <summary>
    /// Overwritten on each AppendClusteringDefinition call. The join and column-name helpers read
    /// it, so they must only run after it is assigned.
    /// </summary>
    private IScriptInformation m_ScriptInformation;
    private class ColumnItem
    {
      public string SchemaName;
      public string TableName;
      public string ColumnName;
      public int Position;
      public int GroupId;
      public string GetFullName(IObjectMapper scriptInformation)
      {
        return scriptInformation.GetMappedFQN(SchemaName, TableName) + "." + StringUtils.QualifyName(ColumnName);
      }
    }

    public void AppendClusteringDefinition(StringWriter sw, IScriptInformation scriptInfo, IClustering clustering)
    {
      m_ScriptInformation = scriptInfo;
      var clauses = PrepareClusteringClause(clustering);
      sw.Append(clauses);
    }

    private string PrepareClusteringClause(IClustering clustering)
    {
      if (clustering == null)
      {
        return string.Empty;
      }
      
      var baseClause = GetClusteringBaseClause(clustering);
      var joinClause = GetClusteringJoinClause(clustering);
      var whenClause = GetClusteringWhenClause(clustering);
      var zoneClause = GetClusteringZoneMapClause();

      // The join clause is placed before the BY clause. A null clustering yields an empty string,
      // so nothing is appended.
      return string.Format(" CLUSTERING {0}{1}{2}{3}", joinClause, baseClause, whenClause, zoneClause);
    }

    private string GetClusteringBaseClause(IClustering clustering)
    {
      var sb = new StringBuilder();
      if (clustering == null)
      {
        return string.Empty;
      }

      Utils.AddNewLineIfNotExists(sb);
      sb.Append("BY ");
      // The enum name is uppercased, giving LINEAR or INTERLEAVED.
      sb.Append(clustering.ClusteringType.ToString().ToUpper());
      sb.Append(" ORDER (");

      var columns = GetBodyClause(clustering);
      sb.Append(columns);
      sb.Append(")");

      return sb.ToString();
    }

    private string GetBodyClause(IClustering clustering)
    {
      var sb = new StringBuilder();
      var groupedList = PrepareColumnList(clustering);
      var isGroupValid = false;
      // PrepareColumnList returns an array, so this cast succeeds and no second list is built.
      var columns = groupedList as IList<ColumnItem> ?? groupedList.ToList();
      if (clustering.ClusteringType == ClusteringType.Interleaved)
      {
        // Only interleaved clustering can produce grouped output; linear always falls to the flat
        // comma list below.
        isGroupValid = IsColumnsGrouped(columns);
      }
      //script simple ordered columns in all cases except when it have group flag and more than 1 group
      if (clustering.ClusteringType == ClusteringType.Linear ||
          (clustering.ClusteringType == ClusteringType.Interleaved && !isGroupValid)
        )
      {
        sb.Append(GetColumnCommaList(clustering, columns));
      }

      // now it group clause (because there are valid group clustering or ordering with incorrect flag) - so script with parenthesis
      else
      {
        // Trace with A(pos 1, group 1), B(pos 2, group 1), C(pos 3, group 2). A opens "(". B gets
        // a comma inside group 1. C closes group 1 and writes ",(" with no extra comma, since its
        // group changed. The final check closes the last group, giving "(A,B),(C)". Columns with
        // GroupId 0 get no parentheses.
        var lastGroup = 0;
        foreach (var column in columns)
        {
          //add group end paren
          if (column.GroupId > 0)
          {
            if (lastGroup < column.GroupId && lastGroup > 0)
            {
              sb.Append(")");
            }
            if (column.GroupId > lastGroup)
            {
              if (lastGroup > 0)
              {
                sb.Append(",");
              }
              sb.Append("(");
            }
          }

          //add comma
          if (column.Position > 1 && lastGroup == column.GroupId)
          {
            sb.Append(",");
          }
          sb.Append(GetColumnName(clustering, column));
          lastGroup = column.GroupId;
        }

        if (lastGroup > 0)
        {
          sb.Append(")");
        }
      }

      return sb.ToString();
    }

    private static IEnumerable<ColumnItem> PrepareColumnList(IClustering clustering)
    {
      // Sorted by Position, then GroupId, and materialised once as an array.
      var list = clustering.ClusteringColumns.OrderBy(x => x.Position).ThenBy(x => x.GroupId).Select(x => new ColumnItem()
      {
        SchemaName = x.SchemaName,
        TableName = x.TableName,
        ColumnName = x.ColumnName,
        Position = x.Position,
        GroupId = x.GroupId
      });

      return list.ToArray();
    }

    private static bool IsColumnsGrouped(IEnumerable<ColumnItem> list)
    {
      var items = list as IList<ColumnItem> ?? list.ToList();

      // Group hasn't any other column - it really has 1 position size.
      // It is wrong by design, but Oracle dictionary is adding this
      var isAllGroupsSizeIsZero =
        items.GroupBy(group => group.GroupId)
          .Select(
            group =>
              new
                {
                  key = group.Key,
                  count = group.Count()
                })
          .Any(group => group.count > 1);

      return isAllGroupsSizeIsZero && items.GroupBy(group => group.GroupId).Count() > 1;
    }
    
    /// <summary>
    /// Always empty, so the zone-map part adds nothing to the clause.
    /// </summary>
    private static object GetClusteringZoneMapClause()
    {
      return string.Empty;
    }

    private static string GetClusteringWhenClause(IClustering clustering)
    {
      if (clustering == null)
      {
        return string.Empty;
      }
      var sb = new StringBuilder();
      Utils.AddNewLineIfNotExists(sb);
      // Both flags are always written, each as YES or NO.
      sb.Append(clustering.OnLoad ? " YES ON LOAD" : " NO ON LOAD");
      sb.Append(clustering.OnDataMovement ? " YES ON DATA MOVEMENT" : " NO ON DATA MOVEMENT");
      return sb.ToString();
    }

    private string GetClusteringJoinClause(IClustering clustering)
    {
      if (clustering == null)
      {
        return string.Empty;
      }

      var sb = new StringBuilder();
      var i = 0;
      // The first join is preceded by the mapped name of its first table. Every join then adds a
      // "JOIN table2" line and an ON line equating the two qualified columns. The indent grows by
      // two spaces per join (0, 2, 4, ...), and each ON line sits four spaces further in.
      foreach (var join in clustering.ClusteringJoins)
      {
        if (i == 0)
        {
          sb.Append(m_ScriptInformation.GetMappedFQN(join.Owner1, join.TableName1));
        }
        Utils.AddNewLineIfNotExists(sb);
        var prefix = new string(' ', i);
        var mappedName1 = m_ScriptInformation.GetMappedFQN(join.Owner1, join.TableName1);
        var mappedName2 = m_ScriptInformation.GetMappedFQN(join.Owner2, join.TableName2);
        sb.AppendLine(prefix + "JOIN " + mappedName2);
        sb.Append(prefix + new string(' ', 4) + "ON (");
        sb.Append(mappedName1 + "." + StringUtils.QualifyName(join.ColumnName1) + " = " + mappedName2 + "." +
          StringUtils.QualifyName(join.ColumnName2));
        sb.Append(")");
        i += 2;
      }

      return sb.ToString();
    }

    private string GetColumnName(IClustering clustering, ColumnItem column)
    {
      // When any join exists, the column gets its mapped schema and table prefix; otherwise only
      // the qualified column name is written.
      if (clustering.ClusteringJoins.Count > 0)
      {
        return column.GetFullName(m_ScriptInformation);
      }

      return StringUtils.QualifyName(column.ColumnName);
    }

    private string GetColumnCommaList(IClustering clustering, IEnumerable<ColumnItem> columns)
    {
      // Same qualification rule as GetColumnName, joined with ", " for the flat list.
      if (clustering.ClusteringJoins.Count > 0)
      {
        return string.Join(", ", columns.Select(x => x.GetFullName(m_ScriptInformation)));
      }

      return string.Join(", ", columns.Select(x => StringUtils.QualifyName(x.ColumnName)));
    }

  }
}

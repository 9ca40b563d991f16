/*
 * Decides how well one generator fits a field. The constructor compiles optional case-insensitive
 * table and field patterns from a MatchesAttribute and keeps its score and foreign-key flag, along
 * with the accepted SQL types and type names. IsMatch returns that score only when both patterns
 * and the foreign-key flag agree, and returns -1 otherwise. SupportsType checks the declared type
 * name, ignoring case, before falling back to the base SQL type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Static
{
    public class GeneratorMatcher
    {
        readonly Regex m_FieldMatcher;
        readonly int m_Score;
        readonly List<SqlType> m_SupportedSqlTypes;
        readonly List<string> m_SupportedTypeNames;
        readonly Regex m_TableMatcher;

        public GeneratorMatcher(Manager.GeneratorDetails generatorDetails, List<SqlType> sqlTypes, List<string> typeNames, MatchesAttribute attrib)
        {
            GeneratorDetails = generatorDetails;
            m_SupportedSqlTypes = sqlTypes;
            m_SupportedTypeNames = typeNames;

            m_Score = attrib.Score;

            // A null pattern leaves its matcher null, which IsMatch treats as matching every name.
            if (attrib.Table != null)
                m_TableMatcher = new Regex(attrib.Table,
                                           RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

            if (attrib.Field != null)
                m_FieldMatcher = new Regex(attrib.Field,
                                           RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

            // MatchesAttribute constructors that take no foreign-key argument leave this false.
            IsForeignKeyMatch = attrib.IsForeignKey;
        }

        public Manager.GeneratorDetails GeneratorDetails { get; }

        protected bool IsForeignKeyMatch { get; set; }

        /// <summary>
        /// A 'score' for this generator to be used, higher is better. 
        /// -1 if the regex or fk doesn't match.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public int IsMatch(GeneratorParameters parameter)
        {
            // Regex.IsMatch searches anywhere in the name, so an unanchored pattern "Name" also
            // matches "FirstName".
            if (m_TableMatcher == null || m_TableMatcher.IsMatch(parameter.Table.Name))
            {
                if (m_FieldMatcher == null || m_FieldMatcher.IsMatch(parameter.Field.Name))
                {
                    // The flags must be equal, so a matcher with IsForeignKey false rejects a
                    // foreign-key field even when both patterns match.
                    if (parameter.ForeignKey == IsForeignKeyMatch)
                        return m_Score;
                }
            }

            return -1;
        }

        /// <summary>
        /// Whether this generator supports this type of field
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool SupportsType(GeneratorParameters parameter)
        {
            string typeName = parameter.GetTypeName();

            // A type-name hit returns true without consulting the SQL type list.
            if (m_SupportedTypeNames.Any(name => string.Compare(name, typeName, StringComparison.InvariantCultureIgnoreCase) == 0))
                return true;

            SqlType sqlType = parameter.GetSqlType();

            return m_SupportedSqlTypes.Any(st => st == sqlType);
        }
    }
}

/*
 * Pairs a saved generator's details with the SQL types it supports and the scorers that rate a
 * field for it. Score gives -1 unless the field's SQL type is supported. Otherwise it gives the
 * highest scorer result, never below -1.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Xml
{
    internal class SavedRegex
    {
        public SavedRegex(GeneratorDetails generatorDetails, List<SqlType> supportedTypes, List<SavedRegexScorer> fieldMatchers)
        {
            GeneratorDetails = generatorDetails;
            SupportedTypes = supportedTypes;
            FieldMatchers = fieldMatchers;
        }

        public GeneratorDetails GeneratorDetails { get; private set; }
        internal List<SqlType> SupportedTypes { get; private set; }
        internal List<SavedRegexScorer> FieldMatchers { get; private set; }

        public int Score(GeneratorParameters generatorParameters)
        {
            int score = -1;
            if (Match(generatorParameters.GetSqlType()))
            {
                // Concatenating -1 keeps Max from throwing on an empty scorer list. Scorer results
                // 3 and -1 give 3, and no scorers give -1.
                score = FieldMatchers.Select(fieldMatcher => fieldMatcher.Score(generatorParameters)).Concat(new[] { score }).Max();
            }
            return score;
        }

        /// <summary>
        /// Compares the field's BaseSqlType against the supported types.
        /// </summary>
        public bool Match(SDGField field)
        {
            return Match(field.BaseSqlType);
        }

        private bool Match(SqlType baseSqlType)
        {
            return SupportedTypes.Any(sqlType => sqlType == baseSqlType);
        }
    }
}

/*
 * Defines the base types that every report entry shares. GenerationResult turns a title and a list
 * of description lines into text. All results write through one static logger.
 * TableGenerationResult captures a reference to the table and a PopulationDetails built from the
 * table's settings when the result is created, and uses the table's fully qualified name as its
 * title.
 */
using System.Collections.Generic;
using System.Text;
using log4net;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    #region Base classes for hierarchies

    /// <summary>
    ///Derived classes should inherit from <see cref="TableGenerationResult"/> or directly form this;
    /// </summary>
    public abstract class GenerationResult
    {
        /// <summary>
        /// A single logger is shared by all result types, and derived classes write exceptions to
        /// it from their Descriptions getters.
        /// </summary>
        protected static ILog Log { get; } = LogManager.GetLogger(nameof(GenerationResult));

        /// <summary>
        /// The type of message used for color coding 
        /// </summary>
        public abstract GenerationResultType GenerationResultType { get; }
        public GenerationResultLevel GenerationResultLevel { get; protected set; }
        public abstract string TitleMessage { get; }

        public abstract IList<string> Descriptions { get; }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // The title comes first, then one line for each description. Any logging a derived
            // Descriptions getter does happens here too.
            sb.AppendLine(TitleMessage);
            foreach( string aDescription in Descriptions )
            {
                sb.AppendLine(aDescription);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Base class for results that report on the generation of a single table
    /// </summary>
    public abstract class TableGenerationResult : GenerationResult
    {
        protected readonly PopulationDetails m_PopulationDetails;
        protected readonly SDGTableReference m_SDGTableReference;

        protected TableGenerationResult(SDGTable sdgTable)
        {
            // Results keep a table reference and new PopulationDetails objects instead of the
            // SDGTable itself, so the report holds those objects rather than the table.
            m_SDGTableReference = new SDGTableReference(sdgTable);
            m_PopulationDetails = new PopulationDetails(sdgTable.PopulationDetails);
        }

        public SDGTableReference SDGTableReference
        {
            get { return m_SDGTableReference; }
        }

        public PopulationDetails PopulationDetails
        {
            get { return m_PopulationDetails; }
        }

        public override string TitleMessage
        {
            get { return m_SDGTableReference.FullyQualifiedName; }
        }
    }
    #endregion
}

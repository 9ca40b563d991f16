/*
 * Describes a plan step that fills one table, either from a mapped data source or with generated
 * data. Its title and message depend on which of the two is used. The step keeps the population
 * details and an optional linked CountAction.
 */
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
	public class GenerateAction : Action
	{
		private readonly PopulationDetails m_PopulationDetails;

		/// <summary>
		/// Chains to the four-argument constructor, so the text and properties are set first and
		/// the count action is attached afterwards. With the other constructor, CountAction stays
		/// null.
		/// </summary>
		internal GenerateAction(SDGTableReference tableToGenerate, bool mapped, ITableDataSource mappedDataSource, PopulationDetails populationDetails, CountAction countAction) : this(tableToGenerate, mapped, mappedDataSource, populationDetails)
		{
			CountAction = countAction;
		}

		internal GenerateAction(SDGTableReference tableToGenerate, bool mapped, ITableDataSource mappedDataSource, PopulationDetails populationDetails)
		{
			// The mapped wording reads mappedDataSource.Name, so a mapped action needs a non-null
			// data source. The generated branch never reads it.
			if (mapped)
			{
				m_Title = string.Format(ActionPlanMessages.MappedTitle, tableToGenerate.FullyQualifiedName, mappedDataSource.Name);
				m_Message = string.Format(ActionPlanMessages.MappedMessage, tableToGenerate.FullyQualifiedName, mappedDataSource.Name, populationDetails);
			}
			else
			{
				m_Title = string.Format(ActionPlanMessages.GeneratedTitle, tableToGenerate.FullyQualifiedName);
				m_Message = string.Format(ActionPlanMessages.GeneratedMessage, tableToGenerate.FullyQualifiedName, populationDetails);
			}

			TableToGenerate = tableToGenerate;
			Mapped = mapped;
			MappedDataSource = mappedDataSource;
			m_PopulationDetails = populationDetails;
		}

		public SDGTableReference TableToGenerate { get; }
		public bool Mapped { get; }

		public override string TableName => TableToGenerate.FullyQualifiedName;

		public override ActionType TypeOfAction => ActionType.Generation;

		public ITableDataSource MappedDataSource { get; }

		/// <summary>
		/// Each read returns a new PopulationDetails built from the stored instance, not the stored
		/// instance itself.
		/// </summary>
		public PopulationDetails PopulationDetails => new PopulationDetails(m_PopulationDetails);

		public CountAction CountAction { get; }
	}
}

/*
 * Drops a public synonym that exists only in the target. It emits a plain DROP statement, or, when
 * the IncludeIfExistsCheckingOnDrop option is on, a statement wrapped in an existence check built
 * by StringUtils. The action is identified by the synonym's bare name.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropPublicSynonymAction : DropObjectAction<IPublicSynonym>
	{
		private readonly IPublicSynonym m_Object;
		private readonly SyncScriptInformation m_ScriptInfo;

		internal DropPublicSynonymAction(PublicSynonymDifference diff, SyncScriptInformation scriptInfo) : base(diff, scriptInfo)
		{
			m_Object = diff.ObjectInTarget;
			m_ScriptInfo = scriptInfo;
		}

		public override ActionType ActionType => ActionType.DropPublicSynonym;

		internal override IList<string> GetSql()
		{
			var name = StringUtils.QualifyName(Difference.ObjectInTarget.Name);

			if (!m_ScriptInfo.Options[Option.IncludeIfExistsCheckingOnDrop])
			{
				return new List<string> { "DROP PUBLIC SYNONYM " + name };
			}

			return new List<string>
			{
				StringUtils.GetIfExistsCheckScriptOnDrop("PUBLIC SYNONYM", name, Difference.ObjectInTarget.Name, "PUBLIC")
			};
		}

		internal override string ActionIdentifier => m_Object.Name;
	}
}

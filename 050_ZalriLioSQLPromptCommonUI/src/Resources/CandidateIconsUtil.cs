/*
 * Picks the icon image shown for a completion candidate. The public overload first handles
 * candidates whose icon depends on their own state (join suggestions and snippets). It then
 * unwraps scripted-column and table-valued alias wrappers to the object they stand for. The
 * remaining runtime type goes to the internal overload, which chooses an image by the type's
 * simple name. A null candidate or an unlisted type yields null, so callers must cope with having
 * no image.
 */
using System;
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Engine.Parser.Parser_Candidates;
using ZalriLio.SqlPrompt.Engine.Snippets.Candidates;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Resources 
{
	public static class CandidateIconsUtil 
	{
		/// <summary>
		/// Resolves state-dependent icons first and unwraps wrappers before falling back to the
		/// type lookup; the candidate passed on to that lookup is never null, since only non-null
		/// inner objects replace it.
		/// </summary>
		public static Image GetImage(ICandidate candidate)
		{
			if (candidate == null) return null;
			var joinConditionCandidate = candidate as BinaryJoinSuggestion;
			// Only a foreign-key-based binary join gets the full foreign key icon; every other
			// binary join gets the generic join icon.
			if (joinConditionCandidate != null) return joinConditionCandidate.ObjectType == SqlPromptObjectType.ForeignKey ? CandidateIcons.JoinConditionForeignKeyFull : CandidateIcons.JoinConditionOther;
			var snippetCandidate = candidate as SnippetCandidate;
			// Only an IsShared value equal to false gives the personal snippet icon; any other
			// value gives the shared one.
			if (snippetCandidate != null) return snippetCandidate.IsShared == false ? CandidateIcons.Snippet : CandidateIcons.SnippetShared;

			var scriptedColumnCandidate = candidate as IScriptedColumnCandidate;
			// The wrapper has no type case of its own here, so the icon comes from the object it
			// scripts when there is one.
			if (scriptedColumnCandidate != null)
			{
				var innerCandidate = scriptedColumnCandidate.InnerObject;
				if (innerCandidate == null) return CandidateIcons.ScriptedColumn;
				// The inner object replaces the candidate, so it still goes through the alias
				// check below and then the type lookup, rather than returning at once.
				candidate = innerCandidate;
			}

			var tbvAliasCandidate = candidate as ITbvAliasCandidate;
			if(tbvAliasCandidate != null)
			{
				var tvp = tbvAliasCandidate.InnerTable;
				// The ordinary == on strings is ordinal and case-sensitive. For example, an alias
				// named "OrderList" over a table whose TypeName is "OrderList" may take the
				// table's own icon, while an alias "o" over the same table keeps the alias icon.
				if(tvp != null && tvp.TypeName == tbvAliasCandidate.Name)
				{
					var innerCandidate = tvp as ICandidate;
					if (innerCandidate != null)
					{
						candidate = innerCandidate;
					}
					else
					{
						// The names match, but the inner table is not itself a candidate, so it
						// has no icon of its own to use.
						return CandidateIcons.Alias;
					}
				}
				else
				{
					return CandidateIcons.Alias;
				}
			}

			// Dispatches on the exact runtime type, not on the interfaces tested above.
			return GetImage(candidate.GetType());
		}

		/// <summary>
		/// Matches on Type.Name, the simple name without namespace or generic arguments. Two
		/// classes with the same simple name in different namespaces therefore share an icon. A
		/// subclass that is not listed gets null, not its base class's icon.
		/// </summary>
		internal static Image GetImage(Type type)
		{
			// A null type throws here; the public overload never passes one.
			switch (type.Name)
			{
				// Cases named after base classes match only instances whose exact type has that
				// name, not instances of derived types.
				case nameof(BuiltInClrPropertyCandidate): return CandidateIcons.ClrProperty;
				case nameof(RouteCandidate): return CandidateIcons.Route;
				case nameof(ServiceCandidate): return CandidateIcons.Service;
				case nameof(ContractCandidate): return CandidateIcons.Contract;
				case nameof(MessageTypeCandidate): return CandidateIcons.MessageType;
				case nameof(QueueCandidate): return CandidateIcons.Queue;
				case nameof(BuiltInFunctionCandidateBase): return CandidateIcons.Function;
				case nameof(BuiltInAggregateFunctionCandidate): return CandidateIcons.AggregateFunction;
				case nameof(BuiltInTableValuedFunctionColumnCandidate): return CandidateIcons.Column;
				case nameof(DataTypeCandidateBase): return CandidateIcons.BuiltInDataType;

				case nameof(SchemaCandidate): return CandidateIcons.Schema;
				case nameof(ColumnCandidate): return CandidateIcons.Column;
				case nameof(ComputedColumnCandidate): return CandidateIcons.Column;
				case nameof(TableCandidate): return CandidateIcons.Table;
				case nameof(ScriptedTableCandidate): return CandidateIcons.Table;
				case nameof(DatabaseCandidate): return CandidateIcons.Database;
				case nameof(OfflineDatabaseCandidate): return CandidateIcons.DatabaseDisabled;
				case nameof(InsertedOrDeletedTableCandidate): return CandidateIcons.Table;
				case nameof(LinkedServerCandidate): return CandidateIcons.LinkedServer;
				case nameof(UnsupportedLinkedServerCandidate): return CandidateIcons.LinkedServer;
				case nameof(IndexCandidate): return CandidateIcons.Index;
				case nameof(ForeignKeyCandidate): return CandidateIcons.ForeignKey;
				case nameof(StatisticsCandidate): return CandidateIcons.Statistics;
				case nameof(StoredProcedureCandidate): return CandidateIcons.StoredProcedure;
				case nameof(ScalarFunctionCandidate): return CandidateIcons.Function;
				case nameof(TableValuedFunctionCandidate): return CandidateIcons.TableFunction;
				case nameof(ViewCandidate): return CandidateIcons.View;
				case nameof(SynonymCandidate): return CandidateIcons.Synonym;
				case nameof(RuleCandidate): return CandidateIcons.Rule;
				case nameof(DefaultCandidate): return CandidateIcons.Default;
				case nameof(TbvAliasCandidate): return CandidateIcons.Alias;
				case nameof(XmlSchemaCollectionCandidate): return CandidateIcons.XmlSchemaCollection;
				case nameof(SequenceCandidate): return CandidateIcons.Sequence;
				case nameof(PrimaryKeyCandidate): return CandidateIcons.PrimaryKey;
				case nameof(UniqueConstraintCandidate): return CandidateIcons.UniqueConstraint;
				case nameof(DefaultConstraintCandidate): return CandidateIcons.Default;
				case nameof(CheckConstraintCandidate): return CandidateIcons.CheckConstraint;
				case nameof(DatabaseUserCandidate): return CandidateIcons.User;
				case nameof(DatabaseRoleCandidate): return CandidateIcons.Role;
				case nameof(ServerRoleCandidate): return CandidateIcons.Role;
				case nameof(LoginCandidate): return CandidateIcons.Login;
				case nameof(FilegroupCandidate): return CandidateIcons.Filegroup;
				case nameof(ClrDataTypeCandidate): return CandidateIcons.UserDefinedType;
				case nameof(CursorCandidate): return CandidateIcons.Cursor;
				case nameof(CursorVariableCandidate): return CandidateIcons.Cursor;
				case nameof(TransactionCandidate): return CandidateIcons.Transaction;
				case nameof(ScalarVariableCandidate): return CandidateIcons.Variable;
				case nameof(TableValuedParameterCandidate): return CandidateIcons.Variable;
				case nameof(DdlTriggerCandidate): return CandidateIcons.Trigger;
				case nameof(DmlTriggerCandidate): return CandidateIcons.Trigger;
				// Multi-column join suggestions always get the full foreign key icon, unlike
				// binary ones, which are checked for their object type before reaching this
				// method.
				case nameof(MultiColumnJoinSuggestion): return CandidateIcons.JoinConditionForeignKeyFull;

				case nameof(ScalarParameterCandidate): return CandidateIcons.Variable;
				case nameof(AggregateFunctionCandidate): return CandidateIcons.AggregateFunction;
				case nameof(ScriptedColumnCandidate): return CandidateIcons.ScriptedColumn;
				case nameof(ScriptedTableValuedDataTypeCandidate): return CandidateIcons.BuiltInDataType;
				case nameof(VisualStudioSqlCmdVariable): return CandidateIcons.SqlCmdVariable;
				case nameof(SqlCmdVariableCandidate): return CandidateIcons.SqlCmdVariable;

				// Scripted Candidate Types
				case nameof(ScriptedSchemaCandidate): return CandidateIcons.Schema; 
				case nameof(ScriptedScalarFunctionCandidate): return CandidateIcons.Function;
				case nameof(ScriptedTableValuedFunctionCandidate): return CandidateIcons.TableFunction;
				case nameof(ScriptedViewCandidate): return CandidateIcons.View;
				case nameof(ScriptedIndexCandidate): return CandidateIcons.Index;
				case nameof(ScriptedForeignKeyCandidate): return CandidateIcons.ForeignKey;
				case nameof(ScriptedUserCandidate): return CandidateIcons.User;
				case nameof(ScriptedRoleCandidate): return CandidateIcons.Role;
				case nameof(ScriptedLoginCandidate): return CandidateIcons.Login;
				case nameof(ScriptedXmlSchemaCollectionCandidate): return CandidateIcons.XmlSchemaCollection;
				case nameof(ScriptedStoredProcedureCandidate): return CandidateIcons.StoredProcedure;
				case nameof(ScriptedDdlTriggerCandidate): return CandidateIcons.Trigger;
				case nameof(ScriptedCheckConstraintCandidate): return CandidateIcons.CheckConstraint;
				case nameof(ScriptedUniqueConstraintCandidate): return CandidateIcons.UniqueConstraint;
				case nameof(ScriptedPrimaryKeyCandidate): return CandidateIcons.PrimaryKey;
				case nameof(ScriptedDmlTriggerCandidate): return CandidateIcons.Trigger;
				case nameof(ScriptedScalarDataTypeCandidate): return CandidateIcons.BuiltInDataType;
				case nameof(ScriptedSequenceCandidate): return CandidateIcons.Sequence;
				case nameof(ScriptedAggregateFunctionCandidate): return CandidateIcons.AggregateFunction;
				// Any type not named above, including a new candidate class, gets no image until a
				// case is added for it.
				default:
					return null;
			}
		}
	}
}

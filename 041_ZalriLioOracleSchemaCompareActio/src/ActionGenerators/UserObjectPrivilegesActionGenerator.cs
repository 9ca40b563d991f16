/*
 * Turns differences in users' object grants into schema-compare actions. For each user difference,
 * AddModifyActions filters the My and Others privilege differences and groups the ones to sync
 * into one ModifyUserObjectPrivilegesAction; the create and drop paths reuse that code. Initialize
 * hooks the rebuild events of the table, sequence, type and materialized view generators. When one
 * of those objects is rebuilt, RebuildObject gathers the grants on it and appends a
 * RecreatePermissions action to the rebuild's group. Before scripting, FindSyncIssues records
 * redundant-grant, missing-target and grant-to-yourself issues, and CanSync later drops any
 * privilege whose issue is resolved as Skip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using static ZalriLio.Oracle.SchemaCompare.ObjectModel.PrivilegeBase;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ResolutionType = ZalriLio.Shared.Utils.ResolutionType;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(UserObjectPrivilegesDifference))]
	internal sealed class UserObjectPrivilegesActionGenerator : DatabaseObjectActionGenerator<IUserObjectPrivileges, UserObjectPrivilegesDifference>
	{
		public UserObjectPrivilegesActionGenerator() : base(UserObjectPrivilegesScripter.ScriptObject, false)
		{
		}

		/// <summary>
		/// Subscribes to rebuild events on four generators taken from the factory. Each cast
		/// assumes the factory returns that concrete generator for the difference type, and any
		/// other type throws InvalidCastException. Every handler passes the rebuilt object's
		/// difference, the shared action state and the rebuild's action group to RebuildObject.
		/// </summary>
		protected override void Initialize(ActionGeneratorFactory factory)
		{
			((TableActionGenerator)factory.GetGenerator<TableDifference>()).TableRebuild += delegate(object _, ObjectNotificationEventArgs<TableDifference> e)
			{
				RebuildObject(e.NotificationObject, e.ActionState, e.ActionGroup);
			};
			((SequenceActionGenerator)factory.GetGenerator<SequenceDifference>()).RebuildSequence += delegate(object _, ObjectNotificationEventArgs<SequenceDifference> e)
			{
				RebuildObject(e.NotificationObject, e.ActionState, e.ActionGroup);
			};
			((TypeActionGenerator)factory.GetGenerator<TypeDifference>()).TypeRebuild += delegate(object _, ObjectNotificationEventArgs<TypeDifference> e)
			{
				RebuildObject(e.NotificationObject, e.ActionState, e.ActionGroup);
			};
			((MaterializedViewActionGenerator)factory.GetGenerator<MaterializedViewDifference>()).MaterializedViewRebuild += delegate(object _, ObjectNotificationEventArgs<MaterializedViewDifference> e)
			{
				RebuildObject(e.NotificationObject, e.ActionState, e.ActionGroup);
			};
		}

		/// <summary>
		/// Scans every user's My, Others and Inner privilege differences for grants whose parent
		/// object resolves to the same target-side FQN as the rebuilt object. Grants for included
		/// user differences come from the source side and those for excluded users from the target
		/// side. Example: table HR.EMP is rebuilt, and a grant on it exists only in target under an
		/// included user; ObjectInSource is null, so the null check drops it.
		/// </summary>
		private static void RebuildObject(ISchemaObjectDifference schemaObjectDifference, ActionState actionState, ActionGroup actionGroup)
		{
			string differenceTargetFQN = GetDifferenceTargetFQN(schemaObjectDifference, actionState.ScriptInfo);
			List<IObjectPrivilege> objectPrivileges = new List<IObjectPrivilege>();
			foreach (UserObjectPrivilegesDifference userDifference in actionState.Comparison.UserObjectPrivileges)
			{
				foreach (PrivilegeDifference privilegeDifference in userDifference.MyPrivileges.Concat(userDifference.OthersPrivileges).Concat(userDifference.InnerPrivileges))
				{
					// The double negation is an equality test: a grant passes only if its parent
					// FQN matches the rebuilt object and no Skip-resolved issue blocks it.
					if (!(differenceTargetFQN != GetPrivilegeParentFQN(privilegeDifference, actionState.ScriptInfo)) && CanSync(privilegeDifference, actionState.ScriptInfo.Issues, actionState.ScriptInfo))
					{
						IObjectPrivilege objectPrivilege = (userDifference.Include ? privilegeDifference.ObjectInSource : privilegeDifference.ObjectInTarget);
						if (objectPrivilege != null)
						{
							objectPrivileges.Add(objectPrivilege);
						}
					}
				}
			}
			// No action is added when nothing matched, so a rebuilt object without grants gets no
			// empty recreate step.
			if (objectPrivileges.Count > 0)
			{
				// AddLast puts the recreate after any actions already in the group when the event
				// fires.
				actionGroup.ActionsList.AddLast(new RecreatePermissions(schemaObjectDifference, objectPrivileges, actionState.ScriptInfo));
			}
		}

		/// <summary>
		/// Adds at most one action per user difference, built from the My and Others privilege
		/// differences that survive the filters; Inner privileges are left to the rebuild path.
		/// ObjectProcessed runs for every user difference that is not skipped, even when no action
		/// is added.
		/// </summary>
		protected override void AddModifyActions(IEnumerable<UserObjectPrivilegesDifference> differences, ActionState state)
		{
			if (!differences.Any())
			{
				return;
			}
			DatabaseVersion sourceVersion = state.Comparison.Source.DatabaseVersion;
			DatabaseVersion targetVersion = state.Comparison.Target.DatabaseVersion;
			foreach (UserObjectPrivilegesDifference userDifference in differences)
			{
				// A user is skipped entirely when a TargetUserDoesNotExist issue is resolved as
				// Skip. The entry is checked for null because the user may have other issues but
				// not this one.
				if (state.ScriptInfo.Issues.TryGetValue(userDifference, out var userIssues))
				{
					Issue issue = userIssues[IssueType.TargetUserDoesNotExist];
					if (issue != null && issue.ResolutionType == ResolutionType.Skip)
					{
						continue;
					}
				}
				List<PrivilegeDifference> privilegeDifferences = new List<PrivilegeDifference>();
				foreach (PrivilegeDifference privilegeDifference in userDifference.MyPrivileges.Concat(userDifference.OthersPrivileges))
				{
					// Prefers the target form of a grant present on both sides; a source-only
					// grant is judged by its source form.
					IObjectPrivilege objectPrivilege = privilegeDifference.ObjectInTarget ?? privilegeDifference.ObjectInSource;
					// INHERIT PRIVILEGES grants (12c and later) are skipped only when the two databases sit on opposite
					// sides of Oracle12 (the XOR); if both are at or above it, or both below, the
					// grant is compared as usual.
					if (sourceVersion != targetVersion && objectPrivilege.PrivilegeType == ObjectPrivilegeType.InheritPrivileges && (sourceVersion >= DatabaseVersion.TwelveC ^ targetVersion >= DatabaseVersion.TwelveC))
					{
						continue;
					}
					// Privileges on the schema's own objects (Others) that are not external are skipped: the
					// grantee's My privileges hold the same grant.
					if (objectPrivilege.PrivilegeTargetType == EOPrType.Others && !objectPrivilege.IsExternal)
					{
						continue;
					}
					// For a source-only grant the owner is mapped to its target schema, so the
					// rebuild lookups below use target names. Example: a grant on DEV.EMP with DEV
					// mapped to PROD checks PROD.EMP.
					string schemaName = objectPrivilege.Schema;
					string objectName = objectPrivilege.ObjectName;
					if (privilegeDifference.ObjectInTarget == null)
					{
						schemaName = state.ScriptInfo.GetMappedSchema(schemaName);
					}
					// Grants on tables or sequences queued for rebuild are skipped here because
					// RebuildObject re-creates them after the rebuild. Grants whose target object
					// is about to be dropped are skipped as well.
					if (state.TablesToRebuild.ContainsKey(new ObjectReference(ObjectType.Table, schemaName, objectName)) || state.SequencesToRebuild.ContainsKey(new ObjectReference(ObjectType.Sequence, schemaName, objectName)) || TargetObjectWillBeDropped(privilegeDifference, state.Comparison) || !CanSync(privilegeDifference, state.ScriptInfo.Issues, state.ScriptInfo))
					{
						continue;
					}
					privilegeDifferences.Add(privilegeDifference);
				}
				if (privilegeDifferences.Count > 0)
				{
					state.AddAction(userDifference, new ModifyUserObjectPrivilegesAction(userDifference, privilegeDifferences, state.ScriptInfo));
				}
				state.ObjectProcessed();
			}
		}

		/// <summary>
		/// Returns true only for a grant that exists in target whose object has an included
		/// OnlyInTarget difference, meaning the object itself is being dropped. Source-only grants
		/// always give false.
		/// </summary>
		private static bool TargetObjectWillBeDropped(PrivilegeDifference privilegeDifference, DatabaseComparison comparison)
		{
			if (privilegeDifference.ObjectInTarget != null)
			{
				ISchemaObjectDifference schemaObjectDifference = comparison.FindDifferenceByTargetName(privilegeDifference.ObjectInTarget.Owner, privilegeDifference.ObjectInTarget.ObjectName);
				if (schemaObjectDifference == null)
				{
					return false;
				}
				if (schemaObjectDifference.ComparisonStatus == ComparisonStatus.OnlyInTarget && schemaObjectDifference.Include)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false when any of the four grant issues recorded for this privilege difference
		/// is resolved as Skip. Issues with any other resolution do not block the grant.
		/// </summary>
		private static bool CanSync(PrivilegeDifference privilegeDifference, IssueCollection issues, IObjectMapper objectMapper)
		{
			if (issues.TryGetValue(privilegeDifference, IssueType.GrantorIsNotObjectOwner, out var notOwnerIssue) && notOwnerIssue.ResolutionType == ResolutionType.Skip)
			{
				return false;
			}
			if (issues.TryGetValue(privilegeDifference, IssueType.GrantRedundant, out var redundantIssue) && redundantIssue.ResolutionType == ResolutionType.Skip)
			{
				return false;
			}
			if (issues.TryGetValue(privilegeDifference, IssueType.GrantTargetMissing, out var targetMissingIssue) && targetMissingIssue.ResolutionType == ResolutionType.Skip)
			{
				return false;
			}
			if (issues.TryGetValue(privilegeDifference, IssueType.GrantRevokePrivilegesToFromYourself, out var selfGrantIssue) && selfGrantIssue.ResolutionType == ResolutionType.Skip)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Create and drop user differences go through the same per-privilege filtering as modify.
		/// </summary>
		protected override void AddCreateActions(IEnumerable<UserObjectPrivilegesDifference> differences, ActionState state)
		{
			AddModifyActions(differences, state);
		}

		protected override void AddDropActions(IEnumerable<UserObjectPrivilegesDifference> differences, ActionState state)
		{
			AddModifyActions(differences, state);
		}

		/// <summary>
		/// Adds only the issues from FindSyncIssues2 that are not already in state.Issues. Distinct
		/// and Except depend on the Issue types' equality to keep out duplicates. Difference issues
		/// go through AddDifferenceIssue, the per-difference kind that CanSync looks up.
		/// </summary>
		protected override void FindSyncIssues(IEnumerable<UserObjectPrivilegesDifference> differences, FindSyncIssuesState state)
		{
			_ = state.Comparison.Target.DatabaseVersion;
			IEnumerable<Issue> enumerable = FindSyncIssues2(differences, state).Distinct();
			foreach (Issue item in enumerable.Except(state.Issues))
			{
				DifferenceIssue differenceIssue = item as DifferenceIssue;
				if (differenceIssue != null)
				{
					state.Issues.AddDifferenceIssue(differenceIssue);
				}
				else
				{
					state.Issues.AddIssue(item);
				}
			}
		}

		/// <summary>
		/// Lazy iterator over included, non-equal user differences, looking at their My and Others
		/// privileges only.
		/// </summary>
		private IEnumerable<Issue> FindSyncIssues2(IEnumerable<UserObjectPrivilegesDifference> differences, FindSyncIssuesState state)
		{
			_ = state.Comparison.Target.DatabaseVersion;
			IEnumerable<UserObjectPrivilegesDifference> enumerable = differences.Where((UserObjectPrivilegesDifference a) => a.Include && a.ComparisonStatus != ComparisonStatus.Equal);
			foreach (UserObjectPrivilegesDifference difference in enumerable)
			{
				foreach (PrivilegeDifference privilege in difference.MyPrivileges.Concat(difference.OthersPrivileges))
				{
					IObjectPrivilege item = privilege.ObjectInSource ?? privilege.ObjectInTarget;
					// A circular grant yields only a redundant-grant issue; continue skips the
					// missing-target and self-grant checks for it.
					if (item.IsCircular == true)
					{
						yield return new GrantRedundantIssue(privilege);
						continue;
					}
					foreach (Issue missingObjectsFromTarget in GetMissingObjectsFromTarget(privilege, difference.Comparison, state.ObjectMapper))
					{
						yield return missingObjectsFromTarget;
					}
					// Flags a grant whose schema is not the connecting target user (or whose other
					// schema is) but whose schema maps to that user. On target it would then
					// become a grant by that user to or from itself. Example: the connecting user
					// is PROD, the grant is on DEV.EMP, and DEV maps to PROD, so the issue is
					// raised.
					if (!string.Equals(item.Schema, ((DifferenceBase<IObjectPrivilege>)privilege).Comparison.ConnectingTargetUserName, StringComparison.CurrentCultureIgnoreCase) || string.Equals(item.OtherSchema, ((DifferenceBase<IObjectPrivilege>)privilege).Comparison.ConnectingTargetUserName, StringComparison.CurrentCultureIgnoreCase))
					{
						if (!((DifferenceBase<IObjectPrivilege>)privilege).Comparison.ConnectingTargetUserName.Equals("") && ((DifferenceBase<IObjectPrivilege>)privilege).Comparison.OwnerMapping.TryGetValue(item.Schema, out var value) && string.Equals(value, ((DifferenceBase<IObjectPrivilege>)privilege).Comparison.ConnectingTargetUserName, StringComparison.CurrentCultureIgnoreCase))
						{
							yield return new GrantToFromYourselfIssue(privilege);
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the target object's name when it exists, otherwise the source object's name mapped
		/// to target schemas, so RebuildObject compares names on the target side.
		/// </summary>
		private static string GetDifferenceTargetFQN(ISchemaObjectDifference schemaObjectDifference, IObjectMapper objectMapper)
		{
			if (schemaObjectDifference.ObjectInTarget != null)
			{
				return schemaObjectDifference.ObjectInTarget.FullyQualifiedName;
			}
			return objectMapper.GetMappedFQN(schemaObjectDifference.ObjectInSource);
		}

		/// <summary>
		/// Same rule for a grant's parent object. A null source owner passes a null schema to
		/// BuildFullyQualifiedName instead of being mapped.
		/// </summary>
		private static string GetPrivilegeParentFQN(PrivilegeDifference privilegeDifference, IObjectMapper objectMapper)
		{
			if (privilegeDifference.ObjectInTarget != null)
			{
				return StringUtils.BuildFullyQualifiedName(privilegeDifference.ObjectInTarget.Owner, privilegeDifference.ObjectInTarget.ObjectName);
			}
			return StringUtils.BuildFullyQualifiedName((privilegeDifference.ObjectInSource.Owner != null) ? objectMapper.GetMappedSchema(privilegeDifference.ObjectInSource.Owner) : null, privilegeDifference.ObjectInSource.ObjectName);
		}

		private static string GetPrivilegeTargetFQN(PrivilegeDifference privilegeDifference, IObjectMapper objectMapper)
		{
			string privilegeParentFQN = GetPrivilegeParentFQN(privilegeDifference, objectMapper);
			string subObjectName = (privilegeDifference.ObjectInSource ?? privilegeDifference.ObjectInTarget).SubObjectName;
			if (subObjectName == null)
			{
				return privilegeParentFQN;
			}
			return privilegeParentFQN + "." + StringUtils.QualifyName(subObjectName);
		}

		/// <summary>
		/// Yields at most one GrantTargetMissingIssue, naming the object from the source grant when
		/// there is one.
		/// </summary>
		private static IEnumerable<Issue> GetMissingObjectsFromTarget(PrivilegeDifference difference, DatabaseComparison comparison, IObjectMapper objectMapper)
		{
			IObjectPrivilege sourcePrivilege = difference.ObjectInSource;
			IObjectPrivilege targetPrivilege = difference.ObjectInTarget;
			if (TargetObjectIsMissing(difference, comparison, objectMapper))
			{
				yield return new GrantTargetMissingIssue(difference, (sourcePrivilege ?? targetPrivilege).ObjectName);
			}
		}

		private static string GetUserToCheck(IObjectPrivilege source, IObjectPrivilege target)
		{
			if ((source ?? target) == null)
			{
				throw new InvalidOperationException();
			}
			return target.OtherSchema;
		}

		/// <summary>
		/// Decides whether the granted object will be absent from target. It reads the target grant
		/// when present and the source grant otherwise. For a target grant only Others-type grants
		/// are looked up and My ones return false; for a source grant the two roles swap.
		/// </summary>
		private static bool TargetObjectIsMissing(PrivilegeDifference difference, DatabaseComparison comparison, IObjectMapper objectMapper)
		{
			IObjectPrivilege sourcePrivilege = difference.ObjectInSource;
			IObjectPrivilege targetPrivilege = difference.ObjectInTarget;
			IObjectPrivilege objectPrivilege;
			EOPrType otherSideType;
			EOPrType readSideType;
			bool granteeSchemaMapped;
			if (targetPrivilege != null)
			{
				objectPrivilege = targetPrivilege;
				otherSideType = EOPrType.Others;
				readSideType = EOPrType.My;
				granteeSchemaMapped = objectPrivilege.OtherSchema != null && objectMapper.IsMappedSchema(objectPrivilege.OtherSchema);
			}
			else
			{
				if (sourcePrivilege == null)
				{
					throw new InvalidOperationException();
				}
				objectPrivilege = sourcePrivilege;
				otherSideType = EOPrType.My;
				readSideType = EOPrType.Others;
				granteeSchemaMapped = objectPrivilege.OtherSchema != null && objectMapper.IsMappedSchema(objectPrivilege.OtherSchema);
			}
			// Not missing when the owner is null, when the owner is SYS and SYS is unmapped, or
			// when either the grantee's schema or the owner's schema is unmapped. SYS is compared
			// case-insensitively.
			if (objectPrivilege.Owner == null || (!objectMapper.IsMappedSchema("SYS") && string.Compare(objectPrivilege.Owner, "SYS", true) == 0 || (!granteeSchemaMapped || !objectMapper.IsMappedSchema(objectPrivilege.Owner))))
			{
				return false;
			}
			if (objectPrivilege.PrivilegeTargetType == readSideType)
			{
				return false;
			}
			ISchemaObjectDifference sourceDifference;
			ISchemaObjectDifference targetDifference;
			// Looks the object up by its source name and by its owner mapped to the target schema.
			if (objectPrivilege.PrivilegeTargetType == otherSideType)
			{
				sourceDifference = comparison.FindDifferenceBySourceName(objectPrivilege.Owner, objectPrivilege.ObjectName);
				targetDifference = comparison.FindDifferenceByTargetName(objectMapper.GetMappedSchema(objectPrivilege.Owner), objectPrivilege.ObjectName);
			}
			else
			{
				// Inner grants are never reported missing; any other target type throws.
				if (objectPrivilege.PrivilegeTargetType == EOPrType.Inner)
				{
					return false;
				}
				throw new InvalidOperationException();
			}
			if (CheckIfGrantsToMviewLogTable(sourceDifference, objectPrivilege))
			{
				return true;
			}
			// Missing when no difference exists under the target name but a source difference
			// exists and is excluded from the sync, so the object will not be created.
			if (targetDifference == null && sourceDifference != null && !sourceDifference.Include)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Names starting with MLOG$ always count as materialized-view log tables, and names
		/// starting with RUPD$ count only when there is no source difference. StartsWith(string)
		/// here compares by the current culture.
		/// </summary>
		private static bool CheckIfGrantsToMviewLogTable(ISchemaObjectDifference childDiffSource, IObjectPrivilege priv)
		{
			if (childDiffSource == null && priv.ObjectName.StartsWith("RUPD$"))
			{
				return true;
			}
			if (priv.ObjectName.StartsWith("MLOG$"))
			{
				return true;
			}
			return false;
		}
	}
}

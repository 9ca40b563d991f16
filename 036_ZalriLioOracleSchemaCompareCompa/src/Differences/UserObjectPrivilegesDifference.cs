/*
 * Compares the privilege sets of one user object between a source and a target database and
 * records one PrivilegeDifference per privilege in three lists: inner privileges, own privileges
 * and others' privileges. When the object exists on both sides, CompareProperties clears the lists
 * and first marks cross-schema privileges as circular where both databases share an identifier. It
 * then pairs privileges using a comparer that takes the owner mapping into account, and folds each
 * list's result into the overall status. When the object exists on one side only, every privilege
 * becomes a one-sided difference. A Rebuild flag set at construction forces any non-empty pair of
 * collections to count as different.
 */
namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	using System.Collections.Generic;
	using System.Linq;

	using ZalriLio.Oracle.Common;
	using ZalriLio.Oracle.Common.ObjectModel;
	using ZalriLio.Oracle.SchemaCompare.ObjectModel;


	/// <summary>
	/// The ComparisonMethod attributes tie each list property by name to the private method below
	/// that compares its source and target collections.
	/// </summary>
	[Difference(typeof(IUserObjectPrivileges))]
	[ComparisonMethod("InnerPrivileges", PropertyComparator.Custom, "IsI_PrivilegesDifferent")]
	[ComparisonMethod("MyPrivileges", PropertyComparator.Custom, "IsM_PrivilegesDifferent")]
	[ComparisonMethod("OthersPrivileges", PropertyComparator.Custom, "IsO_PrivilegesDifferent")]
	public sealed class UserObjectPrivilegesDifference : SchemaObjectDifference<IUserObjectPrivileges>, IRebuildable
	{
		/// <summary>
		/// These three lists are replaced with fresh instances at the start of each comparison pass
		/// and filled only by the comparison methods in this class.
		/// </summary>
		public List<PrivilegeDifference> InnerPrivileges { get; private set; }

		public List<PrivilegeDifference> MyPrivileges { get; private set; }

		public List<PrivilegeDifference> OthersPrivileges { get; private set; }

		/// <summary>
		/// Set once by the constructor; when true, IsPrivilegesDifferent reports a difference even
		/// if every privilege pair compares equal.
		/// </summary>
		public bool Rebuild { get; }


		internal UserObjectPrivilegesDifference(DatabaseComparison comparison, IUserObjectPrivileges source, IUserObjectPrivileges target, bool rebuild = false)
			: base(comparison, source, target)
		{
			Rebuild = rebuild;
		}

		/// <summary>
		/// Flags privileges in MyPrivileges and OthersPrivileges whose OtherSchema is one of the
		/// given schema names; InnerPrivileges is not scanned, and privileges with a null
		/// OtherSchema are left untouched.
		/// </summary>
		private static void SetCircular(IUserObjectPrivileges userObjectPrivileges, ICollection<string> schemas)
		{
			foreach (IObjectPrivilege objectPrivilege in userObjectPrivileges.MyPrivileges.Concat(userObjectPrivileges.OthersPrivileges)
				.Where(a => a.OtherSchema != null && schemas.Contains(a.OtherSchema)))
			{
				objectPrivilege.IsCircular = true;
			}
		}

		private bool IsM_PrivilegesDifferent(IEnumerable<IObjectPrivilege> sourcePrivileges, IEnumerable<IObjectPrivilege> targetPrivileges, ComparisonState state)
		{
			return IsPrivilegesDifferent(sourcePrivileges, targetPrivileges, MyPrivileges, state);
		}

		private bool IsO_PrivilegesDifferent(IEnumerable<IObjectPrivilege> sourcePrivileges, IEnumerable<IObjectPrivilege> targetPrivileges, ComparisonState state)
		{
			return IsPrivilegesDifferent(sourcePrivileges, targetPrivileges, OthersPrivileges, state);
		}

		private bool IsI_PrivilegesDifferent(IEnumerable<IObjectPrivilege> sourcePrivileges, IEnumerable<IObjectPrivilege> targetPrivileges, ComparisonState state)
		{
			return IsPrivilegesDifferent(sourcePrivileges, targetPrivileges, InnerPrivileges, state);
		}

		/// <summary>
		/// Full-outer-joins the two collections, then builds and compares a PrivilegeDifference for
		/// each row and appends it to diffs; both collections are enumerated several times along
		/// the way.
		/// </summary>
		private bool IsPrivilegesDifferent(IEnumerable<IObjectPrivilege> sourcePrivileges, IEnumerable<IObjectPrivilege> targetPrivileges, ICollection<PrivilegeDifference> diffs, ComparisonState state)
		{
			// With nothing on either side there is no element to create a comparer from, so this
			// returns false even when Rebuild is set.
			if (!sourcePrivileges.Any()
				&& !targetPrivileges.Any())
			{
				return false;
			}

			// The comparer comes from the first source privilege, or from the first target
			// privilege if the source is empty, and is given the owner mapping so privileges whose
			// owners differ only by that mapping can still pair up.
			var comparer = sourcePrivileges.Concat(targetPrivileges).First().CreateComparator(Comparison.OwnerMapping);
			// Example: source {A, B} and target {B, C} give (A, null) and (B, B) here; the
			// filtered right join adds (null, C), for three differences in total.
			var join = sourcePrivileges.GroupJoin(targetPrivileges, a => a, a => a, (a, b) => new { source = a, target = b }, comparer)
				.SelectMany(a => a.target.DefaultIfEmpty(), (a, b) => new { source = a.source, target = b });
			// The right join re-pairs targetPrivileges against sourcePrivileges; only its unmatched rows (source null)
			// are kept below, because matched pairs already came from the left join.
			var rightJoin = targetPrivileges.GroupJoin(sourcePrivileges, a => a, a => a, (a, b) => new { source = b, target = a }, comparer)
				.SelectMany(a => a.source.DefaultIfEmpty(), (a, b) => new { source = b, target = a.target });
			var others = join.Concat(rightJoin.Where(a => a.source == null));
			var sourceCompatibility = Comparison.Source.DatabaseVersion;
			var targetCompatibility = Comparison.Target.DatabaseVersion;
			bool areDifferent = false;
			foreach (var other in others)
			{
				var source = other.source;
				var target = other.target;
				var diff = new PrivilegeDifference(Comparison, source, target);
				diff.Compare(state);
				// Example: a source below TwelveC and a target at TwelveC or above make the XOR
				// true, so an InheritPrivileges row is dropped, neither added to diffs nor counted
				// as a difference; if both versions fall on the same side of TwelveC, nothing is
				// skipped.
				if (sourceCompatibility != targetCompatibility)
				{
					if ((source ?? target).PrivilegeType == ObjectPrivilegeType.InheritPrivileges
						&& (sourceCompatibility >= DatabaseVersion.TwelveC ^ targetCompatibility >= DatabaseVersion.TwelveC))
					{
						// this one is not compatible, skip
						continue;
					}
				}
				if (diff.ComparisonStatus != ComparisonStatus.Equal)
					areDifferent = true;
				diffs.Add(diff);
			}

			return areDifferent || Rebuild;
		}

		/// <summary>
		/// Runs before any pair is compared, so IsCircular flags are already set when the
		/// PrivilegeDifference objects are built; the source object is checked against the
		/// mapping's values and the target against its keys, and neither state nor s is used.
		/// </summary>
		private void PreBothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			// If these databases are on the same server, we need to compare each other's privileges
			if (Comparison.Source.Identifier.Equals(Comparison.Target.Identifier))
			{
				SetCircular(ObjectInSource, Comparison.OwnerMapping.Values);
				SetCircular(ObjectInTarget, Comparison.OwnerMapping.Keys);
			}
		}

		/// <summary>
		/// Marks circular privileges only when both identifiers are DatabaseIdentifierTNS and
		/// equal, checking the source object against the owner mapping's values.
		/// </summary>
		private void SourceComparison(ComparisonState state)
		{
			var sourceId = Comparison.Source.Identifier;
			var targetId = Comparison.Target.Identifier;
			if (sourceId is DatabaseIdentifierTNS
				&& targetId is DatabaseIdentifierTNS
				&& sourceId.Equals(targetId))
			{
				// If these databases are on the same server, we need to compare each other's privileges
				SetCircular(ObjectInSource, Comparison.OwnerMapping.Values);
			}
		}

		/// <summary>
		/// Target-side counterpart, checking the target object against the owner mapping's keys
		/// under the same TNS condition.
		/// </summary>
		private void TargetComparison(ComparisonState state)
		{
			var sourceId = Comparison.Source.Identifier;
			var targetId = Comparison.Target.Identifier;
			if (sourceId is DatabaseIdentifierTNS
				&& targetId is DatabaseIdentifierTNS
				&& sourceId.Equals(targetId))
			{
				// If these databases are on the same server, we need to compare each other's privileges
				SetCircular(ObjectInTarget, Comparison.OwnerMapping.Keys);
			}
		}

		/// <summary>
		/// Recreating the lists keeps a repeated comparison from accumulating rows; starting from
		/// Equal, each of the three boolean results is passed to Utils.SetParentComparisonStatus to
		/// update s.
		/// </summary>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var s = ComparisonStatus.Equal;
			InnerPrivileges = new List<PrivilegeDifference>();
			MyPrivileges = new List<PrivilegeDifference>();
			OthersPrivileges = new List<PrivilegeDifference>();
			PreBothComparison(state, ref s);

			Utils.SetParentComparisonStatus(IsI_PrivilegesDifferent(ObjectInSource.InnerPrivileges, ObjectInTarget.InnerPrivileges, state), ref s);
			Utils.SetParentComparisonStatus(IsM_PrivilegesDifferent(ObjectInSource.MyPrivileges, ObjectInTarget.MyPrivileges, state), ref s);
			Utils.SetParentComparisonStatus(IsO_PrivilegesDifferent(ObjectInSource.OthersPrivileges, ObjectInTarget.OthersPrivileges, state), ref s);
			return s;
		}

		/// <summary>
		/// The object exists only in the source: each privilege is wrapped with a null target, and
		/// the circular flags are set only after all three lists are filled.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			InnerPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.InnerPrivileges, InnerPrivileges, obj => new PrivilegeDifference(Comparison, obj, null), state);
			MyPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.MyPrivileges, MyPrivileges, obj => new PrivilegeDifference(Comparison, obj, null), state);
			OthersPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.OthersPrivileges, OthersPrivileges, obj => new PrivilegeDifference(Comparison, obj, null), state);
			SourceComparison(state);
		}

		/// <summary>
		/// Mirror of the source-only case, with a null source in each PrivilegeDifference and the
		/// target's privileges marked afterwards.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			InnerPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.InnerPrivileges, InnerPrivileges, obj => new PrivilegeDifference(Comparison, null, obj), state);
			MyPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.MyPrivileges, MyPrivileges, obj => new PrivilegeDifference(Comparison, null, obj), state);
			OthersPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.OthersPrivileges, OthersPrivileges, obj => new PrivilegeDifference(Comparison, null, obj), state);
			TargetComparison(state);
		}
	}
}

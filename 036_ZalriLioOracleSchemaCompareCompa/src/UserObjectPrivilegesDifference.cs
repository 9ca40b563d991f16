using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	/// Each named property is compared by the private method given here, which is found by its
	/// name. Renaming one of these methods requires updating the matching attribute.
	/// </summary>
	[ComparisonMethod("InnerPrivileges", PropertyComparator.Custom, "IsI_PrivilegesDifferent")]
	[ComparisonMethod("MyPrivileges", PropertyComparator.Custom, "IsM_PrivilegesDifferent")]
	[ComparisonMethod("OthersPrivileges", PropertyComparator.Custom, "IsO_PrivilegesDifferent")]
	[Difference( typeof( IUserObjectPrivileges ) )]
	public sealed class UserObjectPrivilegesDifference : SchemaObjectDifference<IUserObjectPrivileges>, IRebuildable
	{
		private readonly bool m_Rebuild;

		public bool Rebuild
		{
			get { return m_Rebuild; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserObjectPrivilegesDifference"/> class.
		/// </summary>
		/// <param name="comparison">The comparison.</param>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
		internal UserObjectPrivilegesDifference(DatabaseComparison comparison, IUserObjectPrivileges source, IUserObjectPrivileges target, bool Rebuild = false )
			: base( comparison, source, target )
		{
			m_Rebuild = Rebuild;
		}

		/// <summary>
		/// Marks grants whose other schema is in Schemas. Because it mutates the privilege objects,
		/// it affects every comparison that later reads IsCircular.
		/// </summary>
		private void SetCircular( IUserObjectPrivileges UObj, ICollection<string> Schemas )
		{
			// Source objects are checked against the mapping values and target objects against the
			// keys. A grant is circular only if its other schema is one of the mapped schemas on
			// that side. A null OtherSchema is never marked.
			foreach( IObjectPrivilege item in UObj.MyPrivileges.Concat( UObj.OthersPrivileges ).Where( a => a.OtherSchema != null && Schemas.Contains( a.OtherSchema ) ) )
			{
				item.IsCircular = true;
			}
		}

		private bool IsM_PrivilegesDifferent( IEnumerable<IObjectPrivilege> Item1, IEnumerable<IObjectPrivilege> Item2, ComparisonState state ) { return IsPrivilegesDifferent( Item1, Item2, MyPrivileges, state ); }
		private bool IsO_PrivilegesDifferent( IEnumerable<IObjectPrivilege> Item1, IEnumerable<IObjectPrivilege> Item2, ComparisonState state ) { return IsPrivilegesDifferent( Item1, Item2, OthersPrivileges, state ); }
		private bool IsI_PrivilegesDifferent( IEnumerable<IObjectPrivilege> Item1, IEnumerable<IObjectPrivilege> Item2, ComparisonState state ) { return IsPrivilegesDifferent( Item1, Item2, InnerPrivileges, state ); }

		/// <summary>
		/// Pairs the source list (Item1) with the target list (Item2), using the owner mapping to
		/// match them. Every pair is appended to diffs and the method returns true if any pair
		/// differs.
		/// </summary>
		private bool IsPrivilegesDifferent( IEnumerable<IObjectPrivilege> Item1, IEnumerable<IObjectPrivilege> Item2, ICollection<PrivilegeDifference> diffs, ComparisonState state )
		{
			// Two empty lists give no diffs and return false, even when Rebuild is set.
			if( !Item1.Any() && !Item2.Any() )
				return false;

			// One comparator, built from the first item of either list, is used for both joins.
			// Every item in the two lists is assumed to accept a comparator of that item's kind.
			var comparator = ( Item1.Concat( Item2 ).First() ).CreateComparator( Comparison.OwnerMapping );

			//CREATE THE FOLLOWING COMPARISON PAIRS:
			//Pairs for every source item, with its matching target if there is one
			var pairBoth = Item1.GroupJoin( Item2, a => a, a => a, ( source, temp ) => new { source, temp }, comparator )
				.SelectMany( a => a.temp.DefaultIfEmpty(), ( a, target ) => new { a.source, target } );

			//Pairs for every target item, with its matching source if there is one
			var pairSource = Item2.GroupJoin( Item1, a => a, a => a, ( target, temp ) => new { target, temp }, comparator )
				.SelectMany( a => a.temp.DefaultIfEmpty(), ( a, source ) => new { source, a.target } );

			// A source item with several matching targets yields one pair per target. The
			// unmatched target pairs are appended after every source pair.
			var all = pairBoth.Concat( pairSource.Where( a => a.source == null ) ); //keeps only target-only pairs, the others are already in pairBoth

			var dbVersion = Comparison.Source.DatabaseVersion;
			var otherversion = Comparison.Target.DatabaseVersion;
			bool ret = false;
			foreach( var pair in all )
			{
				IObjectPrivilege source = pair.source;
				IObjectPrivilege target = pair.target;

				var diff = new PrivilegeDifference( Comparison, source, target );
				diff.Compare( state );

				//Filter out REFERENCES privileges below 12.0, so they don't show up in comparison
				if( dbVersion != otherversion && ( source ?? target ).PrivilegeType == ObjectPrivilegeType.References )
				{
					// Skipped only when exactly one side is 12.0 or later. If both sides are below
					// 12.0, or both are 12.0 or later, the pair is still recorded even though the
					// versions differ.
					if( ( dbVersion >= DatabaseVersion.TwelveC ) ^ ( otherversion >= DatabaseVersion.TwelveC ) ) //XOR will cause loss of references, as one side is less than 12.0 and the other greater than or equal to 12.0
					{
						// The PrivilegeDifference was already compared, but it is dropped here. It
						// neither reaches diffs nor affects the result.
						continue;
					}
				}

				if( diff.ComparisonStatus != ComparisonStatus.Equal )
				{
					ret = true;
				}
				diffs.Add( diff );
			}

			// A rebuildable difference reports the list as different even when every pair compared
			// Equal.
			return ret || Rebuild;
		}

		private void PreBothComparison( ComparisonState state, ref ComparisonStatus s )
		{
			// Unlike SourceComparison and TargetComparison, this applies to any identifier type
			// that compares equal, not only TNS identifiers.
			if( Comparison.Source.Identifier.Equals( Comparison.Target.Identifier ) )
			{
				SetCircular( ObjectInSource, Comparison.OwnerMapping.Values );
				SetCircular( ObjectInTarget, Comparison.OwnerMapping.Keys );
			}
		}

		private void SourceComparison( ComparisonState state )
		{
			IDatabaseIdentifier sourceId = Comparison.Source.Identifier;
			IDatabaseIdentifier targetId = Comparison.Target.Identifier;
			// Only same-server TNS connections mark circular grants on a source-only object. Other
			// identifier types are left unmarked.
			if ( sourceId is DatabaseIdentifierTNS && targetId is DatabaseIdentifierTNS && sourceId.Equals( targetId ) )
			{
				SetCircular( ObjectInSource, Comparison.OwnerMapping.Values );
			}
		}

		private void TargetComparison( ComparisonState state )
		{
			IDatabaseIdentifier sourceId = Comparison.Source.Identifier;
			IDatabaseIdentifier targetId = Comparison.Target.Identifier;
			if ( sourceId is DatabaseIdentifierTNS && targetId is DatabaseIdentifierTNS && sourceId.Equals( targetId ) )
			{
				SetCircular( ObjectInTarget, Comparison.OwnerMapping.Keys );
			}
		}

		/// <summary>
		/// Gets the inner privileges difference.
		/// </summary>
		/// <value>The inner privileges difference.</value>
		public List<PrivilegeDifference> InnerPrivileges
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the my privileges difference.
		/// </summary>
		/// <value>The my privileges difference.</value>
		public List<PrivilegeDifference> MyPrivileges
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the others privileges difference.
		/// </summary>
		/// <value>The others privileges difference.</value>
		public List<PrivilegeDifference> OthersPrivileges
		{
			get;
			private set;
		}

		/// <summary>
		/// Compares the properties.
		/// </summary>
		/// <returns></returns>
		protected override ComparisonStatus CompareProperties( ComparisonState state )
		{
			ComparisonStatus comparisonStatus = ComparisonStatus.Equal;

			// The lists are recreated on each comparison, so diffs from an earlier run never
			// accumulate.
			InnerPrivileges = new List<PrivilegeDifference>();
			MyPrivileges = new List<PrivilegeDifference>();
			OthersPrivileges = new List<PrivilegeDifference>();

			// Circular flags must be set on the privilege objects before the three lists are
			// paired and compared below.
			PreBothComparison( state, ref comparisonStatus );

			// All three lists are always compared; a difference in one does not stop the others
			// from being filled.
			Utils.SetParentComparisonStatus( IsI_PrivilegesDifferent( ObjectInSource.InnerPrivileges, ObjectInTarget.InnerPrivileges, state ), ref comparisonStatus );
			Utils.SetParentComparisonStatus( IsM_PrivilegesDifferent( ObjectInSource.MyPrivileges, ObjectInTarget.MyPrivileges, state ), ref comparisonStatus );
			Utils.SetParentComparisonStatus( IsO_PrivilegesDifferent( ObjectInSource.OthersPrivileges, ObjectInTarget.OthersPrivileges, state ), ref comparisonStatus );

			return comparisonStatus;
		}

		/// <summary>
		/// Compares the source properties.
		/// </summary>
		protected override void CompareSourceProperties( ComparisonState state )
		{
			// The object exists only in the source, so each privilege becomes a one-sided
			// difference with a null target.
			InnerPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection<IObjectPrivilege, PrivilegeDifference>( ObjectInSource.InnerPrivileges, //source list
				InnerPrivileges, //output diffs list
				obj => new PrivilegeDifference( Comparison, obj, null ), //building needed diffs
				state //comparison state
				);

			MyPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection<IObjectPrivilege, PrivilegeDifference>( ObjectInSource.MyPrivileges, //source list
				MyPrivileges, //output diffs list
				obj => new PrivilegeDifference( Comparison, obj, null ), //building needed diffs
				state //comparison state
				);

			OthersPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection<IObjectPrivilege, PrivilegeDifference>( ObjectInSource.OthersPrivileges, //source list
				OthersPrivileges, //output diffs list
				obj => new PrivilegeDifference( Comparison, obj, null ), //building needed diffs
				state //comparison state
				);

			SourceComparison( state );
		}

		/// <summary>
		/// Compares the target properties.
		/// </summary>
		protected override void CompareTargetProperties( ComparisonState state )
		{
			// The object exists only in the target, so each privilege becomes a one-sided
			// difference with a null source.
			InnerPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection<IObjectPrivilege, PrivilegeDifference>( ObjectInTarget.InnerPrivileges, //target list
				InnerPrivileges, //output diffs list
				obj => new PrivilegeDifference( Comparison, null, obj ), //building needed diffs
				state //comparison state
				);

			MyPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection<IObjectPrivilege, PrivilegeDifference>( ObjectInTarget.MyPrivileges, //target list
				MyPrivileges, //output diffs list
				obj => new PrivilegeDifference( Comparison, null, obj ), //building needed diffs
				state //comparison state
				);

			OthersPrivileges = new List<PrivilegeDifference>();
			Utils.CompareOnlyInOneCollection<IObjectPrivilege, PrivilegeDifference>( ObjectInTarget.OthersPrivileges, //target list
				OthersPrivileges, //output diffs list
				obj => new PrivilegeDifference( Comparison, null, obj ), //building needed diffs
				state //comparison state
				);

			TargetComparison( state );
		}
	}
}

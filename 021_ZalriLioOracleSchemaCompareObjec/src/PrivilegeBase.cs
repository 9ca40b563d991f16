using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	public abstract class PrivilegeBase
	{
		public interface ITargetObject
		{
			[Comparison(ComparisonType.Parent)] string Owner { get; }

			[Comparison(ComparisonType.Parent)] string ObjectName { get; }
		}

		public interface IPrivType<T>
		{
			[Comparison(ComparisonType.Parent)] T PrivilegeType { get; }

			[Comparison(ComparisonType.None)] string UnknownPrivilegeType { get; }
		}

		public interface IScriptAs
		{
			[Comparison(ComparisonType.None)] PrivScriptAs ScriptAs { get; }
		}

		public interface IBothOptions
		{
			[Comparison(ComparisonType.Parent)] bool AdminOption { get; }

			[Comparison(ComparisonType.Parent)] bool Common { get; }
		}

		/// <summary>
		/// For some privilege types (for example, object privileges which apply to a column of a table or to a whole table)
		/// the list of granted object privileges isn't enough to provide binding keys - two grants for the same object
		/// can have different columns and yet the same binding key. For this, we need a custom equality comparator, which
		/// compares bindingkeys first, and only checks the rest of the elements if binding keys are null (null keys means
		/// multiple keys , which in turn means that bindings keys aren't enough for comparing).
		/// </summary>
		private class BindingKeyComparator : IEqualityComparer<IObjectPrivilege>
		{
			public bool Equals(IObjectPrivilege x, IObjectPrivilege y)
			{
				// Equals function won't be evaluated in case of multiple keys as the Except function applied
				// to these items first filters items based on hash equality, which supports conversion between 0 and null

				if (x.BindingKey == null || y.BindingKey == null)
					// There will be more than one privilege in these cases, and if at least one fails the compare, we
					// don't need to check the rest
					return false;
				return (x.BindingKey == y.BindingKey);
			}

			public int GetHashCode(IObjectPrivilege obj)
			{
				// Comparer requires that any two objects with the same binding key must produce the same hashcode, but
				// objects with different keys can have the same hashcode, so all we lose is comparison performance

				return obj.BindingKey?.GetHashCode() ?? 0;
			}
		}

		/// <summary>
		/// Any two privileges in these privilege collections must have the same binding key.
		/// </summary>
		private class UserPrivileges<T>
			: DatabaseObject, IPrivCollection<T>
		{
			private readonly HashSet<T> m_Privileges = new HashSet<T>();


			public UserPrivileges(string name, ILiveDatabase database)
				: base(name, database)
			{
				// The collection's schema is always its own name.
				Schema = name;
			}

			public void Add(T privilege)
			{
				m_Privileges.Add(privilege);
			}

			#region Implementation of IDatabaseObject

			public sealed override string FullyQualifiedName => StringUtils.QualifyName(Name);

			#endregion

			#region Implementation of IPrivCollection<T>

			public ICollection<T> Privileges => m_Privileges;

			#endregion

			#region Implementation of ISchemaObject

			public string Schema { get; }

			#endregion
		}


		internal static void AddProgUnitGrantDeps(Dependencies deps, IUserPrivileges allPrivileges)
		{
			// Each program-unit privilege gives the collection two dependencies. One is on the
			// granted unit, with its type mapped through ProgUnitHelper. The other is on the role
			// privileges of the unit's owner.
			foreach (var item in allPrivileges.ProgUnitPrivileges.SelectMany(
				privileges => privileges.Privileges,
				(privileges, privilege) => new
				{
					objRef = new ObjectReference(privileges),
					roleRef = new ObjectReference(ObjectType.UserRolePrivileges, privilege.Owner, privilege.Owner),
					pType = ProgUnitHelper.GetEquivalent(privilege.PrivilegeType),
					owner = privilege.Owner,
					objName = privilege.ObjectName
				}))
			{
				deps.Add(item.objRef, new ObjectReference(item.pType, item.owner, item.objName));
				deps.Add(item.objRef, item.roleRef);
			}
		}

		internal static void AddFuncIndexesGrantDeps(Dependencies deps, IUserPrivileges allPrivileges, IEnumerable<IIndex> allIndexes, 
			IEnumerable<IFunction> allFunctions)
		{
			var functionIndices = allIndexes.Where(i => i.Columns != null && i.Columns.Count > 0 && i.IndexType == RelationalIndexType.Function).ToList();
			var funcIndexesDeps = new Dependencies();
			// With no function-based indexes there are no index edges to attach, so no grant edges
			// are added at all.
			if (!functionIndices.Any())
				return;
			foreach (var index in functionIndices)
			{
				foreach (var column in index.Columns)
				{
					// A null or empty column expression is lexed as an empty string rather than
					// passed on as null.
					var lexer = new SimpleSqlLexer(string.IsNullOrEmpty(column.Item1.Column) ? string.Empty : column.Item1.Column, SqlLexerOptions.RemoveTrailingSemiColons);
					lexer.MoveNext();
					// Only a schema-qualified call such as "S.F(...)" matches: a symbol, a period,
					// then a symbol. An unqualified function name adds no edge.
					if (lexer.Current.Type == SqlTokenType.Symbol) // Function (schema.functionName) index must be at least 3 tokens: schema . functionname
					{
						if (lexer.Peek(0).Type == SqlTokenType.Period) // 2nd symbol is a period
						{
							if (lexer.Peek(1).Type == SqlTokenType.Symbol)
							{
								var functionSchema = lexer.Current.Text;
								var functionName = lexer.Peek(1).Text;
								// Schema and name are compared case-insensitively under the
								// current culture, so "s.f" matches a function stored as "S.F".
								if (allFunctions.Where(f => f.Schema.Equals(functionSchema, System.StringComparison.CurrentCultureIgnoreCase) && f.Name.Equals(functionName, System.StringComparison.CurrentCultureIgnoreCase)).Any())
								{									
									ObjectReference functionRef = new ObjectReference(ObjectType.Function, functionSchema, functionName);
									ObjectReference currentIndexRef = new ObjectReference(index);
									funcIndexesDeps.Add(functionRef, currentIndexRef);
								}
							}
						}
					}
				}
			}

			// EXECUTE grants are grouped by BindingKey and only the first grant of each group is
			// used, so grants sharing a key produce a single set of edges. Grants with a null
			// Owner are skipped.
			var grantDeps = from privileges in allPrivileges.ObjectPrivileges
							from privilege in privileges.MyPrivileges.Concat(privileges.OthersPrivileges)
							where privilege.PrivilegeType == ObjectPrivilegeType.Execute
							where privilege.Owner != null
							group new
							{
								privilege,
								objRef = new ObjectReference(ObjectType.UserObjectPrivileges, privilege.Grantee, privilege.ObjectName)
							} by privilege.BindingKey into g
							let first = g.First()
							let referencedObject = new ObjectReference(ObjectType.Function, first.privilege.Owner, first.privilege.ObjectName)
							let allDeps = from indexDep in funcIndexesDeps
										  where indexDep.Referenced.Schema == first.privilege.Grantee
										  where indexDep.Referencing.Name == first.privilege.ObjectName
										  let referencingObject = indexDep.Referenced
										  select new { left = referencingObject, right = first.objRef }
							from dep in allDeps.ConcatItemBefore(new { left = first.objRef, right = referencedObject }, false)
							select dep;

			foreach (var dep in grantDeps)
			{
				deps.Add(dep.left, dep.right);
			}
		}

		internal static void AddObjExecuteGrantDeps(Dependencies deps, IUserPrivileges allPrivileges, IEnumerable<IFunction> allFunctions)
		{
			// With no functions, no grant edges are added, not even the grant-to-function edge.
			if (!allFunctions.Any())
				return;

			var grantDeps = from privileges in allPrivileges.ObjectPrivileges
							from privilege in privileges.MyPrivileges.Concat(privileges.OthersPrivileges)
							where privilege.PrivilegeType == ObjectPrivilegeType.Execute
							where privilege.Owner != null
							group new
							{
								privilege,
								objRef = new ObjectReference(ObjectType.UserObjectPrivileges, privilege.Grantee, privilege.ObjectName)
							} by privilege.BindingKey into g
							let first = g.First()
							let referencedObject = new ObjectReference(ObjectType.Function, first.privilege.Owner, first.privilege.ObjectName)
							let allDeps = from function in allFunctions
										  where function.Schema == first.privilege.Grantee
										  where function.Name == first.privilege.ObjectName
										  let referencingObject = new ObjectReference(function)
										  select new { left = referencingObject, right = first.objRef }
							from dep in allDeps.ConcatItemBefore(new { left = first.objRef, right = referencedObject }, false)
							select dep;

			foreach (var x in grantDeps)
			{
				deps.Add(x.left, x.right);
			}
		}

		/// <summary>
		/// Unlike the EXECUTE variants, this method has no Owner null filter and no early return.
		/// </summary>
		internal static void AddObjGrantDeps(Dependencies deps, IUserPrivileges allPrivileges, IEnumerable<ITable> allTables)
		{
			var grantDeps = from privileges in allPrivileges.ObjectPrivileges
							from privilege in privileges.MyPrivileges.Concat(privileges.OthersPrivileges)
							where privilege.PrivilegeType == ObjectPrivilegeType.References
							group new
							{
								privilege,
								objRef = new ObjectReference(privileges)
							} by privilege.BindingKey into g
							let first = g.First()
							let referencedTable = new ObjectReference(ObjectType.Table, first.privilege.Owner, first.privilege.ObjectName)
							let allDeps = from table in allTables
										  where table.Schema == first.privilege.Grantee
										  where table.ForeignKeyConstraints != null
										  where (from fk in table.ForeignKeyConstraints
												 select fk.ReferencedIndex?.Parent into parent
												 where parent != null
												 where parent.Schema == first.privilege.Owner
												 where parent.Name == first.privilege.ObjectName
												 select 0).Any()
										  let referencingTable = new ObjectReference(table)
										  select new { left = referencingTable, right = first.objRef }
							from dep in allDeps.ConcatItemBefore(new { left = first.objRef, right = referencedTable }, false)
							select dep;

			foreach (var x in grantDeps)
			{
				deps.Add(x.left, x.right);
			}

			// Compares every granter against every grantee, which is quadratic in the number of
			// object privilege collections.
			foreach (var granter in allPrivileges.ObjectPrivileges.Where(x => x.MyPrivileges.Any()))
			{
				foreach (var grantee in allPrivileges.ObjectPrivileges.Where(y => y.OthersPrivileges.Any()))
				{
					// Adds an edge only when every privilege the granter holds also appears among
					// the grantee's privileges granted by others, using the element type's default
					// equality. The filters above skip collections with no own or no others'
					// privileges, so an empty set never matches everything.
					if (!granter.MyPrivileges.Except(grantee.OthersPrivileges).Any())
					{
						deps.Add(new ObjectReference(granter), new ObjectReference(grantee));
					}
				}
			}
		}

		internal static IPrivCollection<T> Create<T>(string name, ILiveDatabase database)
		{
			return new UserPrivileges<T>(name, database);
		}

		public static IEqualityComparer<IObjectPrivilege> CreateBKeyComparator()
		{
			return new BindingKeyComparator();
		}
	}
}

/*
 * Represents a column known only from the script, such as a column of a derived table, as a
 * completion candidate. One constructor builds it from a name, data type and length. The other two
 * wrap an existing column, optionally under a different display name. Data type, length, image,
 * key flags and foreign key relations come from the wrapped column when there is one, and
 * otherwise from the constructor values or fixed defaults. The owning table source is kept
 * separately and drives OwnerCandidateName and equality.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Properties;

namespace ZalriLio.SqlPrompt.Parser.Parser_Candidates
{
	/// <summary>
	/// Not a real column just a column that is in the scripting that doesn't exist in the db at the time
	/// </summary>
	public class ScriptedColumnCandidate : CandidateBase, IColumnCandidate, INameOverrideContainer
	{
		/// <summary>
		/// Null only when the first constructor is used. Most members branch on this.
		/// </summary>
		readonly IColumnCandidate column;
		short _columnIndex;
		private readonly int length;
		readonly ITableDataType owner;
		private readonly IScalarDataType scalarDataType;
		private string description;
		/// <summary>
		/// Filled by AddNameOverride.
		/// </summary>
		private List<string> nameOverrides = new List<string>();

		public ScriptedColumnCandidate(string name, short columnIndex, ITableDataType owner, IScalarDataType datatype, int length)
			: base(name)
		{
			_columnIndex = columnIndex;
			scalarDataType = datatype;
			this.owner = owner;
			this.length = length;
		}

		/// <summary>
		/// Takes the wrapped column's name and description. The length field stays 0 because Length
		/// reads the wrapped column instead.
		/// </summary>
		public ScriptedColumnCandidate(IColumnCandidate column, ITableDataType owner, short columnIndex)
			: base(column.Name)
		{
			_columnIndex = columnIndex;
			scalarDataType = column.DataType;
			this.owner = owner;
			this.column = column;
			Description = this.column.Description;
		}

		/// <summary>
		/// The display name comes from nameOverride, while the data type, description and keys
		/// still come from the wrapped column.
		/// </summary>
		public ScriptedColumnCandidate(IColumnCandidate column, string nameOverride, ITableDataType owner, short columnIndex)
			: base(nameOverride)
		{
			_columnIndex = columnIndex;
			scalarDataType = column.DataType;
			this.owner = owner;
			this.column = column;
			Description = this.column.Description;
		}

		public override SqlPromptObjectType ObjectType
		{
			get
			{
				return SqlPromptObjectType.ScriptedColumn;
			}
		}

		public override Image GetImage()
		{
			if (column != null)
            {
                return column.GetImage();
            }
			return Icons.ScriptedColumn;
		}

		/// <summary>
		/// The grammar for the node supplies the completer, which formats this column as a
		/// qualified column reference.
		/// </summary>
		public override string GetCompletionText(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node, IDatabaseCandidate defaultDatabase, string filter)
		{
			var grammar = GetGrammar(node);
			return grammar.Completer.CompleteQualifiedColumn(engineOptions, node, this, false, false, defaultDatabase);
		}

		/// <summary>
		/// Never null. It is the wrapped column, or this object when nothing is wrapped.
		/// </summary>
		public IColumnCandidate DbColumn
		{
			get { return column ?? this; }
		}

		#region Implementation of IDbObject

		/// <summary>
		/// Always null here; the owning source is exposed through TableOwner.
		/// </summary>
		public IDbObject Owner
		{
			get { return null; }
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		#endregion

		#region Implementation of IScalar

		public string ScalarName
		{
			get { return Name; }
		}


		/// <summary>
		/// Prefers the wrapped column's current type. scalarDataType is only the fallback for
		/// unwrapped columns.
		/// </summary>
		public IScalarDataType DataType
		{
			get
            {
                if (column != null)
                {
                    return column.DataType;
                }
                return scalarDataType;
            }
		}

		public bool HasLength
		{
			get { return true; }
		}


		/// <summary>
		/// Return the owner of the IScalar for the purpose of covariant call returns
		/// </summary>
		public ITableDataType TableOwner
		{
			get { return owner; }
		}

		/// <summary>
		/// An unwrapped column has no foreign key relations and returns an empty array.
		/// </summary>
		public IEnumerable<IColumnCandidate> FkRelatedColumns(bool listMultiColFKindividualPairs)
		{
            if (column != null)
            {
                return column.FkRelatedColumns(listMultiColFKindividualPairs);
            }
			return new IColumnCandidate[0];
		}

		public bool IsPrimaryKeyColumn
		{
			get
			{
				// False without a wrapped column, otherwise the wrapped column's flag.
				return column != null && column.IsPrimaryKeyColumn;
			}
			set { throw new NotImplementedException(); }
		}

		public bool IsForeignKeyColumn
		{
			get
			{
				return column != null && column.IsForeignKeyColumn;
			}
			set { throw new NotImplementedException(); }
		}

		public bool IsIdentityColumn
		{
			get
			{
			    return false;
			}
		}

		/// <summary>
		/// The constructor length is used only when nothing is wrapped.
		/// </summary>
		public int Length
		{
			get 
			{ 
				if(column!= null)
					return column.Length;

				return length;
			}
		}

		#endregion

		/// <summary>
		/// The owning source's TypeName, or null with no owner.
		/// </summary>
		public override string OwnerCandidateName
		{
			get
			{
				if (owner != null)
					return owner.TypeName;
				return null;
			}
		}

		public short ColumnIndex
		{
			get
			{
				return _columnIndex;
			}
			set
			{
				_columnIndex = value;
			}
		}

		/// <summary>
		/// After base equality, both objects must hold the very same TableOwner reference. The cast
		/// throws if base.Equals accepts an object of another type.
		/// </summary>
		public override bool Equals(ICandidate other)
		{
			if (!base.Equals(other))
			{
				return false;
			}

			var otherIColumn = (ScriptedColumnCandidate) other;
			if (TableOwner != otherIColumn.TableOwner)
			{
				return false;
			}
			return true;
		}

		public void AddNameOverride(string columnName)
		{
			nameOverrides.Add(columnName);
		}
	}
}

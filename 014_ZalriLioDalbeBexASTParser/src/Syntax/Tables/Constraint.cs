/*
 * Models a SQL table-level or column-level constraint node in the parsed syntax tree and reads its
 * parts from fixed child positions. The first child is the optional name slot, and the token type
 * of the second child (the body) sets the constraint kind, which the accessors switch on.
 * CheckStructure walks those positions to confirm the expected shape and returns this node at the
 * first mismatch. The column list is built once by CacheChildren into a ConstraintCache and reused
 * through Columns. Many accessors cast and step through children without null checks, so they rely
 * on a tree that passes CheckStructure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class Constraint : Element, IPartitionable
	{
		#region CheckStructure
		/// <summary>
		/// A null result means the node is accepted. The base checks run first; only when they pass
		/// do the constraint checks run, in order, each returning this node as the place of the
		/// error. The order matters: the name-slot and body checks come before any use of
		/// ConstraintType, Columns or Options, which all step into the second child.
		/// </summary>
		public override AST CheckStructure()
		{
            AST base_result = base.CheckStructure();
			if (base_result == null)
			{
                // Both the name slot and the body must exist, because ConstraintType and every
                // later check read the first child's next sibling.
                if (getFirstChild() == null)
                {
                    return this;
                }
                if (getFirstChild().getNextSibling() == null) //Assert constraint is of a type, followed by options
                {
                    return this;
                }
                if (Type != StructureParserTokenTypes.TableConstraint && !IsColumnConstraint) // Must be a table constraint or a column constraint
                {
                    return this;
                }
                if (getFirstChild().Type != StructureParserTokenTypes.ConstraintName) // NameOpt
                {
                    return this;
                }
                if (ConstraintType == ConstraintType.Unknown) //Type of constraint resulted in a parse error
                {
                    return this;
                }
                // The check fails only when the parent is not a ColumnArguments node and the
                // grandparent is not a ColumnDefinition. CacheChildren takes the column name from
                // the grandparent's first child.
                if (IsColumnConstraint && Parent.Type != StructureParserTokenTypes.ColumnArguments && Parent.Parent.Type != StructureParserTokenTypes.ColumnDefinition) // Column constraint must be defined in columnDef or columnDefElement
                {
                    return this;
                }
                if (IsColumnConstraint)
                {
					// For a column constraint, CacheChildren sets a one-name list taken from the
					// enclosing column definition.
					if (Columns == null || Columns.Count != 1) // Column constraint must have 1 column in scope
					{
						return this;
					}
				}
                //Validate options
                switch (ConstraintType)
                {
                    case ConstraintType.PrimaryKey:
                    case ConstraintType.ForeignKey:
                    case ConstraintType.Unique:
                        // The count comes from enumerating Columns. An empty list is rejected for
                        // FOREIGN KEY and UNIQUE but accepted for PRIMARY KEY. A null list, which
                        // CacheChildren leaves when the body's first child is neither a ColumnList
                        // nor an OrderedColumnList, is rejected for all three.
                        int columncount = 0;
						if(Columns==null)
							return this;
                        foreach (string column in Columns)
                        {
                            columncount++;
                        }
                        if (columncount <= 0 && ConstraintType != ConstraintType.PrimaryKey)
                            return this;
                        break;
                    // A DEFAULT may name at most one column. A column-level DEFAULT must have one,
                    // while a table-level DEFAULT with no column passes this step.
                    case ConstraintType.Default:
						if (Columns == null && IsColumnConstraint)
							return this;
						if (Columns != null && Columns.Count > 1)
							return this;
						break;
                    // NULL, NOT NULL and PERSISTED are accepted only as column constraints.
                    case ConstraintType.NotNull:
                    case ConstraintType.Null:
                    case ConstraintType.Persisted:
                        if (Type == StructureParserTokenTypes.TableConstraint)
                            return this;
                        break;
                    default:
                        // Do nothing
                        break;
                }
                // PRIMARY KEY, FOREIGN KEY, UNIQUE and CHECK need an Options element of the
                // Options token type. Options picks its position by kind.
                switch (ConstraintType)
                {
                    case ConstraintType.PrimaryKey:
                    case ConstraintType.ForeignKey:
                    case ConstraintType.Unique:
                    case ConstraintType.Check:
                        if (Options == null || Options.Type != StructureParserTokenTypes.Options)
                            return this;
                        break;
                    default:
                        // Other constraints have no options
                        if (Options != null)
                            return this;
                        break;
                }
                switch (ConstraintType)
                {
                    case ConstraintType.Check:
                        // CheckCondition is the node right after the Options element inside the
                        // body.
                        if (CheckCondition == null)
                            return this;
                        if (IsNotForReplication != IsNotForReplication)
                            return this;
                        break;
                    case ConstraintType.ForeignKey:
						// ForeignTable is the first child of the references element. A missing
						// table name rejects the constraint before the actions are read.
						if (ForeignTable == null)
							return this;
						// The ON DELETE action is rejected when it is not recognised or when it
						// appears more than once.
						if (ForeignOnDelete == FkAction.Unknown || ForeignOnDelete == FkAction.Ambiguous)
							return this;
						if (ForeignOnUpdate == FkAction.Unknown || ForeignOnUpdate == FkAction.Ambiguous)
							return this;
						break;
                    case ConstraintType.PrimaryKey:
                    case ConstraintType.Unique:
                        // An ON clause must resolve to DEFAULT, a filegroup, or a partition scheme
                        // with a column. For example, an ON whose first child is none of DEFAULT,
                        // Identifier, Constant or PartitionScheme gives IsOnDefault false,
                        // Filegroup null and PartitionSchemeName null, so the constraint is
                        // rejected.
                        if (OnElement != null && !IsOnDefault && Filegroup == null && (PartitionSchemeName == null || PartitionColumnName == null))
                            return this;
                        break;
                    case ConstraintType.Default:
						if (DefaultExpression == null)
							return this;
						break;
                    case ConstraintType.Identity:
						// Expected shape: a body of type IdentityColumn, then an
						// IdentityParameters child holding an optional seed and an optional
						// increment, then at most one NotForReplication node.
						AST identityOptions = getFirstChild().getNextSibling();
						if (identityOptions == null)
							return this;
						if (identityOptions.Type != StructureParserTokenTypes.IdentityColumn)
							return this;
						AST seedAndIncrement = identityOptions.getFirstChild();
						if (seedAndIncrement == null)
							return this;
						if (seedAndIncrement.Type != StructureParserTokenTypes.IdentityParameters)
							return this;
						AST seed = seedAndIncrement.getFirstChild();
						// With no seed, the increment is not checked. Each value may be a Unary
						// wrapper, as in -1, whose child must be a Constant.
						if (seed != null)
						{
							if (seed is Unary)
								seed = seed.getFirstChild();
							if (seed == null || !(seed is Constant))
								return this;
							AST increment = seedAndIncrement.getFirstChild().getNextSibling();
							if (increment != null)
							{
								// The increment must be the last parameter, so a third value such
								// as IDENTITY(1, 1, 1) is rejected.
								if (increment.getNextSibling() != null)
									return this;
								if (increment is Unary)
									increment = increment.getFirstChild();
								if (increment == null || !(increment is Constant))
									return this;
							}
						}
						// Only NOT FOR REPLICATION may follow the parameters, and nothing may
						// follow it.
						if (seedAndIncrement.getNextSibling() != null)
						{
							if (seedAndIncrement.getNextSibling().Type != StructureParserTokenTypes.NotForReplication)
								return this;
							if (seedAndIncrement.getNextSibling().getNextSibling() != null)
								return this;
						}
						break;
                    default:
                        // Do nothing
                        break;
                }
                // A WITH option must wrap a ConstraintWith list, which WithValue and
                // DataCompressionOptions read as its first child.
                if (With != null)
                {
					if (With.getFirstChild() == null)
						return this;
					if (With.getFirstChild().Type != StructureParserTokenTypes.ConstraintWith)
						return this;
				}
            }
			// Reached with null when every check passes, or with the base failure unchanged.
			return base_result;
		}
		#endregion

		#region CacheChildren
		/// <summary>
		/// Supplies the cache subclass that CacheChildren and Columns cast to. Any other cache type
		/// would make those casts throw InvalidCastException.
		/// </summary>
		protected override ElementCache CreateCache()
		{
			return new ConstraintCache(this);
		}

		/// <summary>
		/// Fills the column list once: a non-null Cache means it already ran. After the base call,
		/// the cache is read back as a ConstraintCache.
		/// </summary>
		public override void CacheChildren()
		{
			if (Cache != null)
				return;
			base.CacheChildren();
			ConstraintCache cache = (ConstraintCache) Cache;
			if (Type == StructureParserTokenTypes.ColumnConstraint)
			{
				// A column constraint reads its grandparent's first child as the column name and
				// stores that single unquoted name.
				string columnName = Name.RemoveQuotesFromIdentifier(Parent.Parent.getFirstChild().getText());
				cache.Columns = new[] { columnName };
				return;
			}
			switch (ConstraintType)
			{
				case ConstraintType.PrimaryKey:
				case ConstraintType.ForeignKey:
				case ConstraintType.Unique:
					// The body's first child is the column list. A plain ColumnList has Name
					// children directly, while an OrderedColumnList holds each Name as the first
					// child of an entry node.
					Element orderedColumnList = getFirstChild().getNextSibling().getFirstChild();
					if (orderedColumnList.Type == StructureParserTokenTypes.ColumnList)
					{
                        cache.Columns = (from c in orderedColumnList.GetChildren().Cast<Name>() select c.ColumnName).ToList();
						return;
					}
					else if (orderedColumnList.Type == StructureParserTokenTypes.OrderedColumnList)
					{
                        cache.Columns = (from c in orderedColumnList.GetChildren().Select(c => c.getFirstChild()).Cast<Name>() select c.ColumnName).ToList();
						return;
					}
                    // Any other list type leaves Columns null, which CheckStructure rejects for
                    // key constraints.
                    break;
                case ConstraintType.Default:
					// For a table-level DEFAULT, the body's first child is the expression, and the
					// next sibling holds the column Name as its first child. Without that sibling,
					// Columns stays null.
					Element value = getFirstChild().getNextSibling().getFirstChild();
					if (value != null)
						value = value.getNextSibling();
					if (value != null)
						cache.Columns = new[] {((Name) value.getFirstChild()).ColumnName};
					break;
				default:
					// Do nothing
					break;
			}
		}
		#endregion

		#region Description
		/// <summary>
		/// Null when the name slot has no child; otherwise the identifier with quoting removed.
		/// </summary>
		public string ConstraintName
		{
			get
			{
				if (getFirstChild().getFirstChild() == null) //NameOpt is empty or removed due to error
					return null;
				return Name.RemoveQuotesFromIdentifier(getFirstChild().getFirstChild().getText());
			}
		}

		public bool IsColumnConstraint
		{
			get { return Type == StructureParserTokenTypes.ColumnConstraint; }
		}

		/// <summary>
		/// Maps the body's token type to the kind. Any token type not listed gives Unknown.
		/// </summary>
		public ConstraintType ConstraintType
		{
			get
			{
				switch (getFirstChild().getNextSibling().Type)
				{
					case StructureParserTokenTypes.NULL:
						return ConstraintType.Null;
					case StructureParserTokenTypes.NotNull:
						return ConstraintType.NotNull;
					case StructureParserTokenTypes.DEFAULT:
						return ConstraintType.Default;
					case StructureParserTokenTypes.PrimaryKey:
						return ConstraintType.PrimaryKey;
					case StructureParserTokenTypes.ForeignKey:
						return ConstraintType.ForeignKey;
                    case StructureParserTokenTypes.UNIQUE: /*UNIQUE*/
						return ConstraintType.Unique;
					case StructureParserTokenTypes.CheckConstraint:
						return ConstraintType.Check;
					case StructureParserTokenTypes.IdentityColumn:
						return ConstraintType.Identity;
					case StructureParserTokenTypes.Persisted:
						return ConstraintType.Persisted;
					default:
						return ConstraintType.Unknown;
				}
			}
		}
		/// <summary>
		/// Builds the cache on first use. A column-level result holds one name and a key result
		/// holds names in list order, while a DEFAULT without a column or any other kind may give
		/// null.
		/// </summary>
		public ICollection<string> Columns
		{
			get
			{
				if (Cache == null)
					CacheChildren();
				return((ConstraintCache) Cache).Columns;
			}
		}
        /// <summary>
        /// Returns the body's first child only when it is an OrderedColumnList. A plain ColumnList
        /// or a non-key kind yields null.
        /// </summary>
        public OrderedColumnList OrderedColumns
		{
            get
            {
                switch (ConstraintType)
                {
                    case ConstraintType.PrimaryKey:
                    case ConstraintType.ForeignKey:
                    case ConstraintType.Unique:
                        return getFirstChild().getNextSibling().getFirstChild() as OrderedColumnList;
                }
                return null;
            }
		}
		/// <summary>
		/// The position depends on kind. For PRIMARY KEY and UNIQUE, Options follows the column
		/// list. For a table-level FOREIGN KEY it follows the column list and the references, and
		/// for a column-level FOREIGN KEY it follows the references. For CHECK it is the body's
		/// first child, with the condition after it.
		/// </summary>
		Element Options
		{
			get
			{
				//Options are immediately after the type, which has been thoroughly checked.
				Element constraintStructure = (Element)getFirstChild().getNextSibling();
				if (constraintStructure.getFirstChild() != null)
				{
					switch (ConstraintType)
					{
						case ConstraintType.PrimaryKey:
						case ConstraintType.Unique:
							return (Element)constraintStructure.getFirstChild().getNextSibling();
						case ConstraintType.ForeignKey:
							//Skip over options for referenced table.
							if (Type == StructureParserTokenTypes.TableConstraint)
								return (Element) constraintStructure.getFirstChild().getNextSibling().getNextSibling();
							else
								return (Element) constraintStructure.getFirstChild().getNextSibling();
						case ConstraintType.Check:
							return (Element)constraintStructure.getFirstChild();
						default:
							return null;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Reads the BUCKET_COUNT value through WithValue and returns null when it is absent.
		/// int.Parse throws FormatException on non-numeric text and OverflowException on a value
		/// such as 2147483648.
		/// </summary>
		public int? HashBucketCount
		{
			get
			{
				Element bucketCountValue = WithValue("BUCKET_COUNT");
				if (bucketCountValue == null)
					return null;
				return int.Parse(bucketCountValue.getText());
			}
		}
        /// <summary>
        /// For CHECK and FOREIGN KEY, scans the Options children for a NotForReplication node. For
        /// IDENTITY, tests the node after IdentityParameters. Any other kind throws.
        /// </summary>
        public bool IsNotForReplication
		{
			get
			{
				switch (ConstraintType)
				{
					case ConstraintType.Check:
					case ConstraintType.ForeignKey:
						foreach (Element option in Options.GetChildren())
						{
							if (option.Type == StructureParserTokenTypes.NotForReplication)
								return true;
						}
						return false;
					case ConstraintType.Identity:
						AST notForReplicationOption = ((AST)getFirstChild().getNextSibling()).getFirstChild().getNextSibling();
						if (notForReplicationOption != null && notForReplicationOption.Type == StructureParserTokenTypes.NotForReplication)
							return true;
						return false;
					default:
						throw new InvalidOperationException("Tried to get the NOT FOR REPLICATION flag for a constraint that is not a CHECK or an IDENTITY constraint");
				}
			}
		}
		public SearchCondition CheckCondition
		{
			get
			{
				if (ConstraintType != ConstraintType.Check)
					throw new InvalidOperationException("Tried to get the condition for a constraint that is not a CHECK constraint");
				return (SearchCondition)getFirstChild().getNextSibling().getFirstChild().getNextSibling();
			}
		}
		/// <summary>
		/// The references element is the body's second child for a table constraint, after its own
		/// column list. For a column constraint it is the first child, since the column comes from
		/// the column definition.
		/// </summary>
		Element References
		{
			get
			{
				if (Type == StructureParserTokenTypes.TableConstraint)
					return getFirstChild().getNextSibling().getFirstChild().getNextSibling();
				else
					return getFirstChild().getNextSibling().getFirstChild();
			}
		}

		public Name ForeignTable
		{
			get
			{
				if (ConstraintType != ConstraintType.ForeignKey)
					throw new InvalidOperationException("Tried to get the ForeignTable property for a constraint that is not a FOREIGN KEY");
				return (Name)References.getFirstChild();
			}
		}

	    /// <summary>
	    /// Returns the children of the node after the referenced table name, or an empty list when
	    /// no column list follows the table.
	    /// </summary>
	    public ICollection<Element> ForeignColumns
		{
			get
			{
				if (ConstraintType != ConstraintType.ForeignKey)
					throw new InvalidOperationException("Tried to get the ForeignColumns property for a constraint that is not a FOREIGN KEY");
				Element refList = References.getFirstChild().getNextSibling();
				if (refList == null)
					return new List<Element>();
				else
					return refList.GetChildren();
			}
		}
		/// <summary>
		/// Maps an ON DELETE or ON UPDATE node by the token type of its first child. A null node
		/// means the clause was not written, and an unlisted token gives Unknown.
		/// </summary>
		static FkAction ActionForElement(Element actionElement)
		{
			if (actionElement == null)
				return FkAction.NotSpecified;
			Element option = actionElement.getFirstChild();
			switch (option.Type)
			{
				case StructureParserTokenTypes.NoAction:
					return FkAction.NoAction;
				case StructureParserTokenTypes.CASCADE:
					return FkAction.Cascade;
				case StructureParserTokenTypes.SetNull:
					return FkAction.SetNull;
				case StructureParserTokenTypes.SetDefault:
					return FkAction.SetDefault;
				default:
					return FkAction.Unknown;
			}
		}
		/// <summary>
		/// Keeps the first OnDelete child of Options and returns Ambiguous as soon as a second
		/// appears. So ON DELETE CASCADE followed by ON DELETE NO ACTION yields Ambiguous rather
		/// than either action.
		/// </summary>
		public FkAction ForeignOnDelete
		{
			get
			{
				if (ConstraintType != ConstraintType.ForeignKey)
					throw new InvalidOperationException("Tried to call ForeignOnDelete on a constraint that is not a FOREIGN KEY constraint");
				Element options = Options;
				Element foreignOnDelete = null;
				if (options != null)
				{
					foreach (Element child in options.GetChildren())
					{
						if (child.Type == StructureParserTokenTypes.OnDelete)
						{
							if (foreignOnDelete != null)
							{
								return FkAction.Ambiguous;
							}
							foreignOnDelete = child;
						}
					}
				}
				return ActionForElement(foreignOnDelete);
			}
		}

		/// <summary>
		/// Uses the same scan as ForeignOnDelete, over OnUpdate children.
		/// </summary>
		public FkAction ForeignOnUpdate
		{
			get
			{
				if (ConstraintType != ConstraintType.ForeignKey)
					throw new InvalidOperationException("Tried to call ForeignOnUpdate on a constraint that is not a FOREIGN KEY constraint");
				Element options = Options;
				Element foreignOnUpdate = null;
				if (options != null)
				{
					foreach (Element child in options.GetChildren())
					{
						if (child.Type == StructureParserTokenTypes.OnUpdate)
						{
							if (foreignOnUpdate != null)
							{
								return FkAction.Ambiguous;
							}
							foreignOnUpdate = child;
						}
					}
				}
				return ActionForElement(foreignOnUpdate);
			}
		}
		/// <summary>
		/// Looks up the words as option names through WithValue, which also matches plain option
		/// nodes in Options. Clustered is tested first, so a list holding both gives Clustered.
		/// </summary>
		public ClusteringType Clustering
		{
			get
			{
				if (Options == null)
					return ClusteringType.NotSpecified;
				if (WithValue("clustered") != null)
					return ClusteringType.Clustered;
				if (WithValue("nonclustered") != null)
					return ClusteringType.NonClustered;
				return ClusteringType.NotSpecified;
			}
		}

		/// <summary>
		/// Returns the first ON child of Options, or null; any later ON children are ignored.
		/// </summary>
		Element OnElement
		{
			get
			{
				Element options = Options;
				if (options == null)
					return null;
				foreach (Element child in options.GetChildren())
				{
					if (child.Type == StructureParserTokenTypes.ON)
						return child;
				}
				return null;
			}
		}

		/// <summary>
		/// Non-key kinds give NotApplicable before the ON clause is inspected. A missing ON gives
		/// Default. A PartitionScheme or Identifier first child picks Partition or Filegroup, and
		/// any other first child gives Unknown.
		/// </summary>
		public CreateTableOn CreateWhere
		{
			get
			{
				Element onElement = OnElement;
				if (ConstraintType != ConstraintType.PrimaryKey && ConstraintType != ConstraintType.Unique) //Not a primary key
					return CreateTableOn.NotApplicable;
				if (onElement == null) //ON absent
					return CreateTableOn.Default;
				switch (onElement.getFirstChild().Type)
				{
					case StructureParserTokenTypes.PartitionScheme:
						return CreateTableOn.Partition;
					case StructureParserTokenTypes.Identifier:
						return CreateTableOn.Filegroup;
					default:
						return CreateTableOn.Unknown;
				}
			}
		}
		/// <summary>
		/// Inside ON, the PartitionScheme node holds the scheme name as its first child and the
		/// partition column under its next sibling.
		/// </summary>
		public string PartitionSchemeName
		{
			get
			{
				Element onElement = OnElement;
				if (onElement == null)
					return null;
				if (onElement.getFirstChild().Type != StructureParserTokenTypes.PartitionScheme)
					return null;
				return Name.RemoveQuotesFromIdentifier(onElement.getFirstChild().getFirstChild().getText());
			}
		}
		public string PartitionColumnName
		{
			get
			{
				Element onElement = OnElement;
				if (onElement == null)
					return null;
				if (onElement.getFirstChild().Type != StructureParserTokenTypes.PartitionScheme)
					return null;
				return Name.RemoveQuotesFromIdentifier(onElement.getFirstChild().getFirstChild().getNextSibling().getFirstChild().getText());
			}
		}
		/// <summary>
		/// A string-literal filegroup is read from the Constant's StringValue and an identifier is
		/// unquoted. DEFAULT or a partition scheme gives null.
		/// </summary>
		public string Filegroup
		{
			get
			{
				Element onElement = OnElement;
				if (onElement == null)
					return null;
				if (onElement.getFirstChild() is Constant)
				{
					Constant id = (Constant) onElement.getFirstChild();
					return id.StringValue;
				}
				if (onElement.getFirstChild().Type != StructureParserTokenTypes.Identifier)
					return null;
				return Name.RemoveQuotesFromIdentifier(onElement.getFirstChild().getText());
			}
		}

	    /// <summary>
	    /// Wraps each DataCompression entry of the WITH list, and returns an empty list when there
	    /// is no WITH.
	    /// </summary>
	    public ICollection<DataCompressionOption> DataCompressionOptions
	    {
	        get
	        {
                Element with = With;
	            if (with != null)
	            {
	                return with.getFirstChild().GetChildren().Where(option => option.Type == StructureParserTokenTypes.DataCompression).Select(option => new DataCompressionOption(option, 0)).ToList();
	            }
	            return new List<DataCompressionOption>();
	        }
	    }

	    /// <summary>
	    /// True only when ON names DEFAULT; CheckStructure uses this to accept ON DEFAULT without a
	    /// filegroup.
	    /// </summary>
	    bool IsOnDefault
		{
			get
			{
				Element onElement = OnElement;
				if (onElement == null)
					return false;
				if (onElement.getFirstChild().Type != StructureParserTokenTypes.DEFAULT)
					return false;
				return true;
			}
		}
		/// <summary>
		/// The expression is the body's first child, the same node CacheChildren steps past to find
		/// the target column.
		/// </summary>
		public Expression DefaultExpression
		{
			get
			{
				if (ConstraintType != ConstraintType.Default)
					throw new InvalidOperationException("Tried to retrieve the value of DefaultExpression for a constraint that is not a DEFAULT");
				return (Expression) getFirstChild().getNextSibling().getFirstChild();
			}
		}
		/// <summary>
		/// Reads the first IdentityParameters child and unwraps a Unary, so -5 returns the Constant
		/// 5 and SeedIsNegated reports the sign. Returns null when no parameters are given.
		/// </summary>
		public Constant Seed
		{
			get
			{
				if (ConstraintType != ConstraintType.Identity)
					throw new InvalidOperationException("Tried to get the seed for a constraint that is not an IDENTITY constraint");
				AST seed = getFirstChild().getNextSibling().getFirstChild().getFirstChild();
				if (seed == null)
					return null;
				if (seed is Unary)
					seed = seed.getFirstChild();
				return (Constant) seed;
			}
		}
		/// <summary>
		/// True only for a Unary seed whose operator is Negative. Seed unwraps any Unary, but only
		/// Negative counts here.
		/// </summary>
		public bool SeedIsNegated
		{
			get
			{
				if (ConstraintType != ConstraintType.Identity)
					throw new InvalidOperationException("Tried to get the seed for a constraint that is not an IDENTITY constraint");
				return (getFirstChild().getNextSibling().getFirstChild().getFirstChild() is Unary) && ((Unary) (getFirstChild().getNextSibling().getFirstChild().getFirstChild())).OperatorType == UnaryOperator.Negative;
			}
		}
		/// <summary>
		/// The increment is the seed's next sibling. The null-conditional step returns null when
		/// there is no seed.
		/// </summary>
		public Constant Increment
		{
			get
			{
				if (ConstraintType != ConstraintType.Identity)
					throw new InvalidOperationException("Tried to get the seed for a constraint that is not an IDENTITY constraint");
				AST increment = ((AST)getFirstChild().getNextSibling().getFirstChild().getFirstChild())?.getNextSibling();
				if (increment == null)
					return null;
				if (increment is Unary)
					increment = increment.getFirstChild();
				return (Constant) increment;
			}
		}
		/// <summary>
		/// Applies the same sign test to the seed's next sibling, and gives false when there is no
		/// seed.
		/// </summary>
		public bool IncrementIsNegated
		{
			get
			{
				if (ConstraintType != ConstraintType.Identity)
					throw new InvalidOperationException("Tried to get the seed for a constraint that is not an IDENTITY constraint");
				AST seed = ((AST) getFirstChild().getNextSibling()).getFirstChild().getFirstChild();
				if (seed == null)
					return false;
				return (seed.getNextSibling() is Unary) && ((Unary) seed.getNextSibling()).OperatorType == UnaryOperator.Negative;
			}
		}
		/// <summary>
		/// Only a value of ON, in any case, gives true; OFF, any other text or a missing option
		/// gives false.
		/// </summary>
		public bool StatisticsIncremental
		{
			get
			{
				bool incremental = false;
				Element statsIncremental = WithValue("STATISTICS_INCREMENTAL");
				if (statsIncremental != null)
				{
					incremental = string.Equals(statsIncremental.getText(), "on", StringComparison.InvariantCultureIgnoreCase);
				}
				return incremental;
			}
		}
		/// <summary>
		/// Returns the first WITH child of Options, or null; its first child is the option list.
		/// </summary>
		Element With
		{
			get
			{
				Element options = Options;
				if (options == null)
					return null;
				foreach (Element child in options.GetChildren())
				{
					if (child.Type == StructureParserTokenTypes.WITH)
						return child;
				}
				return null;
			}
		}
		/// <summary>
		/// Searches the WITH list first and returns the matched entry's first child, its value.
		/// Then it searches the plain Options children and returns the matched node itself. Names
		/// match case-insensitively, so WithValue("bucket_count") finds a BUCKET_COUNT entry and
		/// returns its value node.
		/// </summary>
		public Element WithValue(string option)
		{
			Element options = Options;
			Element with = With;
			if (with == null && options == null)
				return null;
			if (with != null)
			{
				foreach (Element child in with.getFirstChild().GetChildren())
				{
					if (child.getText().Equals(option, StringComparison.OrdinalIgnoreCase))
						return child.getFirstChild();
				}
			}
			if (options != null)
			{
				foreach (Element child in options.GetChildren())
				{
					if (child.getText().Equals(option, StringComparison.OrdinalIgnoreCase))
						return child;
				}
			}
			return null;
		}
		#endregion

        #region ConstraintCache
		/// <summary>
		/// Per-node cache holding the column list; Columns stays null until CacheChildren assigns
		/// it.
		/// </summary>
		class ConstraintCache : ElementCache
		{
			public ICollection<string> Columns;
			public ConstraintCache(Constraint owner)
				: base(owner)
			{
			}
		}
		#endregion
	}
}

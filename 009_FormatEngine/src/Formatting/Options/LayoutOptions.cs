/*
 * Holds a mutable set of code-layout settings, each a public read/write property whose starting
 * value comes from its backing field's initializer, and reports changes through
 * INotifyPropertyChanged. Every setter stores the new value and raises PropertyChanged only when
 * it differs from the current one. The constructor, CopyFrom and Equals walk the public properties
 * by reflection, so a new property is filled in (if it is a null BeforeAndAfter), copied and
 * compared without further edits. Clone is a shallow member copy. GetHashCode returns a constant,
 * so hashing never disagrees with the property-by-property Equals.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;


namespace Format.Engine.Formatting.Options
{
	/// <summary>
	/// The reflection in the constructor, CopyFrom and Equals assumes every public property has
	/// both a getter and a setter. A get-only public property would make PropertyInfo.SetValue
	/// throw in CopyFrom, and a public property holding per-instance bookkeeping would also be
	/// copied and compared.
	/// </summary>
	public class LayoutOptions : INotifyPropertyChanged
	{
		/// <summary>
		/// Nothing in this class assigns this constant to OptionsVersion, so a freshly constructed
		/// instance reports OptionsVersion 0, not this value.
		/// </summary>
		internal const int CurrentOptionsVersion = 10;
		/// <summary>
		/// Backing field for IsEmbeddedStyle. The field name and the property name differ, but
		/// change notifications, CopyFrom and Equals all work by the property name.
		/// </summary>
		private bool _dashed;

		/// <summary>
		/// IgnoreDataMember only keeps this out of data contract serialization. CopyFrom and Equals
		/// still read it because they reflect over every public property, so two instances that
		/// differ only here compare unequal and CopyFrom overwrites it.
		/// </summary>
		[IgnoreDataMember]
		public bool IsEmbeddedStyle
		{
			get => _dashed;
			// Same-value assignments return early without notifying. The value is stored before
			// the event is raised, so a handler that reads the getter sees the new value. Every
			// setter below follows this compare, store, notify order.
			set
			{
				if (_dashed == value) return;
				_dashed = value;
				OnPropertyChanged(nameof(IsEmbeddedStyle));
			}
		}

		/// <summary>
		/// The explicit false matches the default of a bool field. Unlike IsEmbeddedStyle, this
		/// property carries no IgnoreDataMember attribute.
		/// </summary>
		private bool _isMigratedStyle = false;
		public bool IsMigratedStyle
		{
			get => _isMigratedStyle;
			set
			{
				if (_isMigratedStyle == value) return;
				_isMigratedStyle = value;
				OnPropertyChanged(nameof(IsMigratedStyle));
			}
		}

		/// <summary>
		/// Null means no editor-specific size has been given. In that case GetEditorTabSize falls
		/// back to NumberOfSpacesInTab.
		/// </summary>
		private int? _tabSize;


		/// <summary>
		/// Excluded from data contract serialization like IsEmbeddedStyle, yet still copied by
		/// CopyFrom and compared by Equals.
		/// </summary>
		[IgnoreDataMember]
		public int? EditorTabSize
		{
			get => _tabSize;
			set
			{
				// Nullable.Equals treats two nulls as equal and null versus any number as
				// different. For example, setting 4 when the value is null raises a change,
				// setting null when it is already null does not, and setting 4 again after 4 does
				// not.
				if (Nullable.Equals(_tabSize, value)) return;
				_tabSize = value;
				OnPropertyChanged(nameof(EditorTabSize));
			}
		}

		/// <summary>
		/// Starts as null. No constructor or initializer gives it a value.
		/// </summary>
		private string _name;
		public string Name
		{
			get => _name;
			set
			{
				// The comparison is ordinal, so "Default" and "default" count as different and
				// raise a change. Null and the empty string also differ, while assigning null to a
				// still-null name returns early without notifying.
				if (string.Equals(_name, value, StringComparison.Ordinal)) return;
				_name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		/// <summary>
		/// Accepts any int with no range check; 0 is the initial value.
		/// </summary>
		private int _optionsVersion;
		public int OptionsVersion
		{
			get => _optionsVersion;
			set
			{
				if (_optionsVersion == value) return;
				_optionsVersion = value;
				OnPropertyChanged(nameof(OptionsVersion));
			}
		}

		/// <summary>
		/// Indentation and BEGIN/END settings start here. Two of them default to true and
		/// IndentBeginEndKeywords to false. The initializers run before the constructor body, so
		/// the constructor already sees these values.
		/// </summary>
		private bool _indentBlockContents = true;
		public bool IndentBlockContents
		{
			get => _indentBlockContents;
			set
			{
				if (_indentBlockContents == value) return;
				_indentBlockContents = value;
				OnPropertyChanged(nameof(IndentBlockContents));
			}
		}

		private bool _placeBeginOnNewLine = true;
		public bool PlaceBeginOnNewLine
		{
			get => _placeBeginOnNewLine;
			set
			{
				if (_placeBeginOnNewLine == value) return;
				_placeBeginOnNewLine = value;
				OnPropertyChanged(nameof(PlaceBeginOnNewLine));
			}
		}

		private bool _indentBeginEndKeywords = false;
		public bool IndentBeginEndKeywords
		{
			get => _indentBeginEndKeywords;
			set
			{
				if (_indentBeginEndKeywords == value) return;
				_indentBeginEndKeywords = value;
				OnPropertyChanged(nameof(IndentBeginEndKeywords));
			}
		}

		/// <summary>
		/// ClauseAlignment is the enum type for several separate settings in this class (clause,
		/// join clause, each opening-parenthesis kind and CTE AS). Each has its own field starting
		/// at ToStatement, so changing one leaves the others untouched.
		/// </summary>
		private ClauseAlignment _clauseAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment ClauseAlignment
		{
			get => _clauseAlignment;
			set
			{
				if (_clauseAlignment == value) return;
				_clauseAlignment = value;
				OnPropertyChanged(nameof(ClauseAlignment));
			}
		}

		/// <summary>
		/// Separate storage from ClauseAlignment, even though both share the same enum and default.
		/// </summary>
		private ClauseAlignment _joinClauseAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment JoinClauseAlignment
		{
			get => _joinClauseAlignment;
			set
			{
				if (_joinClauseAlignment == value) return;
				_joinClauseAlignment = value;
				OnPropertyChanged(nameof(JoinClauseAlignment));
			}
		}

		/// <summary>
		/// Defaults to ToJoin, a different enum type from the ClauseAlignment settings around it.
		/// </summary>
		private JoinOnAlignment _joinOnAlignment = JoinOnAlignment.ToJoin;
		public JoinOnAlignment JoinOnAlignment
		{
			get => _joinOnAlignment;
			set
			{
				if (_joinOnAlignment == value) return;
				_joinOnAlignment = value;
				OnPropertyChanged(nameof(JoinOnAlignment));
			}
		}

		/// <summary>
		/// Obsolete only produces compiler warnings where this field or property is named in code.
		/// The reflection in CopyFrom and Equals does not look at attributes, so this value is
		/// still copied and compared and still raises PropertyChanged.
		/// </summary>
		[Obsolete]
		private bool _verticallyAlignJoinConditionWithJoinTable = false;
		[Obsolete]
		public bool VerticallyAlignJoinConditionWithJoinTable
		{
			get => _verticallyAlignJoinConditionWithJoinTable;
			set
			{
				if (_verticallyAlignJoinConditionWithJoinTable == value) return;
				_verticallyAlignJoinConditionWithJoinTable = value;
				OnPropertyChanged(nameof(VerticallyAlignJoinConditionWithJoinTable));
			}
		}

		/// <summary>
		/// Defaults to ToInner. Independent of the obsolete bool above, and no code in this class
		/// keeps the two in step.
		/// </summary>
		private JoinOnConditionAlignment _joinOnConditionAlignment = JoinOnConditionAlignment.ToInner;
		public JoinOnConditionAlignment JoinOnConditionAlignment
		{
			get => _joinOnConditionAlignment;
			set
			{
				if (_joinOnConditionAlignment == value) return;
				_joinOnConditionAlignment = value;
				OnPropertyChanged(nameof(JoinOnConditionAlignment));
			}
		}

		/// <summary>
		/// Defaults to ToStatement on its own enum type, BooleanOperatorAlignment.
		/// </summary>
		private BooleanOperatorAlignment _booleanOperatorAlignment = BooleanOperatorAlignment.ToStatement;
		public BooleanOperatorAlignment BooleanOperatorAlignment
		{
			get => _booleanOperatorAlignment;
			set
			{
				if (_booleanOperatorAlignment == value) return;
				_booleanOperatorAlignment = value;
				OnPropertyChanged(nameof(BooleanOperatorAlignment));
			}
		}

		/// <summary>
		/// The BETWEEN group: an alignment defaulting to ToBetween and two break preferences that
		/// both default to true.
		/// </summary>
		private BetweenAndAlignment _betweenAndAlignment = BetweenAndAlignment.ToBetween;
		public BetweenAndAlignment BetweenAndAlignment
		{
			get => _betweenAndAlignment;
			set
			{
				if (_betweenAndAlignment == value) return;
				_betweenAndAlignment = value;
				OnPropertyChanged(nameof(BetweenAndAlignment));
			}
		}


		private bool _preferBreakBeforeBetweenKeyword = true;
		public bool PreferBreakBeforeBetweenKeyword
		{
			get => _preferBreakBeforeBetweenKeyword;
			set
			{
				if (_preferBreakBeforeBetweenKeyword == value) return;
				_preferBreakBeforeBetweenKeyword = value;
				OnPropertyChanged(nameof(PreferBreakBeforeBetweenKeyword));
			}
		}

		private bool _preferBreakBeforeBetweenAndKeyword = true;
		public bool PreferBreakBeforeBetweenAndKeyword
		{
			get => _preferBreakBeforeBetweenAndKeyword;
			set
			{
				if (_preferBreakBeforeBetweenAndKeyword == value) return;
				_preferBreakBeforeBetweenAndKeyword = value;
				OnPropertyChanged(nameof(PreferBreakBeforeBetweenAndKeyword));
			}
		}

		/// <summary>
		/// Defaults to false. Nothing in this class reads it, and no code here ties it to the
		/// CreateAlter-prefixed settings that follow.
		/// </summary>
		private bool _overrideParenthesesOptionsForCreateAlterStatements = false;
		public bool OverrideParenthesesOptionsForCreateAlterStatements
		{
			get => _overrideParenthesesOptionsForCreateAlterStatements;
			set
			{
				if (_overrideParenthesesOptionsForCreateAlterStatements == value) return;
				_overrideParenthesesOptionsForCreateAlterStatements = value;
				OnPropertyChanged(nameof(OverrideParenthesesOptionsForCreateAlterStatements));
			}
		}

		/// <summary>
		/// The general opening-parenthesis alignment, with separate variants below for CreateAlter,
		/// InValues, CteColumns and CteContents. All five start at ToStatement.
		/// </summary>
		private ClauseAlignment _openingParenthesisAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment OpeningParenthesisAlignment
		{
			get => _openingParenthesisAlignment;
			set
			{
				if (_openingParenthesisAlignment == value) return;
				_openingParenthesisAlignment = value;
				OnPropertyChanged(nameof(OpeningParenthesisAlignment));
			}
		}

		/// <summary>
		/// Stored apart from OpeningParenthesisAlignment, so a caller wanting both to match has to
		/// set both.
		/// </summary>
		private ClauseAlignment _createAlterOpeningParenthesisAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment CreateAlterOpeningParenthesisAlignment
		{
			get => _createAlterOpeningParenthesisAlignment;
			set
			{
				if (_createAlterOpeningParenthesisAlignment == value) return;
				_createAlterOpeningParenthesisAlignment = value;
				OnPropertyChanged(nameof(CreateAlterOpeningParenthesisAlignment));
			}
		}

		/// <summary>
		/// The IN-values variant, with its own storage and a ToStatement default.
		/// </summary>
		private ClauseAlignment _inValuesOpeningParenthesisAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment InValuesOpeningParenthesisAlignment
		{
			get => _inValuesOpeningParenthesisAlignment;
			set
			{
				if (_inValuesOpeningParenthesisAlignment == value) return;
				_inValuesOpeningParenthesisAlignment = value;
				OnPropertyChanged(nameof(InValuesOpeningParenthesisAlignment));
			}
		}

		/// <summary>
		/// The CTE-columns variant, with separate storage from the CTE-contents variant below.
		/// </summary>
		private ClauseAlignment _cteColumnsOpeningParenthesisAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment CteColumnsOpeningParenthesisAlignment
		{
			get => _cteColumnsOpeningParenthesisAlignment;
			set
			{
				if (_cteColumnsOpeningParenthesisAlignment == value) return;
				_cteColumnsOpeningParenthesisAlignment = value;
				OnPropertyChanged(nameof(CteColumnsOpeningParenthesisAlignment));
			}
		}


		private ClauseAlignment _cteContentsOpeningParenthesisAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment CteContentsOpeningParenthesisAlignment
		{
			get => _cteContentsOpeningParenthesisAlignment;
			set
			{
				if (_cteContentsOpeningParenthesisAlignment == value) return;
				_cteContentsOpeningParenthesisAlignment = value;
				OnPropertyChanged(nameof(CteContentsOpeningParenthesisAlignment));
			}
		}


		/// <summary>
		/// CTE AS alignment, defaulting to ToStatement like the parenthesis alignments above.
		/// </summary>
		private ClauseAlignment _cteAsAlignment = ClauseAlignment.ToStatement;
		public ClauseAlignment CteAsAlignment
		{
			get => _cteAsAlignment;
			set
			{
				if (_cteAsAlignment == value) return;
				_cteAsAlignment = value;
				OnPropertyChanged(nameof(CteAsAlignment));
			}
		}

		/// <summary>
		/// Defaults to false, as does IndentCteContents below. The two are independent fields.
		/// </summary>
		private bool _indentCteName = false;
		public bool IndentCteName
		{
			get => _indentCteName;
			set
			{
				if (_indentCteName == value) return;
				_indentCteName = value;
				OnPropertyChanged(nameof(IndentCteName));
			}
		}

		/// <summary>
		/// Obsolete like the join setting above: still copied, compared and notified through
		/// reflection. Defaults to ToStartOfOpeningBracket.
		/// </summary>
		[Obsolete]
		private ParenthesisedExpressionAlignment _parenthesisedExpressionAlignment = ParenthesisedExpressionAlignment.ToStartOfOpeningBracket;
		[Obsolete]
		public ParenthesisedExpressionAlignment ParenthesisedExpressionAlignment
		{
			get => _parenthesisedExpressionAlignment;
			set
			{
				if (_parenthesisedExpressionAlignment == value) return;
				_parenthesisedExpressionAlignment = value;
				OnPropertyChanged(nameof(ParenthesisedExpressionAlignment));
			}
		}


		/// <summary>
		/// The general parenthesised-expression indent. CreateAlterIndentParenthesisedExpression
		/// below keeps its own value, and both start false.
		/// </summary>
		private bool _indentParenthesisedExpression = false;
		public bool IndentParenthesisedExpression
		{
			get => _indentParenthesisedExpression;
			set
			{
				if (_indentParenthesisedExpression == value) return;
				_indentParenthesisedExpression = value;
				OnPropertyChanged(nameof(IndentParenthesisedExpression));
			}
		}

		private bool _createAlterIndentParenthesisedExpression = false;
		public bool CreateAlterIndentParenthesisedExpression
		{
			get => _createAlterIndentParenthesisedExpression;
			set
			{
				if (_createAlterIndentParenthesisedExpression == value) return;
				_createAlterIndentParenthesisedExpression = value;
				OnPropertyChanged(nameof(CreateAlterIndentParenthesisedExpression));
			}
		}

		private bool _indentCteContents = false;
		public bool IndentCteContents
		{
			get => _indentCteContents;
			set
			{
				if (_indentCteContents == value) return;
				_indentCteContents = value;
				OnPropertyChanged(nameof(IndentCteContents));
			}
		}

		/// <summary>
		/// Another obsolete pair, with the same ToStartOfOpeningBracket default and the same
		/// reflection behaviour as ParenthesisedExpressionAlignment.
		/// </summary>
		[Obsolete]
		private ParenthesisedExpressionAlignment _cteContentsParenthesisedExpressionAlignment = ParenthesisedExpressionAlignment.ToStartOfOpeningBracket;
		[Obsolete]
		public ParenthesisedExpressionAlignment CteContentsParenthesisedExpressionAlignment
		{
			get => _cteContentsParenthesisedExpressionAlignment;
			set
			{
				if (_cteContentsParenthesisedExpressionAlignment == value) return;
				_cteContentsParenthesisedExpressionAlignment = value;
				OnPropertyChanged(nameof(CteContentsParenthesisedExpressionAlignment));
			}
		}

		/// <summary>
		/// The defaults differ by kind: the general closing-parenthesis flag starts false, while
		/// CreateAlterPlaceClosingParenthesisOnNewLine below starts true. A fresh instance
		/// therefore already treats the two cases differently.
		/// </summary>
		private bool _placeClosingParenthesisOnNewLine = false;
		public bool PlaceClosingParenthesisOnNewLine
		{
			get => _placeClosingParenthesisOnNewLine;
			set
			{
				if (_placeClosingParenthesisOnNewLine == value) return;
				_placeClosingParenthesisOnNewLine = value;
				OnPropertyChanged(nameof(PlaceClosingParenthesisOnNewLine));
			}
		}

		private bool _createAlterPlaceClosingParenthesisOnNewLine = true;
		public bool CreateAlterPlaceClosingParenthesisOnNewLine
		{
			get => _createAlterPlaceClosingParenthesisOnNewLine;
			set
			{
				if (_createAlterPlaceClosingParenthesisOnNewLine == value) return;
				_createAlterPlaceClosingParenthesisOnNewLine = value;
				OnPropertyChanged(nameof(CreateAlterPlaceClosingParenthesisOnNewLine));
			}
		}


		/// <summary>
		/// Both closing-parenthesis alignments, general and CreateAlter, start at ToClause and are
		/// stored separately.
		/// </summary>
		private ClosingParenthesisAlignment _closingParenthesisAlignment = ClosingParenthesisAlignment.ToClause;
		public ClosingParenthesisAlignment ClosingParenthesisAlignment
		{
			get => _closingParenthesisAlignment;
			set
			{
				if (_closingParenthesisAlignment == value) return;
				_closingParenthesisAlignment = value;
				OnPropertyChanged(nameof(ClosingParenthesisAlignment));
			}
		}


		private ClosingParenthesisAlignment _createAlterClosingParenthesisAlignment = ClosingParenthesisAlignment.ToClause;
		public ClosingParenthesisAlignment CreateAlterClosingParenthesisAlignment
		{
			get => _createAlterClosingParenthesisAlignment;
			set
			{
				if (_createAlterClosingParenthesisAlignment == value) return;
				_createAlterClosingParenthesisAlignment = value;
				OnPropertyChanged(nameof(CreateAlterClosingParenthesisAlignment));
			}
		}

		/// <summary>
		/// Comma placement defaults to false, and CommaAlignment below defaults to ToList. The two
		/// are stored independently.
		/// </summary>
		private bool _placeCommasBeforeListItems = false;
		public bool PlaceCommasBeforeListItems
		{
			get => _placeCommasBeforeListItems;
			set
			{
				if (_placeCommasBeforeListItems == value) return;
				_placeCommasBeforeListItems = value;
				OnPropertyChanged(nameof(PlaceCommasBeforeListItems));
			}
		}

		private CommaAlignment _commaAlignment = CommaAlignment.ToList;
		public CommaAlignment CommaAlignment
		{
			get => _commaAlignment;
			set
			{
				if (_commaAlignment == value) return;
				_commaAlignment = value;
				OnPropertyChanged(nameof(CommaAlignment));
			}
		}

		/// <summary>
		/// The CASE block: the new-line flags and AlignCaseElseToWhen all default to true.
		/// </summary>
		private bool _placeCaseExpressionOnNewLine = true;
		public bool PlaceCaseExpressionOnNewLine
		{
			get => _placeCaseExpressionOnNewLine;
			set
			{
				if (_placeCaseExpressionOnNewLine == value) return;
				_placeCaseExpressionOnNewLine = value;
				OnPropertyChanged(nameof(PlaceCaseExpressionOnNewLine));
			}
		}

		private bool _placeCaseEndOnNewLine = true;
		public bool PlaceCaseEndOnNewLine
		{
			get => _placeCaseEndOnNewLine;
			set
			{
				if (_placeCaseEndOnNewLine == value) return;
				_placeCaseEndOnNewLine = value;
				OnPropertyChanged(nameof(PlaceCaseEndOnNewLine));
			}
		}

		private bool _placeCaseElseOnNewLine = true;
		public bool PlaceCaseElseOnNewLine
		{
			get => _placeCaseElseOnNewLine;
			set
			{
				if (_placeCaseElseOnNewLine == value) return;
				_placeCaseElseOnNewLine = value;
				OnPropertyChanged(nameof(PlaceCaseElseOnNewLine));
			}
		}

		private bool _alignCaseElseToWhen = true;
		public bool AlignCaseElseToWhen
		{
			get => _alignCaseElseToWhen;
			set
			{
				if (_alignCaseElseToWhen == value) return;
				_alignCaseElseToWhen = value;
				OnPropertyChanged(nameof(AlignCaseElseToWhen));
			}
		}

		/// <summary>
		/// The property name and the enum type name are arranged differently here
		/// (PlaceCaseFirstWhenOnNewLine versus CasePlaceFirstWhenOnNewLine). PropertyChanged
		/// carries the property name. Defaults to Always.
		/// </summary>
		private CasePlaceFirstWhenOnNewLine _placeCaseFirstWhenOnNewLine = CasePlaceFirstWhenOnNewLine.Always;
		public CasePlaceFirstWhenOnNewLine PlaceCaseFirstWhenOnNewLine
		{
			get => _placeCaseFirstWhenOnNewLine;
			set
			{
				if (_placeCaseFirstWhenOnNewLine == value) return;
				_placeCaseFirstWhenOnNewLine = value;
				OnPropertyChanged(nameof(PlaceCaseFirstWhenOnNewLine));
			}
		}

		/// <summary>
		/// Both CASE alignment enums default to Tabbed, and CaseEndAlignment below defaults to
		/// ToCase.
		/// </summary>
		private CaseExpressionAlignment _caseExpressionAlignment = CaseExpressionAlignment.Tabbed;
		public CaseExpressionAlignment CaseExpressionAlignment
		{
			get => _caseExpressionAlignment;
			set
			{
				if (_caseExpressionAlignment == value) return;
				_caseExpressionAlignment = value;
				OnPropertyChanged(nameof(CaseExpressionAlignment));
			}
		}

		private CaseWhenElseAlignment _caseWhenElseAlignment = CaseWhenElseAlignment.Tabbed;
		public CaseWhenElseAlignment CaseWhenElseAlignment
		{
			get => _caseWhenElseAlignment;
			set
			{
				if (_caseWhenElseAlignment == value) return;
				_caseWhenElseAlignment = value;
				OnPropertyChanged(nameof(CaseWhenElseAlignment));
			}
		}

		private CaseEndAlignment _caseEndAlignment = CaseEndAlignment.ToCase;
		public CaseEndAlignment CaseEndAlignment
		{
			get => _caseEndAlignment;
			set
			{
				if (_caseEndAlignment == value) return;
				_caseEndAlignment = value;
				OnPropertyChanged(nameof(CaseEndAlignment));
			}
		}

		/// <summary>
		/// Defaults to false. The threshold below is a separate int that keeps its value whether or
		/// not collapsing is switched on.
		/// </summary>
		private bool _collapseCaseExpressionIfShort = false;
		public bool CollapseCaseExpressionIfShort
		{
			get => _collapseCaseExpressionIfShort;
			set
			{
				if (_collapseCaseExpressionIfShort == value) return;
				_collapseCaseExpressionIfShort = value;
				OnPropertyChanged(nameof(CollapseCaseExpressionIfShort));
			}
		}

		/// <summary>
		/// Defaults to 78, the same number as WrapColumn and the four
		/// CollapseIfShort...CharacterCount settings. Each is its own field, so changing WrapColumn
		/// does not move any threshold. Any int, including 0 or a negative number, is stored
		/// unchecked.
		/// </summary>
		private int _collapseCaseIfShortCharacterCount = 78;
		public int CollapseCaseIfShortCharacterCount
		{
			get => _collapseCaseIfShortCharacterCount;
			set
			{
				if (_collapseCaseIfShortCharacterCount == value) return;
				_collapseCaseIfShortCharacterCount = value;
				OnPropertyChanged(nameof(CollapseCaseIfShortCharacterCount));
			}
		}

		private bool _preferBreakBeforeThenKeyword = false;
		public bool PreferBreakBeforeThenKeyword
		{
			get => _preferBreakBeforeThenKeyword;
			set
			{
				if (_preferBreakBeforeThenKeyword == value) return;
				_preferBreakBeforeThenKeyword = value;
				OnPropertyChanged(nameof(PreferBreakBeforeThenKeyword));
			}
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		private bool _indentListItems = false;
		public bool IndentListItems
		{
			get => _indentListItems;
			set
			{
				if (_indentListItems == value) return;
				_indentListItems = value;
				OnPropertyChanged(nameof(IndentListItems));
			}
		}

		/// <summary>
		/// Defaults to 0. There is no range check, so negative values are stored as given.
		/// </summary>
		private int _clauseIndentation = 0;
		public int ClauseIndentation
		{
			get => _clauseIndentation;
			set
			{
				if (_clauseIndentation == value) return;
				_clauseIndentation = value;
				OnPropertyChanged(nameof(ClauseIndentation));
			}
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		private bool _indentDdlClauses = false;
		public bool IndentDdlClauses
		{
			get => _indentDdlClauses;
			set
			{
				if (_indentDdlClauses == value) return;
				_indentDdlClauses = value;
				OnPropertyChanged(nameof(IndentDdlClauses));
			}
		}

		/// <summary>
		/// The vertical-alignment switches all default to false and are independent of each other.
		/// </summary>
		private bool _verticallyAlignListItemComments = false;
		public bool VerticallyAlignListItemComments
		{
			get => _verticallyAlignListItemComments;
			set
			{
				if (_verticallyAlignListItemComments == value) return;
				_verticallyAlignListItemComments = value;
				OnPropertyChanged(nameof(VerticallyAlignListItemComments));
			}
		}

		private bool _verticallyAlignAliases = false;
		public bool VerticallyAlignAliases
		{
			get => _verticallyAlignAliases;
			set
			{
				if (_verticallyAlignAliases == value) return;
				_verticallyAlignAliases = value;
				OnPropertyChanged(nameof(VerticallyAlignAliases));
			}
		}

		private bool _verticallyAlignClauseItems = false;
		public bool VerticallyAlignClauseItems
		{
			get => _verticallyAlignClauseItems;
			set
			{
				if (_verticallyAlignClauseItems == value) return;
				_verticallyAlignClauseItems = value;
				OnPropertyChanged(nameof(VerticallyAlignClauseItems));
			}
		}

		private bool _verticallyAlignListItems = false;
		public bool VerticallyAlignListItems
		{
			get => _verticallyAlignListItems;
			set
			{
				if (_verticallyAlignListItems == value) return;
				_verticallyAlignListItems = value;
				OnPropertyChanged(nameof(VerticallyAlignListItems));
			}
		}

		private bool _verticallyAlignColumnDefinitions = false;
		public bool VerticallyAlignColumnDefinitions
		{
			get => _verticallyAlignColumnDefinitions;
			set
			{
				if (_verticallyAlignColumnDefinitions == value) return;
				_verticallyAlignColumnDefinitions = value;
				OnPropertyChanged(nameof(VerticallyAlignColumnDefinitions));
			}
		}

		private bool _verticallyAlignDataTypes = false;
		public bool VerticallyAlignDataTypes
		{
			get => _verticallyAlignDataTypes;
			set
			{
				if (_verticallyAlignDataTypes == value) return;
				_verticallyAlignDataTypes = value;
				OnPropertyChanged(nameof(VerticallyAlignDataTypes));
			}
		}

		private bool _verticallyAlignComparisonOperators = false;
		public bool VerticallyAlignComparisonOperators
		{
			get => _verticallyAlignComparisonOperators;
			set
			{
				if (_verticallyAlignComparisonOperators == value) return;
				_verticallyAlignComparisonOperators = value;
				OnPropertyChanged(nameof(VerticallyAlignComparisonOperators));
			}
		}


		/// <summary>
		/// Of the four collapse switches, only CollapseShortDdlStatements defaults to true. Each
		/// pairs by name with a CollapseIfShort...CharacterCount threshold further down, but this
		/// class does not link them.
		/// </summary>
		private bool _collapseShortSubqueries = false;
		public bool CollapseShortSubqueries
		{
			get => _collapseShortSubqueries;
			set
			{
				if (_collapseShortSubqueries == value) return;
				_collapseShortSubqueries = value;
				OnPropertyChanged(nameof(CollapseShortSubqueries));
			}
		}

		private bool _collapseShortDmlStatements = false;
		public bool CollapseShortDmlStatements
		{
			get => _collapseShortDmlStatements;
			set
			{
				if (_collapseShortDmlStatements == value) return;
				_collapseShortDmlStatements = value;
				OnPropertyChanged(nameof(CollapseShortDmlStatements));
			}
		}

		private bool _collapseShortDdlStatements = true;
		public bool CollapseShortDdlStatements
		{
			get => _collapseShortDdlStatements;
			set
			{
				if (_collapseShortDdlStatements == value) return;
				_collapseShortDdlStatements = value;
				OnPropertyChanged(nameof(CollapseShortDdlStatements));
			}
		}

		private bool _collapseShortControlFlowStatements = false;
		public bool CollapseShortControlFlowStatements
		{
			get => _collapseShortControlFlowStatements;
			set
			{
				if (_collapseShortControlFlowStatements == value) return;
				_collapseShortControlFlowStatements = value;
				OnPropertyChanged(nameof(CollapseShortControlFlowStatements));
			}
		}

		/// <summary>
		/// Both empty-line counts default to 1 and accept any int, including 0 or a negative
		/// number, with no validation.
		/// </summary>
		private int _numberOfEmptyLinesBetweenStatements = 1;
		public int NumberOfEmptyLinesBetweenStatements
		{
			get => _numberOfEmptyLinesBetweenStatements;
			set
			{
				if (_numberOfEmptyLinesBetweenStatements == value) return;
				_numberOfEmptyLinesBetweenStatements = value;
				OnPropertyChanged(nameof(NumberOfEmptyLinesBetweenStatements));
			}
		}

		private int _numberOfEmptyLinesAfterBatchSeparator = 1;
		public int NumberOfEmptyLinesAfterBatchSeparator
		{
			get => _numberOfEmptyLinesAfterBatchSeparator;
			set
			{
				if (_numberOfEmptyLinesAfterBatchSeparator == value) return;
				_numberOfEmptyLinesAfterBatchSeparator = value;
				OnPropertyChanged(nameof(NumberOfEmptyLinesAfterBatchSeparator));
			}
		}

		/// <summary>
		/// There is no initializer, so the field is null until the constructor's reflection loop
		/// replaces it. The same holds for SpacesAroundInPredicateContents,
		/// SpacesAroundFunctionCallArguments and SpacesAroundCommas.
		/// </summary>
		private BeforeAndAfter _spacesAroundParenthesesContents;
		public BeforeAndAfter SpacesAroundParenthesesContents
		{
			get => _spacesAroundParenthesesContents;
			set
			{
				// ReferenceEquals decides change here. Assigning a distinct BeforeAndAfter with
				// identical contents still raises PropertyChanged, while mutating the current
				// instance in place raises nothing from this class. An explicit null after
				// construction is kept, because the constructor's fill-in runs only once.
				if (ReferenceEquals(_spacesAroundParenthesesContents, value)) return;
				_spacesAroundParenthesesContents = value;
				OnPropertyChanged(nameof(SpacesAroundParenthesesContents));
			}
		}

		/// <summary>
		/// Left null by its declaration and filled by the constructor.
		/// </summary>
		private BeforeAndAfter _spacesAroundInPredicateContents;
		public BeforeAndAfter SpacesAroundInPredicateContents
		{
			get => _spacesAroundInPredicateContents;
			set
			{
				if (ReferenceEquals(_spacesAroundInPredicateContents, value)) return;
				_spacesAroundInPredicateContents = value;
				OnPropertyChanged(nameof(SpacesAroundInPredicateContents));
			}
		}

		/// <summary>
		/// Initialized with new BeforeAndAfter(true), so it is non-null before the constructor body
		/// runs and the constructor leaves it as is.
		/// </summary>
		private BeforeAndAfter _spacesAroundParentheses = new BeforeAndAfter(true);
		public BeforeAndAfter SpacesAroundParentheses
		{
			get => _spacesAroundParentheses;
			set
			{
				if (ReferenceEquals(_spacesAroundParentheses, value)) return;
				_spacesAroundParentheses = value;
				OnPropertyChanged(nameof(SpacesAroundParentheses));
			}
		}

		/// <summary>
		/// Initialized through the two-argument constructor with (false, true), so the
		/// constructor's fill-in skips it as well.
		/// </summary>
		private BeforeAndAfter _spacesAroundFunctionCalls = new BeforeAndAfter(false, true);
		public BeforeAndAfter SpacesAroundFunctionCalls
		{
			get => _spacesAroundFunctionCalls;
			set
			{
				if (ReferenceEquals(_spacesAroundFunctionCalls, value)) return;
				_spacesAroundFunctionCalls = value;
				OnPropertyChanged(nameof(SpacesAroundFunctionCalls));
			}
		}

		/// <summary>
		/// Left null here and filled by the constructor with new BeforeAndAfter(false).
		/// </summary>
		private BeforeAndAfter _spacesAroundFunctionCallArguments;
		public BeforeAndAfter SpacesAroundFunctionCallArguments
		{
			get => _spacesAroundFunctionCallArguments;
			set
			{
				if (ReferenceEquals(_spacesAroundFunctionCallArguments, value)) return;
				_spacesAroundFunctionCallArguments = value;
				OnPropertyChanged(nameof(SpacesAroundFunctionCallArguments));
			}
		}

		/// <summary>
		/// Both operator spacing settings start from new BeforeAndAfter(true) and are not touched
		/// by the constructor's loop.
		/// </summary>
		private BeforeAndAfter _spacesAroundComparisonOperators = new BeforeAndAfter(true);
		public BeforeAndAfter SpacesAroundComparisonOperators
		{
			get => _spacesAroundComparisonOperators;
			set
			{
				if (ReferenceEquals(_spacesAroundComparisonOperators, value)) return;
				_spacesAroundComparisonOperators = value;
				OnPropertyChanged(nameof(SpacesAroundComparisonOperators));
			}
		}

		private BeforeAndAfter _spacesAroundArithmeticOperators = new BeforeAndAfter(true);
		public BeforeAndAfter SpacesAroundArithmeticOperators
		{
			get => _spacesAroundArithmeticOperators;
			set
			{
				if (ReferenceEquals(_spacesAroundArithmeticOperators, value)) return;
				_spacesAroundArithmeticOperators = value;
				OnPropertyChanged(nameof(SpacesAroundArithmeticOperators));
			}
		}

		/// <summary>
		/// Left null here and filled by the constructor.
		/// </summary>
		private BeforeAndAfter _spacesAroundCommas;
		public BeforeAndAfter SpacesAroundCommas
		{
			get => _spacesAroundCommas;
			set
			{
				if (ReferenceEquals(_spacesAroundCommas, value)) return;
				_spacesAroundCommas = value;
				OnPropertyChanged(nameof(SpacesAroundCommas));
			}
		}

		/// <summary>
		/// The field is named after its TabBehaviour type, but the public name is SpacesOrTabs, and
		/// that is the name notifications, CopyFrom and Equals use. Defaults to OnlySpaces.
		/// </summary>
		private TabBehaviour _tabBehaviour = TabBehaviour.OnlySpaces;
		public TabBehaviour SpacesOrTabs
		{
			get => _tabBehaviour;
			set
			{
				if (_tabBehaviour == value) return;
				_tabBehaviour = value;
				OnPropertyChanged(nameof(SpacesOrTabs));
			}
		}

		/// <summary>
		/// Defaults to 4. This is also what GetEditorTabSize returns while EditorTabSize is null,
		/// so on a new instance that method returns 4.
		/// </summary>
		private int _numberOfSpacesInTab = 4;
		public int NumberOfSpacesInTab
		{
			get => _numberOfSpacesInTab;
			set
			{
				if (_numberOfSpacesInTab == value) return;
				_numberOfSpacesInTab = value;
				OnPropertyChanged(nameof(NumberOfSpacesInTab));
			}
		}

		/// <summary>
		/// Defaults to 78, and no range check is applied.
		/// </summary>
		private int _wrapColumn = 78;
		public int WrapColumn
		{
			get => _wrapColumn;
			set
			{
				if (_wrapColumn == value) return;
				_wrapColumn = value;
				OnPropertyChanged(nameof(WrapColumn));
			}
		}


		/// <summary>
		/// The per-kind collapse thresholds (subquery, DML, DDL, control flow) each default to 78
		/// and are stored separately from each other and from WrapColumn.
		/// </summary>
		private int _collapseIfShortSubqueryCharacterCount = 78;
		public int CollapseIfShortSubqueryCharacterCount
		{
			get => _collapseIfShortSubqueryCharacterCount;
			set
			{
				if (_collapseIfShortSubqueryCharacterCount == value) return;
				_collapseIfShortSubqueryCharacterCount = value;
				OnPropertyChanged(nameof(CollapseIfShortSubqueryCharacterCount));
			}
		}

		private int _collapseIfShortDmlCharacterCount = 78;
		public int CollapseIfShortDmlCharacterCount
		{
			get => _collapseIfShortDmlCharacterCount;
			set
			{
				if (_collapseIfShortDmlCharacterCount == value) return;
				_collapseIfShortDmlCharacterCount = value;
				OnPropertyChanged(nameof(CollapseIfShortDmlCharacterCount));
			}
		}

		private int _collapseIfShortDdlCharacterCount = 78;
		public int CollapseIfShortDdlCharacterCount
		{
			get => _collapseIfShortDdlCharacterCount;
			set
			{
				if (_collapseIfShortDdlCharacterCount == value) return;
				_collapseIfShortDdlCharacterCount = value;
				OnPropertyChanged(nameof(CollapseIfShortDdlCharacterCount));
			}
		}

		private int _collapseIfShortControlFlowCharacterCount = 78;
		public int CollapseIfShortControlFlowCharacterCount
		{
			get => _collapseIfShortControlFlowCharacterCount;
			set
			{
				if (_collapseIfShortControlFlowCharacterCount == value) return;
				_collapseIfShortControlFlowCharacterCount = value;
				OnPropertyChanged(nameof(CollapseIfShortControlFlowCharacterCount));
			}
		}

		/// <summary>
		/// Defaults to false. WrapLongLines below defaults to true.
		/// </summary>
		private bool _alignToTab = false;
		public bool AlignToTab
		{
			get => _alignToTab;
			set
			{
				if (_alignToTab == value) return;
				_alignToTab = value;
				OnPropertyChanged(nameof(AlignToTab));
			}
		}

		private bool _wrapLongLines = true;
		public bool WrapLongLines
		{
			get => _wrapLongLines;
			set
			{
				if (_wrapLongLines == value) return;
				_wrapLongLines = value;
				OnPropertyChanged(nameof(WrapLongLines));
			}
		}

		/// <summary>
		/// The BreakType settings start with ChopIfLong for constraint columns and function
		/// arguments. The opening-parenthesis and parenthesised-expression break types that follow
		/// all start at Never.
		/// </summary>
		private BreakType _constraintColumnsBreakType = BreakType.ChopIfLong;
		public BreakType ConstraintColumnsBreakType
		{
			get => _constraintColumnsBreakType;
			set
			{
				if (_constraintColumnsBreakType == value) return;
				_constraintColumnsBreakType = value;
				OnPropertyChanged(nameof(ConstraintColumnsBreakType));
			}
		}

		private BreakType _functionArgumentsBreakType = BreakType.ChopIfLong;
		public BreakType FunctionArgumentsBreakType
		{
			get => _functionArgumentsBreakType;
			set
			{
				if (_functionArgumentsBreakType == value) return;
				_functionArgumentsBreakType = value;
				OnPropertyChanged(nameof(FunctionArgumentsBreakType));
			}
		}

		private BreakType _openingParenthesisBreakType = BreakType.Never;
		public BreakType OpeningParenthesisBreakType
		{
			get => _openingParenthesisBreakType;
			set
			{
				if (_openingParenthesisBreakType == value) return;
				_openingParenthesisBreakType = value;
				OnPropertyChanged(nameof(OpeningParenthesisBreakType));
			}
		}

		/// <summary>
		/// Each CreateAlter, InValues and CTE variant below keeps its own BreakType field, so
		/// setting the general OpeningParenthesisBreakType leaves them unchanged.
		/// </summary>
		private BreakType _createAlterOpeningParenthesisBreakType = BreakType.Never;
		public BreakType CreateAlterOpeningParenthesisBreakType
		{
			get => _createAlterOpeningParenthesisBreakType;
			set
			{
				if (_createAlterOpeningParenthesisBreakType == value) return;
				_createAlterOpeningParenthesisBreakType = value;
				OnPropertyChanged(nameof(CreateAlterOpeningParenthesisBreakType));
			}
		}

		private BreakType _inValuesOpeningParenthesisBreakType = BreakType.Never;
		public BreakType InValuesOpeningParenthesisBreakType
		{
			get => _inValuesOpeningParenthesisBreakType;
			set
			{
				if (_inValuesOpeningParenthesisBreakType == value) return;
				_inValuesOpeningParenthesisBreakType = value;
				OnPropertyChanged(nameof(InValuesOpeningParenthesisBreakType));
			}
		}

		private BreakType _cteColumnsOpeningParenthesisBreakType = BreakType.Never;
		public BreakType CteColumnsOpeningParenthesisBreakType
		{
			get => _cteColumnsOpeningParenthesisBreakType;
			set
			{
				if (_cteColumnsOpeningParenthesisBreakType == value) return;
				_cteColumnsOpeningParenthesisBreakType = value;
				OnPropertyChanged(nameof(CteColumnsOpeningParenthesisBreakType));
			}
		}

		private BreakType _cteContentsOpeningParenthesisBreakType = BreakType.Never;
		public BreakType CteContentsOpeningParenthesisBreakType
		{
			get => _cteContentsOpeningParenthesisBreakType;
			set
			{
				if (_cteContentsOpeningParenthesisBreakType == value) return;
				_cteContentsOpeningParenthesisBreakType = value;
				OnPropertyChanged(nameof(CteContentsOpeningParenthesisBreakType));
			}
		}

		/// <summary>
		/// General, CreateAlter and CteContents parenthesised-expression break types, all starting
		/// at Never.
		/// </summary>
		private BreakType _parenthesisedExpressionBreakType = BreakType.Never;
		public BreakType ParenthesisedExpressionBreakType
		{
			get => _parenthesisedExpressionBreakType;
			set
			{
				if (_parenthesisedExpressionBreakType == value) return;
				_parenthesisedExpressionBreakType = value;
				OnPropertyChanged(nameof(ParenthesisedExpressionBreakType));
			}
		}

		private BreakType _createAlterParenthesisedExpressionBreakType = BreakType.Never;
		public BreakType CreateAlterParenthesisedExpressionBreakType
		{
			get => _createAlterParenthesisedExpressionBreakType;
			set
			{
				if (_createAlterParenthesisedExpressionBreakType == value) return;
				_createAlterParenthesisedExpressionBreakType = value;
				OnPropertyChanged(nameof(CreateAlterParenthesisedExpressionBreakType));
			}
		}

		private BreakType _cteContentsParenthesisedExpressionBreakType = BreakType.Never;
		public BreakType CteContentsParenthesisedExpressionBreakType
		{
			get => _cteContentsParenthesisedExpressionBreakType;
			set
			{
				if (_cteContentsParenthesisedExpressionBreakType == value) return;
				_cteContentsParenthesisedExpressionBreakType = value;
				OnPropertyChanged(nameof(CteContentsParenthesisedExpressionBreakType));
			}
		}

		/// <summary>
		/// Obsolete, defaulting to ChopAlways. Reflection still copies and compares it alongside
		/// JoinConditionBreakType, which starts at Never.
		/// </summary>
		[Obsolete]
		private BreakType _joinBreakType = BreakType.ChopAlways;
		[Obsolete]
		public BreakType JoinBreakType
		{
			get => _joinBreakType;
			set
			{
				if (_joinBreakType == value) return;
				_joinBreakType = value;
				OnPropertyChanged(nameof(JoinBreakType));
			}
		}

		private BreakType _joinConditionBreakType = BreakType.Never;
		public BreakType JoinConditionBreakType
		{
			get => _joinConditionBreakType;
			set
			{
				if (_joinConditionBreakType == value) return;
				_joinConditionBreakType = value;
				OnPropertyChanged(nameof(JoinConditionBreakType));
			}
		}

		/// <summary>
		/// The join placement flags all default to false.
		/// </summary>
		private bool _placeJoinTableOnNewLine = false;
		public bool PlaceJoinTableOnNewLine
		{
			get => _placeJoinTableOnNewLine;
			set
			{
				if (_placeJoinTableOnNewLine == value) return;
				_placeJoinTableOnNewLine = value;
				OnPropertyChanged(nameof(PlaceJoinTableOnNewLine));
			}
		}

		private bool _placeJoinOnKeywordOnANewLine = false;
		public bool PlaceJoinOnKeywordOnANewLine
		{
			get => _placeJoinOnKeywordOnANewLine;
			set
			{
				if (_placeJoinOnKeywordOnANewLine == value) return;
				_placeJoinOnKeywordOnANewLine = value;
				OnPropertyChanged(nameof(PlaceJoinOnKeywordOnANewLine));
			}
		}

		private bool _indentJoinTable = false;
		public bool IndentJoinTable
		{
			get => _indentJoinTable;
			set
			{
				if (_indentJoinTable == value) return;
				_indentJoinTable = value;
				OnPropertyChanged(nameof(IndentJoinTable));
			}
		}

		private bool _insertEmptyLineBetweenJoins = false;
		public bool InsertEmptyLineBetweenJoins
		{
			get => _insertEmptyLineBetweenJoins;
			set
			{
				if (_insertEmptyLineBetweenJoins == value) return;
				_insertEmptyLineBetweenJoins = value;
				OnPropertyChanged(nameof(InsertEmptyLineBetweenJoins));
			}
		}

		/// <summary>
		/// Defaults to ChopAlways. BreakOnConstraints below defaults to true.
		/// </summary>
		private BreakType _booleanOperatorBreakType = BreakType.ChopAlways;
		public BreakType BooleanOperatorBreakType
		{
			get => _booleanOperatorBreakType;
			set
			{
				if (_booleanOperatorBreakType == value) return;
				_booleanOperatorBreakType = value;
				OnPropertyChanged(nameof(BooleanOperatorBreakType));
			}
		}

		private bool _breakOnConstraints = true;
		public bool BreakOnConstraints
		{
			get => _breakOnConstraints;
			set
			{
				if (_breakOnConstraints == value) return;
				_breakOnConstraints = value;
				OnPropertyChanged(nameof(BreakOnConstraints));
			}
		}

		/// <summary>
		/// The first list item and later list items have separate break types: Never and ChopAlways
		/// by default.
		/// </summary>
		private BreakType _firstListItemBreakType = BreakType.Never;
		public BreakType FirstListItemBreakType
		{
			get => _firstListItemBreakType;
			set
			{
				if (_firstListItemBreakType == value) return;
				_firstListItemBreakType = value;
				OnPropertyChanged(nameof(FirstListItemBreakType));
			}
		}

		private BreakType _subsequentListItemsBreakType = BreakType.ChopAlways;
		public BreakType SubsequentListItemsBreakType
		{
			get => _subsequentListItemsBreakType;
			set
			{
				if (_subsequentListItemsBreakType == value) return;
				_subsequentListItemsBreakType = value;
				OnPropertyChanged(nameof(SubsequentListItemsBreakType));
			}
		}

		/// <summary>
		/// Both IN-values break types default to SimpleWrap and are independent of the general
		/// list-item pair above.
		/// </summary>
		private BreakType _inValuesFirstItemBreakType = BreakType.SimpleWrap;
		public BreakType InValuesFirstItemBreakType
		{
			get => _inValuesFirstItemBreakType;
			set
			{
				if (_inValuesFirstItemBreakType == value) return;
				_inValuesFirstItemBreakType = value;
				OnPropertyChanged(nameof(InValuesFirstItemBreakType));
			}
		}

		private BreakType _inValuesSubsequentListItemsBreakType = BreakType.SimpleWrap;
		public BreakType InValuesSubsequentListItemsBreakType
		{
			get => _inValuesSubsequentListItemsBreakType;
			set
			{
				if (_inValuesSubsequentListItemsBreakType == value) return;
				_inValuesSubsequentListItemsBreakType = value;
				OnPropertyChanged(nameof(InValuesSubsequentListItemsBreakType));
			}
		}

		/// <summary>
		/// The spelling "Defintion" is part of the public property name, so it is the exact string
		/// raised in PropertyChanged. Renaming it changes what listeners receive. Defaults to
		/// ChopIfLongOrMultipleItems.
		/// </summary>
		private BreakType _firstCreateAlterDefintionBreakType = BreakType.ChopIfLongOrMultipleItems;
		public BreakType FirstCreateAlterDefintionBreakType
		{
			get => _firstCreateAlterDefintionBreakType;
			set
			{
				if (_firstCreateAlterDefintionBreakType == value) return;
				_firstCreateAlterDefintionBreakType = value;
				OnPropertyChanged(nameof(FirstCreateAlterDefintionBreakType));
			}
		}

		/// <summary>
		/// Obsolete, defaulting to false. It is still copied and compared by reflection,
		/// independently of FirstCreateAlterDefintionBreakType.
		/// </summary>
		[Obsolete]
		private bool _createTableBreakBeforeFirstListItem = false;
		[Obsolete]
		public bool CreateTableBreakBeforeFirstListItem
		{
			get => _createTableBreakBeforeFirstListItem;
			set
			{
				if (_createTableBreakBeforeFirstListItem == value) return;
				_createTableBreakBeforeFirstListItem = value;
				OnPropertyChanged(nameof(CreateTableBreakBeforeFirstListItem));
			}
		}

		/// <summary>
		/// All four casing settings default to LeaveAsIs and are stored separately.
		/// </summary>
		private Casing _reservedKeywordsCasing = Casing.LeaveAsIs;
		public Casing ReservedKeywordsCasing
		{
			get => _reservedKeywordsCasing;
			set
			{
				if (_reservedKeywordsCasing == value) return;
				_reservedKeywordsCasing = value;
				OnPropertyChanged(nameof(ReservedKeywordsCasing));
			}
		}

		private Casing _builtInFunctionCasing = Casing.LeaveAsIs;
		public Casing BuiltInFunctionCasing
		{
			get => _builtInFunctionCasing;
			set
			{
				if (_builtInFunctionCasing == value) return;
				_builtInFunctionCasing = value;
				OnPropertyChanged(nameof(BuiltInFunctionCasing));
			}
		}
		private Casing _builtInDataTypeCasing = Casing.LeaveAsIs;
		public Casing BuiltInDataTypeCasing
		{
			get => _builtInDataTypeCasing;
			set
			{
				if (_builtInDataTypeCasing == value) return;
				_builtInDataTypeCasing = value;
				OnPropertyChanged(nameof(BuiltInDataTypeCasing));
			}
		}

		private Casing _globalVariablesCasing = Casing.LeaveAsIs;
		public Casing GlobalVariablesCasing
		{
			get => _globalVariablesCasing;
			set
			{
				if (_globalVariablesCasing == value) return;
				_globalVariablesCasing = value;
				OnPropertyChanged(nameof(GlobalVariablesCasing));
			}
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		private bool _useObjectDefinitionCase = false;
		public bool UseObjectDefinitionCase
		{
			get => _useObjectDefinitionCase;
			set
			{
				if (_useObjectDefinitionCase == value) return;
				_useObjectDefinitionCase = value;
				OnPropertyChanged(nameof(UseObjectDefinitionCase));
			}
		}

		/// <summary>
		/// The break-preference flags default to false for the CTE name and the AS keyword, and to
		/// true for the condition operator.
		/// </summary>
		private bool _preferBreakBeforeCteName = false;
		public bool PreferBreakBeforeCteName
		{
			get => _preferBreakBeforeCteName;
			set
			{
				if (_preferBreakBeforeCteName == value) return;
				_preferBreakBeforeCteName = value;
				OnPropertyChanged(nameof(PreferBreakBeforeCteName));
			}
		}

		private bool _preferBreakBeforeAsKeyword = false;
		public bool PreferBreakBeforeAsKeyword
		{
			get => _preferBreakBeforeAsKeyword;
			set
			{
				if (_preferBreakBeforeAsKeyword == value) return;
				_preferBreakBeforeAsKeyword = value;
				OnPropertyChanged(nameof(PreferBreakBeforeAsKeyword));
			}
		}

		private bool _preferBreakBeforeConditionOperator = true;
		public bool PreferBreakBeforeConditionOperator
		{
			get => _preferBreakBeforeConditionOperator;
			set
			{
				if (_preferBreakBeforeConditionOperator == value) return;
				_preferBreakBeforeConditionOperator = value;
				OnPropertyChanged(nameof(PreferBreakBeforeConditionOperator));
			}
		}

		/// <summary>
		/// Both TOP row-filter new-line flags default to false and are independent.
		/// </summary>
		private bool _newLineAfterTopRowFilter = false;
		public bool NewLineAfterTopRowFilter
		{
			get => _newLineAfterTopRowFilter;
			set
			{
				if (_newLineAfterTopRowFilter == value) return;
				_newLineAfterTopRowFilter = value;
				OnPropertyChanged(nameof(NewLineAfterTopRowFilter));
			}
		}

		private bool _newLineBeforeTopRowFilter = false;
		public bool NewLineBeforeTopRowFilter
		{
			get => _newLineBeforeTopRowFilter;
			set
			{
				if (_newLineBeforeTopRowFilter == value) return;
				_newLineBeforeTopRowFilter = value;
				OnPropertyChanged(nameof(NewLineBeforeTopRowFilter));
			}
		}


		/// <summary>
		/// Defaults to false.
		/// </summary>
		private bool _newLineForCorrelatedTableSource = false;
		public bool NewLineForCorrelatedTableSource
		{
			get => _newLineForCorrelatedTableSource;
			set
			{
				if (_newLineForCorrelatedTableSource == value) return;
				_newLineForCorrelatedTableSource = value;
				OnPropertyChanged(nameof(NewLineForCorrelatedTableSource));
			}
		}

		/// <summary>
		/// Both assignment break flags default to true.
		/// </summary>
		private bool _breakAssignmentIfLong = true;
		public bool BreakAssignmentIfLong
		{
			get => _breakAssignmentIfLong;
			set
			{
				if (_breakAssignmentIfLong == value) return;
				_breakAssignmentIfLong = value;
				OnPropertyChanged(nameof(BreakAssignmentIfLong));
			}
		}

		private bool _preferBreakBeforeEquals = true;
		public bool PreferBreakBeforeEquals
		{
			get => _preferBreakBeforeEquals;
			set
			{
				if (_preferBreakBeforeEquals == value) return;
				_preferBreakBeforeEquals = value;
				OnPropertyChanged(nameof(PreferBreakBeforeEquals));
			}
		}


		/// <summary>
		/// The between-statements and within-statements preserve flags are separate and both start
		/// false.
		/// </summary>
		private bool _preserveLineSpacingBetweenStatements = false;
		public bool PreserveLineSpacingBetweenStatements
		{
			get => _preserveLineSpacingBetweenStatements;
			set
			{
				if (_preserveLineSpacingBetweenStatements == value) return;
				_preserveLineSpacingBetweenStatements = value;
				OnPropertyChanged(nameof(PreserveLineSpacingBetweenStatements));
			}
		}

		private bool _preserveLineSpacingWithinStatements = false;
		public bool PreserveLineSpacingWithinStatements
		{
			get => _preserveLineSpacingWithinStatements;
			set
			{
				if (_preserveLineSpacingWithinStatements == value) return;
				_preserveLineSpacingWithinStatements = value;
				OnPropertyChanged(nameof(PreserveLineSpacingWithinStatements));
			}
		}

		/// <summary>
		/// The spacing flags default to false. SemicolonWhitespace below defaults to None.
		/// </summary>
		private bool _spaceBeforeUnits = false;
		public bool SpaceBeforeUnits
		{
			get => _spaceBeforeUnits;
			set
			{
				if (_spaceBeforeUnits == value) return;
				_spaceBeforeUnits = value;
				OnPropertyChanged(nameof(SpaceBeforeUnits));
			}
		}

		private bool _spaceInsideEmptyParentheses = false;
		public bool SpaceInsideEmptyParentheses
		{
			get => _spaceInsideEmptyParentheses;
			set
			{
				if (_spaceInsideEmptyParentheses == value) return;
				_spaceInsideEmptyParentheses = value;
				OnPropertyChanged(nameof(SpaceInsideEmptyParentheses));
			}
		}

		private bool _spaceBetweenDataTypeAndParameters = false;
		public bool SpaceBetweenDataTypeAndParameters
		{
			get => _spaceBetweenDataTypeAndParameters;
			set
			{
				if (_spaceBetweenDataTypeAndParameters == value) return;
				_spaceBetweenDataTypeAndParameters = value;
				OnPropertyChanged(nameof(SpaceBetweenDataTypeAndParameters));
			}
		}

		private SemicolonWhitespace _semicolonWhitespace = SemicolonWhitespace.None;
		public SemicolonWhitespace SemicolonWhitespace
		{
			get => _semicolonWhitespace;
			set
			{
				if (_semicolonWhitespace == value) return;
				_semicolonWhitespace = value;
				OnPropertyChanged(nameof(SemicolonWhitespace));
			}
		}

		/// <summary>
		/// Obsolete, defaulting to false, and still carried through CopyFrom and Equals by
		/// reflection.
		/// </summary>
		[Obsolete]
		private bool _useGlobalListOptionsForDmlStatements = false;
		[Obsolete]
		public bool UseGlobalListOptionsForDmlStatements
		{
			get => _useGlobalListOptionsForDmlStatements;
			set
			{
				if (_useGlobalListOptionsForDmlStatements == value) return;
				_useGlobalListOptionsForDmlStatements = value;
				OnPropertyChanged(nameof(UseGlobalListOptionsForDmlStatements));
			}
		}

		/// <summary>
		/// The first-item break types for FROM, WHERE and GROUP BY/ORDER BY each default to Never.
		/// </summary>
		private BreakType _fromClauseFirstItemBreakType = BreakType.Never;
		public BreakType FromClauseFirstItemBreakType
		{
			get => _fromClauseFirstItemBreakType;
			set
			{
				if (_fromClauseFirstItemBreakType == value) return;
				_fromClauseFirstItemBreakType = value;
				OnPropertyChanged(nameof(FromClauseFirstItemBreakType));
			}
		}

		private BreakType _whereClauseFirstItemBreakType = BreakType.Never;
		public BreakType WhereClauseFirstItemBreakType
		{
			get => _whereClauseFirstItemBreakType;
			set
			{
				if (_whereClauseFirstItemBreakType == value) return;
				_whereClauseFirstItemBreakType = value;
				OnPropertyChanged(nameof(WhereClauseFirstItemBreakType));
			}
		}

		private BreakType _groupByOrderByFirstItemBreakType = BreakType.Never;
		public BreakType GroupByOrderByFirstItemBreakType
		{
			get => _groupByOrderByFirstItemBreakType;
			set
			{
				if (_groupByOrderByFirstItemBreakType == value) return;
				_groupByOrderByFirstItemBreakType = value;
				OnPropertyChanged(nameof(GroupByOrderByFirstItemBreakType));
			}
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		private bool _preferBreakBeforeInsertTable = false;
		public bool PreferBreakBeforeInsertTable
		{
			get => _preferBreakBeforeInsertTable;
			set
			{
				if (_preferBreakBeforeInsertTable == value) return;
				_preferBreakBeforeInsertTable = value;
				OnPropertyChanged(nameof(PreferBreakBeforeInsertTable));
			}
		}


		/// <summary>
		/// Reflection selects only properties whose declared type is exactly BeforeAndAfter,
		/// including any declared by a derived type. Field initializers have already run, so only
		/// the four properties without an initializer are still null at this point.
		/// </summary>
		public LayoutOptions()
		{
			// Initialize nested options in case the serialiser leaves them blank.
			foreach (var property in GetType().GetProperties().Where(property => property.PropertyType == typeof(BeforeAndAfter)))
			{
				// Example: SpacesAroundCommas is null here and gets a new BeforeAndAfter(false),
				// while SpacesAroundParentheses already holds its initialized instance and is
				// skipped. Each null property receives its own new instance, so none of them share
				// state.
				if (property.GetValue(this, null) == null)
				{
					var beforeAndAfter = new BeforeAndAfter(false);
					// This assignment goes through the property setter and so calls
					// OnPropertyChanged. No handler can be attached during construction, so
					// nothing is notified.
					property.SetValue(this, beforeAndAfter, null);
				}
			}
		}

		/// <summary>
		/// Reflection replaces a hand-written list of assignments, so a new property is copied as
		/// soon as it exists.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not complex in reality")]
		public void CopyFrom(LayoutOptions optionsToCopy)
		{
			// Properties come from this object's runtime type. If optionsToCopy is not an instance
			// of that type, reading a property declared only on the derived type throws.
			foreach (var property in GetType().GetProperties())
			{
				// A null optionsToCopy makes this read throw, because an instance property is read
				// against a null target.
				var propertyValue = property.GetValue(optionsToCopy, null);
				// Reference values such as BeforeAndAfter are assigned, not duplicated, so both
				// instances share those objects afterwards. Each property that differs raises its
				// own PropertyChanged, one at a time in reflection order, so a handler can see a
				// partly copied state.
				property.SetValue(this, propertyValue, null);
			}
		}

		/// <summary>
		/// The copy is shallow. The BeforeAndAfter objects are shared with the original, and the
		/// delegate behind PropertyChanged is copied too, so handlers subscribed to the original
		/// also run for changes made on the clone. Right after cloning, Equals between the two
		/// returns true.
		/// </summary>
		public LayoutOptions Clone()
		{
			return (LayoutOptions)MemberwiseClone();
		}

		/// <summary>
		/// Example: a new instance has EditorTabSize null, so this returns NumberOfSpacesInTab,
		/// which is 4. After EditorTabSize is set to 2, it returns 2 whatever NumberOfSpacesInTab
		/// holds.
		/// </summary>
		public int GetEditorTabSize() => EditorTabSize ?? NumberOfSpacesInTab;

		/// <summary>
		/// A field-like event. Handlers are invoked synchronously on the thread that runs the
		/// setter.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Internal, so code elsewhere in the assembly can raise a notification for a property name
		/// without changing any value.
		/// </summary>
		internal void OnPropertyChanged(string propertyName)
		{
			// The null-conditional call skips raising when nobody is subscribed. The sender is
			// this instance, which for a clone is the clone itself.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Compares property by property, so two instances holding the same settings are equal even
		/// though they are different objects.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// An exact runtime type match is required: an instance of a derived type never equals
			// a plain LayoutOptions, even with identical settings.
			if (obj.GetType() != GetType()) return false;
			return Equals((LayoutOptions)obj);
        }

		/// <summary>
		/// Reached only after the type check above, so other always exposes the same public
		/// properties as this object.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not complex in reality.")]
		private bool Equals(LayoutOptions other)
		{

			// Every public property takes part, including Name, OptionsVersion, the
			// IgnoreDataMember pair and the obsolete settings. Instances differing only in Name
			// are therefore unequal.
			foreach (var property in GetType().GetProperties())
			{
				var value = property.GetValue(this, null);
				var otherValue = property.GetValue(other, null);

				// object.Equals treats two nulls as equal and compares boxed ints, bools and enums
				// by value. For BeforeAndAfter values that are different, non-null objects, the
				// result is decided by BeforeAndAfter's own Equals. The loop returns at the first
				// mismatch.
				if (!object.Equals(value, otherValue))
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// A constant hash stays consistent with Equals whatever property values change. Every
		/// instance gets the same hash, so a hashed collection holding several instances compares a
		/// lookup against each of them with Equals.
		/// </summary>
		public override int GetHashCode() => 0;
	}
}

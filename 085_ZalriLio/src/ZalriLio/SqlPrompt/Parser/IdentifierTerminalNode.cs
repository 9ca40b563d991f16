/*
 * Represents one SQL identifier token in the parse tree and works out which metadata object it
 * names, for resolution and for completion suggestions. The constructor unescapes the text and may
 * record an `owner` identifier taken from a nearby sibling subtree. `ResolveCandidate` sorts the
 * identifier by grammar context: alias definitions, column aliases, override lists,
 * object-or-alias references and owner-qualified names. When none of these settles it,
 * `CheckForDbObject` searches the enclosing scope contributors and then the database. The shared
 * `candidate` field holds the result, and `Candidate`, `RegisterWithCurrentStatement` and
 * `ContributeCandidates` read it. Outside `columnlimitedname` contexts, resolution must run before
 * registration or suggestion can see a candidate.
 */
#region Using

using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Extensions;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.CustomNodes;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

#endregion

namespace ZalriLio.SqlPrompt.Parser
{
    /// <summary>
    /// Identifier leaf that carries its resolved candidate and also serves as a runtime source of
    /// suggestions.
    /// </summary>
    public class IdentifierTerminalNode : TerminalNode, INodeWithCandidate, IRuntimeCandidateSource
    {
        /// <summary>
        /// Cached resolution result; stays null until `ResolveCandidate`, `CheckForDbObject`, the
        /// setter or the lazy getter assigns it.
        /// </summary>
        ICandidate candidate;
        /// <summary>
        /// Qualifying identifier found at construction; when set, children are resolved against its
        /// candidate and dot-style suggestions are offered.
        /// </summary>
        public IdentifierTerminalNode owner;

        internal IdentifierTerminalNode(IToken<int, int> token, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(token, parent, parentState, grammar)
        {
            // Stored unescaped, so `Name` and every comparison against metadata names use the bare
            // identifier text.
            m_Text = SqlGrammar.UnEscapeIdentifier(m_Text);

            IdentifierTerminalNode tempOwner = null;
            // Only when the parent's sibling has node type 23 and is followed by another sibling;
            // the first identifier yielded by walking that next sibling becomes the owner, and the
            // break keeps just that one.
            if ((Parent.Sibling != null) && (Parent.Sibling.NodeType == 23) && (Parent.Sibling.Sibling != null))
            {
                foreach (IdentifierTerminalNode i in Parent.Sibling.Sibling.Walk<IdentifierTerminalNode>())
                {
                    tempOwner = i;
                    owner = tempOwner;
                    break;
                }
            }
        }

        public string Name
        {
            get { return m_Text; }
        }

        public ICandidate Candidate
        {
            get
            {
                // The lazy lookup runs only under a `columnlimitedname` parent. A null result is
                // not cached, so each later read repeats the scope search.
                if (candidate == null)
                {
                    if (Parent.IsNamed("columnlimitedname"))
                    {
                        var pScope = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
                        if (pScope != null)
                            candidate = pScope.FindScopeColumn(m_Text);
                    }
                }
                return candidate;
            }
            set { candidate = value; }
        }

        public ICandidate GetCandidate()
        {
            return Candidate;
        }

        public void RegisterWithCurrentStatement()
        {
            // Registers only when the nearest scope contributor is a SqlStatement; any other
            // contributor, or a null candidate, leaves the scope unchanged.
            var scope = NodeProcessor.GetAncestorOfType<IScopeContributor>(Parent);
            if ((scope != null) && (Candidate != null))
            {
                if (scope is SqlStatement)
                {
                    scope.AddCandidate(Candidate);
                    var tbl = Candidate as ITableDataType;
                    if (tbl != null)
                    {
                        // Table-like candidates also push each of their columns, and parameter
                        // holders each parameter, so these become candidates in the statement's
                        // scope too.
                        foreach (IColumnCandidate col in tbl.Columns)
                        {
                            scope.AddCandidate(col);
                        }
                    }
                    var parm = Candidate as IParameterHolder;
                    if (parm != null)
                    {
                        foreach (IParameterCandidate prm in parm.Parameters)
                            scope.AddCandidate(prm);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for contexts the code rejects and true otherwise; true does not guarantee
        /// a candidate was set. `db` is passed by ref because `CheckForDbObject` can switch
        /// databases on a USE statement.
        /// </summary>
        public bool ResolveCandidate(ref IDatabaseCandidate db)
        {
            var pParent = (NonTerminalNode) Parent;
            
            // With no loaded database, nothing is resolved. Only a `nolock` hint in a
            // column-limited name, an alias reference or a master scalar function name yields
            // false; for example `WITH (NOLOCK)` returns false, while `foo` returns true with no
            // candidate.
            if ((db == null) || !db.IsLoaded)
            {
                if (pParent.IsNamed("columnlimitedname") && (Name.ToLower() == "nolock"))
                {
                    return false;
                }

                if (pParent.NodeType == pParent.Grammar.TBVAliasReference)
                    return false;
                if (pParent.IsNamed("masterscalarfunctionlimitedname"))
                    return false;

                return true;
            }

            // We are declaring an alias
            if (pParent.NodeType == pParent.Grammar.TBVAliasDefinition && Sibling == null)
            {
                if (m_Text == "")
                    return false;//for alias like "as x"

                if (m_Text.ToUpper() == "USING" && pParent.Parent.IsNamed("mergetarget"))
                    return false;//for alias like "merge into table [as] using xyz" it's a keyword not a synanim

                var pParentScope = NodeProcessor.GetAncestorOfType<IAliasScope>(pParent);           
                
                if (pParentScope != null)
                {
                    // The grandparent holds both the aliased source and its alias, so the aliased
                    // table is looked for among its children.
                    var pTable = Parent.Parent;

                    //Look for a preceding selectstatement of which this is the children
                    var pPrevSiblingSelectStatement = pTable.ChildByName("selectstatement");
                    ITableDataType pPrecedingStatementOutputTable = null;

                    //It's in select; find the previous Select's last AttributeList
                    if (pPrevSiblingSelectStatement != null)
                        pPrecedingStatementOutputTable = NodeProcessor.LeftMostSibling(pPrevSiblingSelectStatement.LastChild) as ITableDataType;
                    else
                    {
                        //Look for a previous alias candidate
                        INodeWithCandidate nodeWithCandidate = null;

                        // Otherwise start at the left-most child of the grandparent. A node-type-6
                        // last child moves the search two siblings on, and one more past a
                        // node-type-5 node. The first INodeWithCandidate in that subtree supplies
                        // the table.
                        var pPreviousSibling = NodeProcessor.LeftMostSibling(pTable.LastChild);

                        if (pPreviousSibling.LastChild.NodeType == 6)
                        {
                            pPreviousSibling = pPreviousSibling.LastChild.Sibling.Sibling;
                        
                            if (pPreviousSibling.NodeType == 5)
                                pPreviousSibling = pPreviousSibling.Sibling;
                        }

                        foreach (INodeWithCandidate n in pPreviousSibling.Walk<INodeWithCandidate>())
                        {
                            nodeWithCandidate = n;
                            break;
                        }
                        if (nodeWithCandidate != null)
                            pPrecedingStatementOutputTable = nodeWithCandidate.Candidate as ITableDataType;
                    }

                    // Reusing an existing alias lets a placeholder created earlier with a null
                    // inner table, in the object-or-alias branch, receive its table once the
                    // definition is reached.
                    candidate = pParentScope.FindTBVAlias(m_Text);

                    if (candidate != null)
                        ((TBVAliasCandidate) candidate).InnerTable = pPrecedingStatementOutputTable;
                    else
                    {
                        // we haven't been given this alias yet.

                        // cte's do not override same-named base tables, so we create a class in
                        // order not to override these types of aliases.
                        bool isCte = Parent.Parent.IsNamed("commontableexpression");

                        candidate = isCte
                                        ? new Cte(m_Text, pPrecedingStatementOutputTable)
                                        : new TBVAliasCandidate(m_Text, pPrecedingStatementOutputTable);

                        // Registering the new alias lets later FindTBVAlias lookups in the same
                        // scope return this candidate.
                        pParentScope.AddAlias(m_Text, candidate as TBVAliasCandidate);
                    }
                }
                else
                {
                    // Without an alias scope, the candidate is created but registered nowhere.
                    var isCte = Parent.Parent.IsNamed("commontableexpression");
                    candidate = isCte
                                    ? new Cte(m_Text, null)
                                    : new TBVAliasCandidate(m_Text, null);
                }

                return true;
            }

            // if we're an alias for a column, e.g. "select foo as bar from a", we can't resolve right now.
            if (pParent.NodeType == pParent.Grammar.ColumnAliasNT)
                return true;

            // We are in a replace override list e.g. "insert into [table] [(a => a2, b => b2...)]"
            if (pParent.IsNamed("simplecolumnlist") && pParent.Sibling != null && pParent.LastChild != null)
            {
                var node = pParent.Sibling.LastChild as IdentifierTerminalNode;
                if (node != null)
                {
                    var nameOverrideContainer = node.Candidate as INameOverrideContainer;
                    if (nameOverrideContainer != null)
                    {
                        nameOverrideContainer.AddNameOverride(ToString());
                    }
                }
                
            }

            // We are using a table by alias object.alias.xxx
            if (pParent.IsNamed("objectoralias"))
            {
                var pScope = NodeProcessor.GetAncestorOfType<IAliasScope>(pParent);

                if (pScope != null)
                {
                    // Check for Table aliases
                    var aliasMatch = pScope.FindTBVAlias(m_Text);

                    if (aliasMatch != null)
                    {
                        candidate = aliasMatch;
                        return true;
                    }

                    // If we find nothing; look for a database object.
                    CheckForDbObject(ref db, true);

                    // If we find nothing; a variable, table or attribute ALIAS
                    if (candidate == null)
                    {
                        // This placeholder is registered so a later alias definition with the same
                        // name fills its inner table.
                        candidate = new TBVAliasCandidate(m_Text, null);
                        pScope.AddAlias(m_Text, candidate as TBVAliasCandidate);
                    }

                    return true;
                }
                else
                    return false;
            }


            // Catch any table aliases that are not yet resolved
            if (owner != null && owner.Candidate != null && pParent.GrammarPrimitive.IsPlaceholder)
            {
                var ownerAsAlias = owner.Candidate as TBVAliasCandidate;
                if (ownerAsAlias != null && ownerAsAlias.InnerTable == null)  
                {
                    ownerAsAlias.UnresolvedChildren.Add(this);
                    return true;
                }
                var children = owner.Candidate.Children;

                if (children == null)
                    return false;

                candidate = children.Find<ICandidate>(m_Text);

                if (candidate == null)
                    return false;

                // The child stays assigned to `candidate` even when its object type is not among
                // the grammar's allowed types and false is returned.
                foreach (SqlPromptObjectType type in pParent.GrammarPrimitive.ObjectTypes)
                    if (candidate.ObjectType == type)
                        return true;

                return false;
            }

            return CheckForDbObject(ref db, false);
        }
        
        /// <summary>
        /// Non-placeholder parents return true at once. Otherwise each allowed object type is tried
        /// in order, and the first match returns true. Requires a non-null `db` once a placeholder
        /// is reached, as when called after the loaded-database check.
        /// </summary>
        private bool CheckForDbObject(ref IDatabaseCandidate db, bool useAllowedNamedArgsOnly)
        {
            // If we have no candidate and are a placeholder then resolve it to an object.
            var pParent = Parent as NonTerminalNode;

            if (!pParent.GrammarPrimitive.IsPlaceholder)
                return true;
            
            var identifier = SqlTree.ResolveIdentifier(this);

            // Get a list of scope contributors
            IList<IScopeContributor> scopeContributors = new List<IScopeContributor>();
            // Builds the scope chain nearest-first; each next search starts at the previous
            // scope's parent so the same scope is not found again.
            IScopeContributor scope = NodeProcessor.GetAncestorOfType<IScopeContributor>(this);
            while( scope != null )
            {
                scopeContributors.Add(scope);
                scope = NodeProcessor.GetAncestorOfType <IScopeContributor>(((ITreeNode)scope).Parent);
            }

            foreach (SqlPromptObjectType type in pParent.GrammarPrimitive.ObjectTypes)
            {
                
                // In a USE statement, `db` is replaced by the named database on the same server,
                // loaded if needed. The loop then goes on with the new database.
                if (type == SqlPromptObjectType.Database && pParent.Parent.IsNamed("usestatement"))
                {
                    var candidate = db.ServerOwner.Children.Find<IDatabaseCandidate>(identifier.Database);
                    if (candidate != null)
                    {
                        if (!candidate.IsLoaded)
                            candidate.Load();
                        db = candidate;
                    }
                }

                // Single-part variable names resolve against the enclosing alias scope
                if (type == SqlPromptObjectType.SqlVariable && identifier.NumOfParts == 1)
                {
                    var aliasScope = NodeProcessor.GetAncestorOfType<IAliasScope>(pParent);
                    if (aliasScope != null)
                    {
                        var candidateToAdd = aliasScope.FindScopeColumn(identifier.Column);
                        if (candidateToAdd != null && candidateToAdd.ObjectType == SqlPromptObjectType.SqlVariable)
                        {
                            candidate = candidateToAdd;
                            return true;
                        }

                        var alias = aliasScope.FindTBVAlias("") as TBVAliasCandidate;
                        if (alias == null)
                        {
                            alias = new TBVAliasCandidate("", null);
                            aliasScope.AddAlias("", alias);
                        }

                        alias.UnresolvedChildren.Add(this);
                        return true;
                    }
                }

                // Check for table definitions
                foreach (var scopeContributor in scopeContributors)
                {
                    // Scopes are searched nearest-first; the equality check keeps only exact,
                    // current-culture case-insensitive name matches.
                    if (!scopeContributor.HasCandidatesOfType(type)) continue;

                    foreach (var candidateFound in scopeContributor.Candidates.Filter(m_Text, type))
                    {
                        if (!candidateFound.Name.Equals(m_Text, StringComparison.CurrentCultureIgnoreCase)) continue;

                        candidate = candidateFound;
                        return true;
                    }
                }

                // Else try and get db object (if we havent already found the match in the scope).
                foreach (var candidateInDb in db.ExpandIdentifier(identifier, type, false, useAllowedNamedArgsOnly, true))
                {
                    if (!candidateInDb.Name.Equals(m_Text, StringComparison.CurrentCultureIgnoreCase)) break;
                    candidate = candidateInDb;
                    return true;
                }
            }

            // See if a user defined data types match
            if( useAllowedNamedArgsOnly )
            {
                var batch = NodeProcessor.GetAncestorOfType<Batch>(Parent);
                if (batch != null)
                {
                    foreach (var candidateFound in batch.Candidates.Filter(Name, SqlPromptObjectType.UserDefinedType))
                    {
                        if (!string.Equals(candidateFound.Name, Name, StringComparison.OrdinalIgnoreCase)) continue;

                        candidate = candidateFound;
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Yields suggestions lazily as candidate and rank pairs; the filter is unescaped so it
        /// compares against bare names.
        /// </summary>
        public override IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(
                                                        string filter, SqlTree tree, bool caseSensitive)
        {
            filter = SqlGrammar.UnEscapeIdentifier(filter);

            // When preceded by a datatype, just suggest the datatype
            if (candidate != null && candidate.ObjectType == SqlPromptObjectType.CustomType)
            {
                yield return new Pair<ICandidate, ContributionRank>(candidate, ContributionRank.Regular);
                yield break;
            }

            var pParent = Parent as NonTerminalNode;

            var contributors = new List<IScopeContributor>();

            var scopeContributor = NodeProcessor.GetAncestorOfType<IScopeContributor>(this);

            // Same nearest-first scope chain as in `CheckForDbObject`, built before the
            // placeholder check.
            while (scopeContributor != null)
            {
                contributors.Add(scopeContributor);
                scopeContributor = NodeProcessor.GetAncestorOfType<IScopeContributor>(((ITreeNode)scopeContributor).Parent);
            }
            
            // Only placeholder positions offer suggestions; any other position yields nothing.
            if (pParent == null || !pParent.GrammarPrimitive.IsPlaceholder)
                yield break;

            foreach (SqlPromptObjectType type in pParent.GrammarPrimitive.ObjectTypes)
            {
                // Without an owner, suggest the candidates defined along our scoping path; the nearest scope is promoted.
                if (owner == null)
                {
                    // Only the nearest contributor's matches are Promoted, because the rank drops
                    // to Regular after the first pass whether or not it yielded anything. For a
                    // statement inside a batch, the statement's matches are Promoted and the
                    // batch's are Regular.
                    var stage1Rank = ContributionRank.Promoted;

                    foreach (var scopeContributor2 in contributors)
                    {
                        if (scopeContributor2.HasCandidatesOfType(type))
                        {
                            foreach (var nextCandidate in scopeContributor2.Candidates.Filter(filter, type))
                            {
                                yield return new Pair<ICandidate, ContributionRank>(nextCandidate, stage1Rank);
                            }
                        }

                        stage1Rank = ContributionRank.Regular;
                    }
                }

                // Handle suggestions for aliases
                if (type == SqlPromptObjectType.TBVAlias)
                {
                    IAliasScope scope = NodeProcessor.GetAncestorOfType<IAliasScope>(this);

                    // Suggests only aliases whose inner table is known and whose non-empty name
                    // starts with the filter. The `continue` skips the generic placeholder
                    // suggestions for this type.
                    if (scope != null && scope.DefinedAliases != null)
                    {
                        foreach (var pCandidate in scope.Aliases)
                        {
                            var pTBVAliasCandidate = pCandidate as TBVAliasCandidate;

                            if (pTBVAliasCandidate.InnerTable != null)
                            {
                                // Don't suggest empty strings and do a simple filtering of the results
                                if (pTBVAliasCandidate.Name != "" && pTBVAliasCandidate.Name.StartsWith(filter, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    yield return new Pair<ICandidate, ContributionRank>(pTBVAliasCandidate, ContributionRank.Promoted);
                                }
                            }
                        }
                    }

                    continue;
                }
                else if (type == SqlPromptObjectType.Table || type == SqlPromptObjectType.View)
                {
                    // For tables or views inside a table source that belongs to a joined-table
                    // rest, and when this node's parent is the last child, tables linked by
                    // foreign key to columns of tables in the earlier join part are Promoted.
                    var pTableTypeNT = NodeProcessor.GetNTAncestorOfType(this, pParent.Grammar.GrammarPrimitives.Nonterminals("tablesource").GrammarElementID);

                    if (pTableTypeNT != null)
                    {
                        var pJoinedTableRest = NodeProcessor.GetNTAncestorOfType(pTableTypeNT, pParent.Grammar.GrammarPrimitives.Nonterminals("joinedtablerest").GrammarElementID);

                        // Suggest the tables related by foreign key to the tables already in the join
                        if (pJoinedTableRest != null && pJoinedTableRest.Sibling != null && Parent.Sibling == null)
                        {
                            // Owner tables are gathered in a Set before yielding, because several
                            // columns can point to the same table.
                            var fkCandidateComparerSet = new Set<ICandidate>();
                            foreach (var parentClauseTableType in pJoinedTableRest.Sibling.Walk<ITableDataType>())
                            {
                                foreach (var parentColumn in parentClauseTableType.Columns)
                                {
                                    foreach (var column in parentColumn.FkRelatedColumns(true))
                                        if ((column as ICandidate).OwnerCandidate.Name.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
                                            fkCandidateComparerSet.Add((column as ICandidate).OwnerCandidate);
                                }
                            }

                            foreach (var tempCandidate in fkCandidateComparerSet)
                            {
                                yield return new Pair<ICandidate, ContributionRank>(tempCandidate,
                                                                                    ContributionRank.Promoted);
                            }
                        }
                    }
                }

                // Support for dot suggestions
                if (owner != null && owner.Candidate != null)
                {
                    yield return new Pair<ICandidate, ContributionRank>(new DatabaseObjectPlaceholderCandidate(owner.Candidate, filter, type), ContributionRank.Regular);
                    continue;
                }

                // Otherwise the identifier is resolved from the tree stack's top node. A variable
                // type with no object part also gets a column placeholder built from the filter,
                // before the generic placeholder for the type.
                QualifiedIdentifier identifier = SqlTree.ResolveIdentifier(tree.TreeStack.Peek());
                if (type == SqlPromptObjectType.SqlVariable && string.IsNullOrEmpty(identifier.DbObject))
                {
                    yield return new Pair<ICandidate, ContributionRank>( new DatabaseObjectPlaceholderCandidate(new QualifiedIdentifier(null, null, null, filter, null), SqlPromptObjectType.Column), ContributionRank.Regular);
                }
                yield return new Pair<ICandidate, ContributionRank>( new DatabaseObjectPlaceholderCandidate(identifier, type), ContributionRank.Regular);
                
            }
        }
    }
}

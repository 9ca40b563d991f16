/*
 * Tracks the path from the root to the fragment being visited while a tree is walked. Callers push
 * each fragment and call RemoveNonParentFragments before moving to the next fragment. That call
 * pops entries until the top is an ancestor again. Pushes record the script and the current batch,
 * and pops record the last fragment and statement left. Each push and pop raises an event. The
 * query members read the stack from the top down to answer questions about the current fragment
 * and its ancestors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection
{
	internal sealed class FragmentStack
	{
		/// <summary>
		/// Enumeration starts at the top, so the current fragment comes first and its ancestors
		/// follow, nearest first; Skip(1) therefore starts at the parent.
		/// </summary>
		private readonly Stack<TSqlFragment> m_Fragments;

		/// <summary>
		/// The fragment most recently popped by RemoveNonParentFragments.
		/// </summary>
		public TSqlFragment PreviousFragment { get; private set; }
		/// <summary>
		/// Updated only when a popped fragment is a statement, so later pops of non-statements keep
		/// the earlier statement.
		/// </summary>
		public TSqlStatement PreviousStatement { get; private set; }

		/// <summary>
		///     Parent of the fragment on the top of the stack.
		/// </summary>
		public TSqlFragment Parent => m_Fragments.Skip(1).FirstOrDefault();

		/// <summary>
		///     Indicates that the current fragment is a statement that is a <c>direct</c> child of a script/batch node.
		/// </summary>
		public bool IsTopLevelStatement => ParentIsOfType<TSqlBatch>();

		/// <summary>
		///     Indicates that the current fragment is a first statement in the current batch.
		/// </summary>
		public bool IsFirstStatementInBatch => CurrentBatch?.Statements?[0] == m_Fragments.Peek();

		/// <summary>
		///     Indicates that the current batch is the first batch.
		/// </summary>
		public bool IsFirstBatch => Script.Batches[0] == CurrentBatch;

		/// <summary>
		/// Null until a TSqlScript is pushed, so IsFirstBatch needs a script on the stack first.
		/// </summary>
		public TSqlScript Script { get; private set; }

		/// <summary>
		/// Replaced on each pushed batch and not cleared when it is popped, so it keeps the last
		/// batch entered.
		/// </summary>
		public TSqlBatch CurrentBatch { get; private set; }

		/// <summary>
		///     Indicates that the current fragment is a statement that is a first statement in a block, i.e., single statement or first in statement list.
		/// </summary>
		public bool IsFirstStatementInBlock
		{
			get
			{
				// All comparisons are by reference against the top fragment; any parent type not
				// handled below yields false.
				var parent = Parent;
				var statementList = parent as StatementList;
				if (statementList != null)
				{
					return statementList.Statements.First() == m_Fragments.Peek();
				}
				var statements = parent as BeginEndBlockStatement;
				if (statements != null)
				{
					return statements.StatementList.Statements.First() == m_Fragments.Peek();
				}
				// An IF's then and else branches each hold a single statement, so either one
				// counts as first in its block.
				var ifStatement = parent as IfStatement;
				if (ifStatement != null)
				{
					var current = m_Fragments.Peek();
					return ifStatement.ThenStatement == current || ifStatement.ElseStatement == current;
				}
				return false;
			}
		}

		public FragmentStack()
		{
			m_Fragments = new Stack<TSqlFragment>();
		}

		/// <summary>
		///     Adds fragment onto the stack if it is does not already exist as the top fragment on the stack.
		/// </summary>
		/// <param name="fragment"></param>
		public void PushIfNotAlreadyOnTop(TSqlFragment fragment)
		{
			// Peek gives null on an empty stack, so the first push always happens; the reference
			// check stops a fragment visited twice in a row from being stacked twice.
			if (Peek() != fragment)
			{
				m_Fragments.Push(fragment);
				var script = fragment as TSqlScript;
				if (script != null)
				{
					Script = script;
				}
				var batch = fragment as TSqlBatch;
				if (batch != null)
				{
					CurrentBatch = batch;
				}
				// Raised after Script and CurrentBatch are set, so handlers see the new values.
				OnFragmentPushed(fragment);
			}
		}

		public void RemoveNonParentFragments(TSqlFragment childFragment)
		{
			// Swaps inverted token indices on the fragment itself, changing it for every later
			// reader, before the token check below.
			if (childFragment.LastTokenIndex < childFragment.FirstTokenIndex)
			{
				var temp = childFragment.FirstTokenIndex;
				childFragment.FirstTokenIndex = childFragment.LastTokenIndex;
				childFragment.LastTokenIndex = temp;
			}
			// A fragment without token information leaves the stack unchanged.
			if (!childFragment.HasTokenInformation())
			{
				return;
			}
			var top = Peek();
			// Pops until the top's Contains check accepts the child. For example, with a statement
			// over a query over a select element, and a child that is the next statement in the
			// batch, the loop pops the three inner fragments and stops at the batch. The child can
			// then be pushed under its ancestor.
			while (top != null && !top.Contains(childFragment))
			{
				PreviousFragment = m_Fragments.Pop();
				OnFragmentPopped(PreviousFragment);
				var statement = PreviousFragment as TSqlStatement;
				if (statement != null)
				{
					PreviousStatement = statement;
				}
				top = Peek();
			}
		}

		/// <summary>
		/// The FirstOfType overloads search from the top, so the current fragment itself can match
		/// before any ancestor.
		/// </summary>
		public TFragment FirstOfType<TFragment>() where TFragment : TSqlFragment => m_Fragments.OfType<TFragment>().FirstOrDefault();

		public TSqlFragment FirstOfType<TType1, TType2>() where TType1 : TSqlFragment where TType2 : TSqlFragment => m_Fragments.FirstOrDefault(fragment => fragment is TType1 || fragment is TType2);

		public TSqlFragment FirstOfType<TType1, TType2, TType3>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment => m_Fragments.FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3);

		public TSqlFragment FirstOfType<TType1, TType2, TType3, TType4>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment
			where TType4 : TSqlFragment => m_Fragments.FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3 || fragment is TType4);

		private bool ParentIsOfType<TFragment>() where TFragment : TSqlFragment => Parent is TFragment;

		/// <summary>
		/// The HasParentOfType and FirstParentOfType overloads skip the top, so only ancestors are
		/// matched.
		/// </summary>
		public bool HasParentOfType<TFragment>() where TFragment : TSqlFragment => m_Fragments.Skip(1).OfType<TFragment>().Any();

		public bool HasParentOfType<TType1, TType2>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment => m_Fragments.Skip(1).Any(fragment => fragment is TType1 || fragment is TType2);
	
		public bool HasParentOfType<TType1, TType2, TType3>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment => m_Fragments.Skip(1).Any(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3);

		public TFragment FirstParentOfType<TFragment>() where TFragment : TSqlFragment => m_Fragments.Skip(1).OfType<TFragment>().FirstOrDefault();

		public TSqlFragment FirstParentOfType<TType1, TType2>() where TType1 : TSqlFragment where TType2 : TSqlFragment => m_Fragments.Skip(1).FirstOrDefault(fragment => fragment is TType1 || fragment is TType2);

		public TSqlFragment FirstParentOfType<TType1, TType2, TType3>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment => m_Fragments.Skip(1).FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3);

		public TSqlFragment FirstParentOfType<TType1, TType2, TType3, TType4>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment
			where TType4 : TSqlFragment => m_Fragments.Skip(1).FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3 || fragment is TType4);

		public TSqlFragment FirstParentOfType<TType1, TType2, TType3, TType4, TType5>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment
			where TType4 : TSqlFragment
			where TType5 : TSqlFragment => m_Fragments.Skip(1).FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3 || fragment is TType4 || fragment is TType5);

		public TSqlFragment FirstParentOfType<TType1, TType2, TType3, TType4, TType5, TType6>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment
			where TType4 : TSqlFragment
			where TType5 : TSqlFragment
			where TType6 : TSqlFragment => m_Fragments.Skip(1).FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3 || fragment is TType4 || fragment is TType5 || fragment is TType6);
		public TSqlFragment FirstParentOfType<TType1, TType2, TType3, TType4, TType5, TType6, TType7>() where TType1 : TSqlFragment
			where TType2 : TSqlFragment
			where TType3 : TSqlFragment
			where TType4 : TSqlFragment
			where TType5 : TSqlFragment
			where TType6 : TSqlFragment
			where TType7 : TSqlFragment => m_Fragments.Skip(1).FirstOrDefault(fragment => fragment is TType1 || fragment is TType2 || fragment is TType3 || fragment is TType4 || fragment is TType5 || fragment is TType6 || fragment is TType7);

		public TSqlFragment ParentAtPosition(int index)
		{
			// Index 0 gives the same fragment as Parent and 1 gives the grandparent; past the
			// bottom it gives null, and -1 gives the current fragment because Skip(0) skips
			// nothing.
			return m_Fragments.Skip(index + 1).FirstOrDefault();
		}

		private TSqlFragment Peek()
		{
			// Returns null instead of throwing when the stack is empty, which lets the pop loop
			// and the push check stop cleanly.
			return m_Fragments.Any() ? m_Fragments.Peek() : null;
		}
		public event Action<TSqlFragment> FragmentPushed;
		public event Action<TSqlFragment> FragmentPopped;

		private void OnFragmentPushed(TSqlFragment obj)
		{
			FragmentPushed?.Invoke(obj);
		}

		private void OnFragmentPopped(TSqlFragment obj)
		{
			FragmentPopped?.Invoke(obj);
		}
	}
}

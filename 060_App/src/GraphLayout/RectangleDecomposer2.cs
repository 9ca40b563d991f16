/*
 * Splits the faces of a marked orthogonal representation into rectangles by adding separation
 * constraints between segment chains in two constraint graphs. Visit stores the representation and
 * graphs, then runs DecomposeFace on every face outside the optional filter. DecomposeFace turns
 * the face boundary into a list of BendDescriptor entries (CollectBends). ApplyRules then rotates
 * that list while the nested IRectRule classes match patterns at its end, merge entries and call
 * RouteChain.ConnectChains. A face left with other than four entries is rebuilt by CompactRules
 * and passed through ConcaveSplitRule. The rules reach firstGraph and secondGraph through their
 * owner, so Visit must set these before any rule runs.
 */
using System;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class RectangleDecomposer2 : ISegmentVisitor
	{
		/// <summary>
		/// Matches when fourthBend, thirdBend and secondBend have kinds 1, 0 and 0, with no index
		/// check. It replaces four tail entries with a merged descriptor plus lastBend, and adds
		/// three constraints.
		/// </summary>
		internal class ConcaveSplitRule : IRectRule
		{
			private readonly RectangleDecomposer2 owner;

			public virtual bool Matches(ObjectLinkedList bends)
			{
				if (bends.Count < 4)
				{
					return false;
				}
				ChainLink cell = bends.LastCell;
				BendDescriptor lastBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor secondBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor thirdBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor fourthBend = (BendDescriptor)cell.Info;
				if (fourthBend.GetKind() == 1 && thirdBend.GetKind() == 0 && secondBend.GetKind() == 0)
				{
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					// The merged entry runs from fourthBend's source to secondBend's target, with
					// secondBend's orientation and index 2. The list shrinks by two; for example,
					// 7 entries become 5.
					BendDescriptor merged = new BendDescriptor(fourthBend.GetSource(), secondBend.GetTarget(), 0, secondBend.GetOrientation(), 2);
					bends.Add(merged);
					bends.Add(lastBend);
					RouteChain sourceChain = fourthBend.GetSource();
					RouteChain targetChain = lastBend.GetTarget();
					RouteChain fourthTarget = fourthBend.GetTarget();
					RouteChain secondTarget = secondBend.GetTarget();
					RouteChain thirdTarget = thirdBend.GetTarget();
					// Left and Right put the two constraints involving sourceChain in firstGraph
					// and the one between the fourth and second targets in secondGraph. Up and
					// Down swap the graphs, and opposite directions swap the argument order.
					if (fourthBend.GetOrientation().IsSameAs(Direction.Left))
					{
						RouteChain.ConnectChains(owner.firstGraph, sourceChain, targetChain, 1);
						RouteChain.ConnectChains(owner.firstGraph, thirdTarget, sourceChain, 1);
						RouteChain.ConnectChains(owner.secondGraph, fourthTarget, secondTarget, 1);
					}
					else if (fourthBend.GetOrientation().IsSameAs(Direction.Right))
					{
						RouteChain.ConnectChains(owner.firstGraph, targetChain, sourceChain, 1);
						RouteChain.ConnectChains(owner.firstGraph, sourceChain, thirdTarget, 1);
						RouteChain.ConnectChains(owner.secondGraph, secondTarget, fourthTarget, 1);
					}
					else if (fourthBend.GetOrientation().IsSameAs(Direction.Down))
					{
						RouteChain.ConnectChains(owner.secondGraph, targetChain, sourceChain, 1);
						RouteChain.ConnectChains(owner.secondGraph, sourceChain, thirdTarget, 1);
						RouteChain.ConnectChains(owner.firstGraph, fourthTarget, secondTarget, 1);
					}
					else if (fourthBend.GetOrientation().IsSameAs(Direction.Up))
					{
						RouteChain.ConnectChains(owner.secondGraph, sourceChain, targetChain, 1);
						RouteChain.ConnectChains(owner.secondGraph, thirdTarget, sourceChain, 1);
						RouteChain.ConnectChains(owner.firstGraph, secondTarget, fourthTarget, 1);
					}
					else
					{
						// Any other orientation is only logged: the list has already been
						// rewritten and the rule still reports a match.
						Logger.ErrorLine("Consistency Error in rect decomp.");
					}
					return true;
				}
				return false;
			}

			internal ConcaveSplitRule(RectangleDecomposer2 decomposer)
			{
				owner = decomposer;
			}
		}

		/// <summary>
		/// Matches kinds 1, 0, 0, 0 with indices 2, 1, 1 on fourthBend, thirdBend and secondBend.
		/// It makes the same list rewrite as ConcaveSplitRule but adds a single constraint between
		/// fourthBend's source and lastBend's target.
		/// </summary>
		internal class ConvexSplitRule : IRectRule
		{
			private readonly RectangleDecomposer2 owner;

			public virtual bool Matches(ObjectLinkedList bends)
			{
				if (bends.Count < 4)
				{
					return false;
				}
				ChainLink cell = bends.LastCell;
				BendDescriptor lastBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor secondBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor thirdBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor fourthBend = (BendDescriptor)cell.Info;
				if (fourthBend.GetKind() == 1 && thirdBend.GetKind() == 0 && secondBend.GetKind() == 0 && lastBend.GetKind() == 0 && fourthBend.GetIndex() == 2 && thirdBend.GetIndex() == 1 && secondBend.GetIndex() == 1)
				{
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					BendDescriptor merged = new BendDescriptor(fourthBend.GetSource(), secondBend.GetTarget(), 0, secondBend.GetOrientation(), 2);
					bends.Add(merged);
					bends.Add(lastBend);
					RouteChain sourceChain = fourthBend.GetSource();
					RouteChain targetChain = lastBend.GetTarget();
					if (fourthBend.GetOrientation().IsSameAs(Direction.Left))
					{
						RouteChain.ConnectChains(owner.firstGraph, sourceChain, targetChain, 1);
					}
					else if (fourthBend.GetOrientation().IsSameAs(Direction.Right))
					{
						RouteChain.ConnectChains(owner.firstGraph, targetChain, sourceChain, 1);
					}
					else if (fourthBend.GetOrientation().IsSameAs(Direction.Down))
					{
						RouteChain.ConnectChains(owner.secondGraph, targetChain, sourceChain, 1);
					}
					else if (fourthBend.GetOrientation().IsSameAs(Direction.Up))
					{
						RouteChain.ConnectChains(owner.secondGraph, sourceChain, targetChain, 1);
					}
					else
					{
						Logger.ErrorLine("Consistency Error in rect decomp.");
					}
					return true;
				}
				return false;
			}

			internal ConvexSplitRule(RectangleDecomposer2 decomposer)
			{
				owner = decomposer;
			}
		}

		/// <summary>
		/// Matches kinds 0, 0, 0, 1, with lastBend at index 2 and thirdBend and secondBend at index
		/// 1. It pops three entries, keeping fourthBend, and appends a merged entry from
		/// fourthBend's target to lastBend's target. The constraint direction is taken from
		/// secondBend's orientation.
		/// </summary>
		internal class EdgeSplitRule : IRectRule
		{
			private readonly RectangleDecomposer2 owner;

			public virtual bool Matches(ObjectLinkedList bends)
			{
				if (bends.Count < 4)
				{
					return false;
				}
				ChainLink cell = bends.LastCell;
				BendDescriptor lastBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor secondBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor thirdBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor fourthBend = (BendDescriptor)cell.Info;
				if (fourthBend.GetKind() == 0 && thirdBend.GetKind() == 0 && secondBend.GetKind() == 0 && lastBend.GetKind() == 1 && lastBend.GetIndex() == 2 && thirdBend.GetIndex() == 1 && secondBend.GetIndex() == 1)
				{
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					BendDescriptor merged = new BendDescriptor(fourthBend.GetTarget(), lastBend.GetTarget(), 0, lastBend.GetOrientation(), 2);
					bends.Add(merged);
					RouteChain sourceChain = fourthBend.GetSource();
					RouteChain targetChain = lastBend.GetTarget();
					if (secondBend.GetOrientation().IsSameAs(Direction.Left))
					{
						RouteChain.ConnectChains(owner.firstGraph, sourceChain, targetChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Right))
					{
						RouteChain.ConnectChains(owner.firstGraph, targetChain, sourceChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Down))
					{
						RouteChain.ConnectChains(owner.secondGraph, targetChain, sourceChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Up))
					{
						RouteChain.ConnectChains(owner.secondGraph, sourceChain, targetChain, 1);
					}
					else
					{
						Logger.ErrorLine("Consistency Error in rect decomp.");
					}
					return true;
				}
				return false;
			}

			internal EdgeSplitRule(RectangleDecomposer2 decomposer)
			{
				owner = decomposer;
			}
		}

		/// <summary>
		/// Needs at least six entries although it inspects four. On the 1, 0, 0, 1 kind pattern
		/// with lastBend at index 2, it delegates: a locked lastBend goes to BranchRuleA, otherwise
		/// a selected fourthBend goes to BranchRuleB. The flags come from CollectBends.
		/// </summary>
		internal class DispatchRule : IRectRule
		{
			private BranchRuleA branchRuleA;

			private BranchRuleB branchRuleB;

			private readonly RectangleDecomposer2 owner;

			public virtual bool Matches(ObjectLinkedList bends)
			{
				if (bends.Count < 6)
				{
					return false;
				}
				ChainLink cell = bends.LastCell;
				BendDescriptor lastBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor secondBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor thirdBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor fourthBend = (BendDescriptor)cell.Info;
				if (fourthBend.GetKind() == 1 && thirdBend.GetKind() == 0 && secondBend.GetKind() == 0 && lastBend.GetKind() == 1 && fourthBend.GetIndex() == 2 && thirdBend.GetIndex() == 1 && secondBend.GetIndex() == 1)
				{
					if (lastBend.GetIndex() == 2)
					{
						if (lastBend.IsLocked())
						{
							return branchRuleA.Matches(bends);
						}
						if (fourthBend.IsSelected())
						{
							return branchRuleB.Matches(bends);
						}
						// If neither flag is set, the exception propagates out of DecomposeFace
						// and Visit.
						throw new Exception("Cannot dispatch 1001 rule in KanCompactor !");
					}
					return false;
				}
				return false;
			}

			public DispatchRule(RectangleDecomposer2 decomposer)
			{
				owner = decomposer;
				branchRuleA = new BranchRuleA(owner);
				branchRuleB = new BranchRuleB(owner);
			}
		}

		/// <summary>
		/// Reached only through DispatchRule when lastBend is locked. It rewrites the list like
		/// EdgeSplitRule: three entries are popped and a merged entry runs from fourthBend's target
		/// to lastBend's target.
		/// </summary>
		internal class BranchRuleA : IRectRule
		{
			private readonly RectangleDecomposer2 owner;

			public virtual bool Matches(ObjectLinkedList bends)
			{
				if (bends.Count < 4)
				{
					return false;
				}
				ChainLink cell = bends.LastCell;
				BendDescriptor lastBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor secondBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor thirdBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor fourthBend = (BendDescriptor)cell.Info;
				if (fourthBend.GetKind() == 1 && thirdBend.GetKind() == 0 && secondBend.GetKind() == 0 && lastBend.GetKind() == 1 && fourthBend.GetIndex() == 2 && thirdBend.GetIndex() == 1 && secondBend.GetIndex() == 1 && lastBend.GetIndex() == 2)
				{
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					BendDescriptor merged = new BendDescriptor(fourthBend.GetTarget(), lastBend.GetTarget(), 0, lastBend.GetOrientation(), 2);
					bends.Add(merged);
					RouteChain sourceChain = fourthBend.GetSource();
					RouteChain targetChain = lastBend.GetTarget();
					if (secondBend.GetOrientation().IsSameAs(Direction.Left))
					{
						RouteChain.ConnectChains(owner.firstGraph, sourceChain, targetChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Right))
					{
						RouteChain.ConnectChains(owner.firstGraph, targetChain, sourceChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Down))
					{
						RouteChain.ConnectChains(owner.secondGraph, targetChain, sourceChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Up))
					{
						RouteChain.ConnectChains(owner.secondGraph, sourceChain, targetChain, 1);
					}
					else
					{
						Logger.ErrorLine("Consistency Error in rect decomp.");
					}
					return true;
				}
				return false;
			}

			internal BranchRuleA(RectangleDecomposer2 decomposer)
			{
				owner = decomposer;
			}
		}

		/// <summary>
		/// Reached only through DispatchRule when fourthBend is selected. It rewrites the list like
		/// ConvexSplitRule, but for every orientation the ConnectChains argument order is the
		/// opposite of BranchRuleA's.
		/// </summary>
		internal class BranchRuleB : IRectRule
		{
			private readonly RectangleDecomposer2 owner;

			public virtual bool Matches(ObjectLinkedList bends)
			{
				if (bends.Count < 4)
				{
					return false;
				}
				ChainLink cell = bends.LastCell;
				BendDescriptor lastBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor secondBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor thirdBend = (BendDescriptor)cell.Info;
				cell = cell.GetNext();
				BendDescriptor fourthBend = (BendDescriptor)cell.Info;
				if (fourthBend.GetKind() == 1 && thirdBend.GetKind() == 0 && secondBend.GetKind() == 0 && lastBend.GetKind() == 1 && fourthBend.GetIndex() == 2 && thirdBend.GetIndex() == 1 && secondBend.GetIndex() == 1 && lastBend.GetIndex() == 2)
				{
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					bends.PopLast();
					BendDescriptor merged = new BendDescriptor(fourthBend.GetSource(), secondBend.GetTarget(), 0, secondBend.GetOrientation(), 2);
					bends.Add(merged);
					bends.Add(lastBend);
					RouteChain sourceChain = fourthBend.GetSource();
					RouteChain targetChain = lastBend.GetTarget();
					if (secondBend.GetOrientation().IsSameAs(Direction.Left))
					{
						RouteChain.ConnectChains(owner.firstGraph, targetChain, sourceChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Right))
					{
						RouteChain.ConnectChains(owner.firstGraph, sourceChain, targetChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Down))
					{
						RouteChain.ConnectChains(owner.secondGraph, sourceChain, targetChain, 1);
					}
					else if (secondBend.GetOrientation().IsSameAs(Direction.Up))
					{
						RouteChain.ConnectChains(owner.secondGraph, targetChain, sourceChain, 1);
					}
					else
					{
						Logger.ErrorLine("Consistency Error in rect decomp.");
					}
					return true;
				}
				return false;
			}

			internal BranchRuleB(RectangleDecomposer2 decomposer)
			{
				owner = decomposer;
			}
		}

		/// <summary>
		/// A rule returns true only after it has rewritten the list; when it returns false the list
		/// is untouched.
		/// </summary>
		internal interface IRectRule
		{
			bool Matches(ObjectLinkedList bends);
		}

		/// <summary>
		/// Set by Visit; CollectBends reads angles, directions, node flags and marks from it.
		/// </summary>
		private MarkedNodeModel representation;

		/// <summary>
		/// Receives the constraints chosen for Left and Right orientations, and supplies node
		/// segments for horizontal edges.
		/// </summary>
		private ConstraintGraph firstGraph;

		/// <summary>
		/// Receives the constraints chosen for Up and Down orientations, and supplies node segments
		/// for vertical edges.
		/// </summary>
		private ConstraintGraph secondGraph;

		/// <summary>
		/// Faces contained here are skipped; null means every face is decomposed.
		/// </summary>
		private ObjectLinkedList filter;

		public virtual void set_Filter(ObjectLinkedList value)
		{
			filter = value;
		}

		/// <summary>
		/// The cast throws InvalidCastException unless the representation is a MarkedNodeModel.
		/// </summary>
		public virtual void Visit(OrthogonalRepresentation orthogonalRepresentation, ConstraintGraph first, ConstraintGraph second)
		{
			representation = (MarkedNodeModel)orthogonalRepresentation;
			firstGraph = first;
			secondGraph = second;
			IDescriptor cursor = representation.Faces();
			for (; cursor.IsValid; cursor.Advance())
			{
				if (filter == null)
				{
					DecomposeFace(cursor.GetEntry());
				}
				else if (!filter.Contains(cursor.GetEntry()))
				{
					DecomposeFace(cursor.GetEntry());
				}
			}
		}

		private void DecomposeFace(Face face)
		{
			ObjectLinkedList bends = CollectBends(face);
			ObjectLinkedList rules = new ObjectLinkedList();
			// The order sets priority: in each pass the first rule that matches wins, so
			// EdgeSplitRule is tried before ConvexSplitRule and DispatchRule.
			rules.Add(new EdgeSplitRule(this));
			rules.Add(new ConvexSplitRule(this));
			rules.Add(new DispatchRule(this));
			ApplyRules(bends, rules);
			// Four entries means the face has already been reduced to a rectangle, so compaction
			// is skipped.
			if (bends.Count != 4)
			{
				// CompactRules consumes the old list and returns a new one whose entries all have
				// index 2.
				bends = CompactRules(bends);
				ObjectLinkedList concaveRules = new ObjectLinkedList();
				concaveRules.Add(new ConcaveSplitRule(this));
				ApplyRules(bends, concaveRules);
			}
		}

		private ObjectLinkedList CollectBends(Face face)
		{
			ObjectLinkedList bends = new ObjectLinkedList();
			IEdgeCursor cursor = face.GetCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				// Edges with angle 2 add no entry.
				if (representation.GetAngle(edge) != 2)
				{
					ConstraintGraph nodeGraph;
					ConstraintGraph edgeGraph;
					if (representation.GetDirectionOf(edge) == Direction.Up || representation.GetDirectionOf(edge) == Direction.Down)
					{
						nodeGraph = secondGraph;
						edgeGraph = firstGraph;
					}
					else
					{
						nodeGraph = firstGraph;
						edgeGraph = secondGraph;
					}
					Segment edgeSegment = edgeGraph.GetSourceSegment(edge);
					Vertex source = edge.Source;
					RouteChain edgeChain = new RouteChain(edgeSegment);
					Segment nodeSegment = nodeGraph.GetSegment(source);
					RouteChain nodeChain = new RouteChain(nodeSegment);
					// The index defaults to 2, becomes 1 for flat sources and 0 for fixed ones;
					// the fixed check runs last, so it overrides flat.
					int index = 2;
					if (representation.IsFlat(source))
					{
						index = 1;
					}
					if (representation.IsNodeFixed(source))
					{
						index = 0;
					}
					// Angle 1 adds one kind 0 entry, angle 3 adds one kind 1 entry, and angle 4
					// adds two kind 1 entries. Any other angle is written to standard error and
					// skipped.
					switch (representation.GetAngle(edge))
					{
					case 1:
					{
						BendDescriptor straightBend = new BendDescriptor(nodeChain, edgeChain, 0, representation.GetDirectionOf(edge), index);
						bends.Add(straightBend);
						break;
					}
					default:
						Console.Error.WriteLine("Impossible Angle :" + representation.GetAngle(edge));
						break;
					case 3:
					{
						BendDescriptor bend = new BendDescriptor(nodeChain, edgeChain, 1, representation.GetDirectionOf(edge), index);
						// These flags are what DispatchRule uses to choose between BranchRuleA and
						// BranchRuleB.
						if (representation.IsReflex(source))
						{
							if (representation.IsMarked(representation.OppositeEdge(edge)))
							{
								bend.SetSelected(true);
							}
							if (representation.IsMarked(representation.OppositeEdge(representation.BaseGraph().NextInCircularOrder(edge))))
							{
								bend.SetLocked(true);
							}
						}
						bends.Add(bend);
						break;
					}
					case 4:
					{
						Direction turned = representation.GetDirectionOf(edge).CounterClockwise();
						// The first of the pair swaps the chains and uses the
						// counterclockwise-turned direction; the second uses the edge's own
						// direction.
						BendDescriptor bend = new BendDescriptor(edgeChain, nodeChain, 1, turned, index);
						bends.Add(bend);
						bend = new BendDescriptor(nodeChain, edgeChain, 1, representation.GetDirectionOf(edge), index);
						bends.Add(bend);
						break;
					}
					}
				}
				cursor.Advance();
			}
			return bends;
		}

		internal virtual ObjectLinkedList CompactRules(ObjectLinkedList bends)
		{
			int state = 0;
			BendDescriptor current = null;
			BendDescriptor previous = null;
			// Phase one rotates entries from the front to the back while tracking a state: kind 0
			// sets 1, and each following kind 1 counts up to 5. It stops on an index 2 entry, with
			// the state forced to 0, or when kind 0 arrives in state 2, 4 or 5. For example, kinds
			// 0, 1, 0 give states 1, 2 and then stop. The loop exits only through break.
			while (state != -4)
			{
				previous = current;
				current = (BendDescriptor)bends.GetAt(0);
				bends.PopFirst();
				bends.Add(current);
				if (current.GetIndex() == 2)
				{
					state = 0;
					break;
				}
				if (current.GetKind() == 0 && (state == 2 || state == 4 || state == 5))
				{
					break;
				}
				if (current.GetKind() == 1 && state == 4)
				{
					state = 5;
				}
				else if (current.GetKind() == 1 && state == 3)
				{
					state = 4;
				}
				else if (current.GetKind() == 1 && state == 2)
				{
					state = 3;
				}
				else if (current.GetKind() == 1 && state == 1)
				{
					state = 2;
				}
				else if (current.GetKind() == 0)
				{
					state = 1;
				}
				else
				{
					state = 0;
				}
			}
			// The stop entry now sits last; phase two consumes entries from the front until it
			// reaches this entry again.
			BendDescriptor first = current;
			RouteChain firstChain = null;
			RouteChain previousChain = null;
			Direction direction = null;
			RouteChain chain = new RouteChain();
			// A stop on the kind pattern also seeds the chain with the previous entry's source
			// item.
			if (state != 0)
			{
				chain.Append(previous.GetSource().FirstItem());
			}
			chain.Append(current.GetTarget().FirstItem());
			ObjectLinkedList result = new ObjectLinkedList();
			int kind = -1;
			current = null;
			RouteChain firstTarget = null;
			while (current != first)
			{
				state = 0;
				bool searching = true;
				RouteChain startTarget = null;
				// The scan moves 0 to 1 on kind 0, 1 to 2 on kind 1 (appending a target), 2 to 3
				// on kind 1, and 3 to 0 on kind 0 (appending a target). It stops when an entry
				// leaves the state unchanged, or on index 2 with state -1. For example, kinds 0,
				// 1, 0 stop in state 2.
				while (searching)
				{
					previous = current;
					current = (BendDescriptor)bends.GetAt(0);
					bends.PopFirst();
					if (startTarget == null)
					{
						startTarget = current.GetTarget();
					}
					if (current.GetIndex() == 2)
					{
						state = -1;
						break;
					}
					int oldState = state;
					switch (state)
					{
					case 0:
						if (current.GetKind() == 0)
						{
							state = 1;
						}
						break;
					case 1:
						if (current.GetKind() == 1)
						{
							chain.Append(current.GetTarget().FirstItem());
							state = 2;
						}
						break;
					case 2:
						if (current.GetKind() == 1)
						{
							state = 3;
						}
						break;
					case 3:
						if (current.GetKind() == 0)
						{
							chain.Append(current.GetTarget().FirstItem());
							state = 0;
						}
						break;
					}
					if (oldState == state)
					{
						searching = false;
					}
				}
				// The first chain is held back so the ring can be closed after the loop. Each
				// later chain yields a descriptor from the previous chain, using the kind and
				// direction recorded when that chain was seeded.
				if (firstChain == null)
				{
					firstChain = chain;
					firstTarget = startTarget;
				}
				else
				{
					BendDescriptor bend = new BendDescriptor(previousChain, chain, kind, direction, 2);
					result.Add(bend);
					// A corner constraint is added when the scan's first and last entries have
					// different targets.
					if (startTarget != current.GetTarget())
					{
						SeparateCorner(direction, previousChain, startTarget);
					}
				}
				previousChain = chain;
				chain = new RouteChain();
				// The stop state decides how the next chain is seeded and which kind and direction
				// its descriptor will carry.
				switch (state)
				{
				case -1:
					chain.Append(current.GetTarget().FirstItem());
					direction = current.GetOrientation();
					kind = current.GetKind();
					break;
				case 0:
				case 1:
					// A scan ending in state 0 or 1 without hitting index 2 is treated as
					// inconsistent and throws.
					throw new Exception("Consistency error: State == " + state);
				case 2:
					chain.Append(previous.GetSource().FirstItem());
					chain.Append(current.GetTarget().FirstItem());
					direction = current.GetOrientation();
					kind = 0;
					break;
				case 3:
				{
					chain.Append(current.GetSource().FirstItem());
					// State 3 consumes one extra entry. A kind 0 entry joins the current chain;
					// otherwise a kind 1 corner descriptor is emitted and a new chain starts from
					// the current and following targets.
					BendDescriptor next = (BendDescriptor)bends.GetAt(0);
					bends.PopFirst();
					if (next.GetKind() == 0)
					{
						chain.Append(next.GetTarget().FirstItem());
						kind = 1;
						direction = next.GetOrientation();
						current = next;
						break;
					}
					kind = 1;
					direction = current.GetOrientation();
					Direction turned = direction.CounterClockwise();
					result.Add(new BendDescriptor(previousChain, chain, 1, turned, 2));
					previousChain = chain;
					chain = new RouteChain();
					chain.Append(current.GetTarget().FirstItem());
					BendDescriptor following = (BendDescriptor)bends.GetAt(0);
					bends.PopFirst();
					chain.Append(following.GetTarget().FirstItem());
					current = following;
					break;
				}
				}
			}
			// Closes the ring by linking the last chain back to the first one.
			result.Add(new BendDescriptor(previousChain, firstChain, kind, direction, 2));
			SeparateCorner(direction, previousChain, firstTarget);
			return result;
		}

		/// <summary>
		/// The direction is turned counterclockwise. Up and Down put the constraint in firstGraph
		/// and Left and Right in secondGraph, with the argument order reversed between opposite
		/// directions.
		/// </summary>
		private void SeparateCorner(Direction direction, RouteChain firstChain, RouteChain secondChain)
		{
			if (direction == null)
			{
				// A null direction only logs and adds no constraint.
				Logger.ErrorLine("Error: Corner separate: direction == null");
				return;
			}
			Direction turned = direction.CounterClockwise();
			if (turned.IsSameAs(Direction.Up))
			{
				RouteChain.ConnectChains(firstGraph, firstChain, secondChain, 1);
			}
			if (turned.IsSameAs(Direction.Down))
			{
				RouteChain.ConnectChains(firstGraph, secondChain, firstChain, 1);
			}
			if (turned.IsSameAs(Direction.Left))
			{
				RouteChain.ConnectChains(secondGraph, secondChain, firstChain, 1);
			}
			if (turned.IsSameAs(Direction.Right))
			{
				RouteChain.ConnectChains(secondGraph, firstChain, secondChain, 1);
			}
		}

		private void ApplyRules(ObjectLinkedList bends, ObjectLinkedList rules)
		{
			// i counts consecutive rotations without a match and j is the list size. Each match
			// resets both, so the loop ends only after a full cycle of j rotations with no match.
			// For example, 6 entries with a match at i = 2 that leaves 4 entries restart at i = 0
			// and j = 4.
			int i = 0;
			int j = bends.Count;
			while (i < j)
			{
				bool matched = false;
				for (GraphAlgorithms.ICursor cursor = rules.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					IRectRule rule = (IRectRule)cursor.Current;
					matched = rule.Matches(bends);
					if (matched)
					{
						break;
					}
				}
				if (matched)
				{
					i = 0;
					j = bends.Count;
				}
				else
				{
					// Rules look only at the end of the list, so rotating brings each position
					// there in turn.
					bends.Add(bends.PopFirst());
					i++;
				}
			}
			if (bends.Count != 4)
			{
				return;
			}
			BendDescriptor[] corners = new BendDescriptor[4];
			corners[0] = (BendDescriptor)bends.GetAt(0);
			corners[1] = (BendDescriptor)bends.GetAt(1);
			corners[2] = (BendDescriptor)bends.GetAt(2);
			corners[3] = (BendDescriptor)bends.GetAt(3);
			// A face of four kind 0 corners gets one constraint in each graph, anchored at corner
			// k, the first entry oriented Up.
			if (corners[0].GetKind() == 0 && corners[1].GetKind() == 0 && corners[2].GetKind() == 0 && corners[3].GetKind() == 0)
			{
				int k;
				for (k = 0; k < 4; k++)
				{
					if (corners[k].GetOrientation().IsSameAs(Direction.Up))
					{
						break;
					}
				}
				// For example, k = 1 links corner 2's target to corner 1's source in secondGraph,
				// and corner 0's source to corner 1's target in firstGraph.
				RouteChain.ConnectChains(secondGraph, corners[(k + 1) % 4].GetTarget(), corners[k].GetSource(), 1);
				RouteChain.ConnectChains(firstGraph, corners[(k + 3) % 4].GetSource(), corners[k].GetTarget(), 1);
			}
		}
	}
}

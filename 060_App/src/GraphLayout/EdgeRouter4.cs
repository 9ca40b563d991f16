/*
 * Reads and adjusts the port candidates at the two ends of an edge. The lookup methods fetch one
 * end's candidate collection from the graph's data provider under the source or target key.
 * AdjustSelfLoopPorts narrows both ends of a self-loop to one candidate each, and when the two
 * ends overlap in direction it splits the sides between them through a four-entry side array.
 * AddAttachmentPort turns an end's PortSide constraint into one more candidate. All members are
 * static.
 */
namespace GraphLayout {
    internal sealed class EdgeRouter4
    {
        /// <summary>
        /// Private so the class is never instantiated; every member is static.
        /// </summary>
        private EdgeRouter4()
        {
        }

        /// <summary>
        /// Returns the collection stored for the edge under the source or target candidate key, as
        /// the provider holds it. The result is null when the graph has no provider for that key or
        /// when AsCollection yields null.
        /// </summary>
        public static Collections.IObjectCollection LookupPortSet(GraphAlgorithms.Graph2 graph, GraphAlgorithms.Edge edge, bool source)
        {
            object key = source ? App.Maps.PortCandidate.SourceKey : App.Maps.PortCandidate.TargetKey;
            GraphAlgorithms.ITypedAccessor accessor = graph.GetDataProvider(key);
            Collections.IObjectCollection candidates = null;
            if (accessor != null) {
                candidates = CollectionUtils.AsCollection(accessor.GetValue(edge));
            }
            return candidates;
        }

        /// <summary>
        /// Does the same lookup as LookupPortSet, but a non-null result is a new ObjectList built
        /// from the stored collection. Callers that clear or refill it, as AdjustSelfLoopPorts
        /// does, therefore work on that new list object.
        /// </summary>
        public static Collections.IObjectCollection LookupPortSetCopy(GraphAlgorithms.Graph2 graph, GraphAlgorithms.Edge edge, bool source)
        {
            object key = source ? App.Maps.PortCandidate.SourceKey : App.Maps.PortCandidate.TargetKey;
            GraphAlgorithms.ITypedAccessor accessor = graph.GetDataProvider(key);
            Collections.IObjectCollection candidates = null;
            if (accessor != null) {
                candidates = CollectionUtils.AsCollection(accessor.GetValue(edge));
                if (candidates != null) {
                    candidates = new ObjectList(candidates);
                }
            }
            return candidates;
        }

        /// <summary>
        /// Leaves edges that are not self-loops untouched. For a self-loop each end is reduced to a
        /// single candidate: the first one in its collection, or a candidate open to PortFlags.All
        /// when the collection is empty or null. When ShareDirection reports overlapping
        /// directions, the end with more sides gives up the sides both ends have. If that leaves it
        /// with none, it takes one neighbouring side from the other end.
        /// </summary>
        public static void AdjustSelfLoopPorts(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, Collections.IObjectCollection sourceCandidates, Collections.IObjectCollection targetCandidates)
        {
            if (!edge.SelfLoop) {
                return;
            }
            // A null collection is treated as empty.
            if (sourceCandidates == null) {
                sourceCandidates = new ObjectList(1);
            }
            App.Maps.PortCandidate sourceCandidate;
            if (sourceCandidates.Empty) {
                sourceCandidate = App.Maps.PortCandidate.ForDirection(App.Maps.PortFlags.All);
            }
            else {
                sourceCandidate = (App.Maps.PortCandidate)sourceCandidates.GetIterator().Next();
            }
            if (targetCandidates == null) {
                targetCandidates = new ObjectList(1);
            }
            App.Maps.PortCandidate targetCandidate;
            if (targetCandidates.Empty) {
                targetCandidate = App.Maps.PortCandidate.ForDirection(App.Maps.PortFlags.All);
            }
            else {
                targetCandidate = (App.Maps.PortCandidate)targetCandidates.GetIterator().Next();
            }
            if (EdgeRouter4.ShareDirection(sourceCandidate, targetCandidate)) {
                // Sides become arrays indexed by bits 1, 4, 2 and 8 in that order, so index plus
                // or minus 1, modulo 4, is the neighbouring entry in that cycle.
                bool[] sourceSides = EdgeRouter4.ToSideArray((int)sourceCandidate.Direction);
                bool[] targetSides = EdgeRouter4.ToSideArray((int)targetCandidate.Direction);
                // The end with strictly more sides yields; on a tie the target yields. Example:
                // source bits 1|4 and target bit 1 give arrays [T,T,F,F] and [T,F,F,F]. The source
                // has 2 > 1, so it drops index 0 and keeps bit 4, while the target keeps bit 1.
                if (EdgeRouter4.CountSet(sourceSides) > EdgeRouter4.CountSet(targetSides)) {
                    for (int i = 0; i < targetSides.Length; i++) {
                        if (sourceSides[i] && targetSides[i]) {
                            sourceSides[i] = false;
                        }
                    }
                    // The source lost every side, so it takes the entry just before the target's
                    // first set index, wrapping around. A target whose first side is index 0 gives
                    // up index 3 (bit 8).
                    if (EdgeRouter4.CountSet(sourceSides) == 0) {
                        int index = 0;
                        while (index < targetSides.Length && !targetSides[index]) {
                            index++;
                        }
                        if (index < targetSides.Length) {
                            int moved = (targetSides.Length + index - 1) % targetSides.Length;
                            sourceSides[moved] = true;
                            targetSides[moved] = false;
                        }
                    }
                }
                else {
                    // On a tie, or when the target is wider, the target gives up the shared sides.
                    // Example: if both ends have bit 1 only, the target empties, so the step below
                    // moves index 1 (bit 4) to it, leaving the source with bit 1 and the target
                    // with bit 4.
                    for (int k = 0; k < sourceSides.Length; k++) {
                        if (sourceSides[k] && targetSides[k]) {
                            targetSides[k] = false;
                        }
                    }
                    if (EdgeRouter4.CountSet(targetSides) == 0) {
                        int index = 0;
                        while (index < sourceSides.Length && !sourceSides[index]) {
                            index++;
                        }
                        if (index < sourceSides.Length) {
                            // Takes the entry just after the source's first set index, wrapping
                            // from 3 back to 0.
                            int moved = (index + 1) % sourceSides.Length;
                            targetSides[moved] = true;
                            sourceSides[moved] = false;
                        }
                    }
                }
                sourceCandidate = EdgeRouter4.WithDirection(sourceCandidate, EdgeRouter4.ToDirectionFlags(sourceSides));
                // Each result is built from its own candidate, so each end keeps its own fixed
                // offset and cost.
                targetCandidate = EdgeRouter4.WithDirection(targetCandidate, EdgeRouter4.ToDirectionFlags(targetSides));
            }
            // Each collection ends up holding exactly one candidate, whether or not the directions
            // were split.
            sourceCandidates.Clear();
            sourceCandidates.Add(sourceCandidate);
            targetCandidates.Clear();
            targetCandidates.Add(targetCandidate);
        }

        /// <summary>
        /// Maps indices 0, 1, 2 and 3 back to bits 1, 4, 2 and 8.
        /// </summary>
        private static int ToDirectionFlags(bool[] sides)
        {
            int flags = 0;
            if (sides[0]) {
                flags |= 1;
            }
            if (sides[1]) {
                flags |= 4;
            }
            if (sides[2]) {
                flags |= 2;
            }
            if (sides[3]) {
                flags |= 8;
            }
            return flags;
        }

        /// <summary>
        /// Only bits 1, 2, 4 and 8 of the flags are read, so any other bits are lost when the array
        /// is turned back into flags.
        /// </summary>
        private static bool[] ToSideArray(int flags)
        {
            return new bool[] {
                ((flags & 1) != 0),
                ((flags & 4) != 0),
                ((flags & 2) != 0),
                ((flags & 8) != 0)
            };
        }

        private static int CountSet(bool[] sides)
        {
            int count = 0;
            for (int i = 0; i < sides.Length; i++) {
                if (sides[i]) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Overlap is tested only on these four flags, one pair at a time; a shared flag outside
        /// them does not count.
        /// </summary>
        private static bool ShareDirection(App.Maps.PortCandidate first, App.Maps.PortCandidate second)
        {
            return (first.HasDirection(App.Maps.PortFlags.Sublayouter) && second.HasDirection(App.Maps.PortFlags.Sublayouter)) || (first.HasDirection(App.Maps.PortFlags.SwimLaneLayouter) && second.HasDirection(App.Maps.PortFlags.SwimLaneLayouter)) || (first.HasDirection(App.Maps.PortFlags.SubLayoutOrient) && second.HasDirection(App.Maps.PortFlags.SubLayoutOrient)) || (first.HasDirection(App.Maps.PortFlags.AutoOrientNodes) && second.HasDirection(App.Maps.PortFlags.AutoOrientNodes));
        }

        /// <summary>
        /// Builds a new candidate with the given direction and the old cost. A fixed candidate also
        /// keeps its X and Y offsets; a free one does not.
        /// </summary>
        private static App.Maps.PortCandidate WithDirection(App.Maps.PortCandidate candidate, int direction)
        {
            return candidate.Fixed ? App.Maps.PortCandidate.AtOffsetWithCost(candidate.XOffset, candidate.YOffset, (App.Maps.PortFlags)direction, candidate.Cost) : App.Maps.PortCandidate.ForDirectionCost((App.Maps.PortFlags)direction, candidate.Cost);
        }

        /// <summary>
        /// Appends at most one candidate, derived from the end's PortSide constraint, and returns
        /// the collection. That collection is a new one-slot list when the input was null and a
        /// constraint exists, so callers must use the returned value. Without a constraint the
        /// input comes back unchanged, null included.
        /// </summary>
        public static Collections.IObjectCollection AddAttachmentPort(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, Collections.IObjectCollection candidates, bool source)
        {
            App.Maps.PortSide anchors;
            App.Geometry.Point2 anchorPoint;
            if (source) {
                anchors = App.Maps.PortSide.GetSourceConstraint(graph, edge);
                anchorPoint = graph.GetEdgeLayout(edge).SourcePoint;
            }
            else {
                anchors = App.Maps.PortSide.GetTargetConstraint(graph, edge);
                anchorPoint = graph.GetEdgeLayout(edge).TargetPoint;
            }
            if (anchors != null) {
                App.Maps.PortCandidate candidate = App.Maps.PortCandidate.ForSide(anchors);
                // A strong constraint pins the candidate to the edge layout's current end point,
                // keeping the direction that ForSide produced.
                if (anchors.Strong) {
                    anchorPoint = (source ? graph.GetEdgeLayout(edge).SourcePoint : graph.GetEdgeLayout(edge).TargetPoint);
                    candidate = App.Maps.PortCandidate.AtOffset(anchorPoint.XCoord, anchorPoint.YCoord, candidate.Direction);
                }
                if (candidates == null) {
                    candidates = new ObjectList(1);
                }
                candidates.Add(candidate);
            }
            return candidates;
        }
    }
}

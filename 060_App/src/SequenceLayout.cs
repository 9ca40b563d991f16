/*
 * Supplies the node lists per rank by wrapping another segment provider and remembering each
 * node's position, keyed by its id, in a memento. The first call, or every call after
 * SetFrozen(true), delegates and records the order. Later calls rebuild the ranks from the given
 * rank numbers and sort each by the stored order. Initialize must run before GetSegments, and
 * Reset clears all three references.
 */
using System;
using zaldaNia.yFiles.Util;

internal class SequenceLayout : Hierarchic.Layering.ISegmentProvider
{
   internal SequencerMemento Memento;
   private Hierarchic.Layering.ISegmentProvider untouchedLayerer;
   private GraphAlgorithms.ITypedAccessor untouchedIds;
   private bool alwaysReapply;
   private System.Collections.IComparer comparer;

   public SequenceLayout() {
      comparer = new MementoComparer(this);
   }

   internal virtual void Initialize(Hierarchic.Layering.ISegmentProvider untouchedLayerer, GraphAlgorithms.ITypedAccessor 
      untouchedIds)
   {
      this.untouchedLayerer = untouchedLayerer;
      this.untouchedIds = untouchedIds;
    }

   public virtual void LoadMemento(Object memento) {
      if(!(memento is IMap)) 
            throw new ArgumentException("Unknown memento type!");
      IMap map = (IMap) memento;

      // Replaces Memento with whatever the map holds under this key, which is the same key
      // SaveMemento writes.
      this.Memento = (SequencerMemento)map.Get("y.layout.hierarchic.MementoSequencer.SequencerMemento");
   }

   public virtual void SaveMemento(Object memento) {
      if(!(memento is IMap))
            throw new ArgumentException("Unknown memento type!");

      IMap map = (IMap) memento;
      map.Put("y.layout.hierarchic.MementoSequencer.SequencerMemento", Memento);
   }

   public virtual GraphAlgorithms.NodeList[] GetSegments(App.Maps.LayoutGraph graph, GraphAlgorithms.IMutableStore dataProvider, 
      int w)
   {
      // Replay path: every node's id must already have a stored position, otherwise the method
      // throws.
      if(Memento != null && ! alwaysReapply) {
         GraphAlgorithms.NodeList[] ranks = new GraphAlgorithms.NodeList[w];
         for (int i = ranks.Length - 1; i >= 0; i--) {
            ranks[i] = new GraphAlgorithms.NodeList();
         }
         GraphAlgorithms.INodeCursor nodes = graph.GetNodeCursor();
         while(nodes.IsValid) {
            GraphAlgorithms.Vertex node = nodes.Node;
            Object id = GetId(node);
            if (Memento.Values.Get(id) == null) {
                throw new System.InvalidOperationException(
                    "No memento stored for " +id);
            }
                // The rank number from the data provider must lie in 0 to w - 1.
                ranks[dataProvider.GetIntValue(node)].Add(node);
                nodes.Advance();
         }

         Collections.IObjectList result = new GraphLayout.ObjectList(ranks.Length);
         for (int r = 0; r < ranks.Length; r++) {
            GraphAlgorithms.NodeList rank = ranks[r];
            // Empty ranks are dropped, so the result can be shorter than w and later rank indices
            // shift down.
            if(rank.Count > 0) {
               rank.SortWith(comparer);
               result.Add(rank);
            }
         }
         return (GraphAlgorithms.NodeList[])result.CopyToTypedArray(new GraphAlgorithms.NodeList[result.Count]);
      } else {
            if (Memento == null) {
                Memento = new SequencerMemento();
            }
            // Recording path: positions are counted from 0 per rank and overwrite earlier entries
            // for the same ids.
            GraphAlgorithms.NodeList[] ranks = untouchedLayerer.GetSegments(graph, dataProvider, w); //partition up the nodes into their given rank lists.
            IMap orderMap = Memento.Values;

            //go through all the given ranks
            for (int rankIndex = 0; rankIndex < ranks.Length; rankIndex++) {
                GraphAlgorithms.NodeList rank = ranks[rankIndex];
                int order = 0;
                for (GraphAlgorithms.ChainLink cell = rank.FirstCell; cell != null; cell = cell.GetPrevious(), order++) {
                    orderMap.Put(GetId(cell.Info), order);
                }
            }
            return ranks;
      }
   }

   /// <summary>
   /// Ids come from the accessor given to Initialize; a node without one is rejected.
   /// </summary>
   internal Object GetId(Object node) {
      Object id = untouchedIds.GetValue(node);
      if(id == null)
          throw new ArgumentException("No Id stored for "+node);
      return id;
   }

   public virtual void SetFrozen(bool alwaysReapply) {
      this.alwaysReapply = alwaysReapply;
   }

   public virtual void Reset() {
      untouchedLayerer = null;
      untouchedIds = null;
      Memento = null;
   }

   internal sealed class MementoComparer : System.Collections.IComparer {
        private readonly SequenceLayout _outerInstance;

        internal MementoComparer( SequenceLayout outerInstance) {
            this._outerInstance = outerInstance;
        }

    /// <summary>
    /// Subtracts the stored positions of the two nodes' ids, which were boxed ints written by
    /// GetSegments.
    /// </summary>
    int System.Collections.IComparer.Compare(Object x, Object y) {
         return GraphLayout.UtilityHelpers.ConvertToInt32((IConvertible)_outerInstance.Memento.Values.Get(
               _outerInstance.GetId(x))) -
               GraphLayout.UtilityHelpers.ConvertToInt32((IConvertible)_outerInstance.Memento.Values.Get(
               _outerInstance.GetId(y)));
   }
   }

   [Serializable]
   internal class  SequencerMemento {
        internal IMap Values;
   
      public SequencerMemento() {
         Values = new GraphLayout.HashMap();
      }
   }
}

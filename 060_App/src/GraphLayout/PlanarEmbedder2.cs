/*
 * Runs one planar embedding pass over the graph held by the EdgeRecoverer given to SetOwner.
 * Expand throws if SetOwner was not called first. Expand takes self-loops out and lets the
 * embedder from CreateEmbedder work on the recoverer. It then inserts the edges the embedder lists
 * through a FaceEdgeInserter, optionally reroutes the original edges, makes the face with most
 * edges the outer face and runs the embedding. One PausableTimer is reset before each phase, and
 * Collapse then calls FinishRecovery and RemoveMarkedEdges on the same recoverer.
 */
using System;
using System.Text;
using GraphAlgorithms;
using Algorithms;
using FlowSupport;

namespace GraphLayout
{
	internal class PlanarEmbedder2 : IBoundary
	{
		/// <summary>
		/// Every step of Expand and Collapse works on this object, so SetOwner must run before
		/// either.
		/// </summary>
		private EdgeRecoverer recoverer;
		private bool allowRandomization;
		private bool rerouteEdges;
		private bool useBiconnected;
		private bool handleMultipleEdges;
		/// <summary>
		/// Reset before each phase; embeddingTime, reinsertionTime and reroutingTime each hold its
		/// elapsed value truncated to int at the end of their phase.
		/// </summary>
		private PausableTimer	timer;
		private int			embeddingTime;
		private int			reinsertionTime;
		private int			reroutingTime;

		public virtual void SetOwner(EdgeRecoverer owner)
		{
			recoverer = owner;
		}

		public virtual bool RerouteEdges()
		{
			return rerouteEdges;
		}

		public virtual void SetRerouteEdges(bool value)
		{
			rerouteEdges = value;
		}

		public virtual bool UseBiconnected()
		{
			return useBiconnected;
		}

		public virtual void SetUseBiconnected(bool value)
		{
			useBiconnected = value;
		}

		public virtual bool HandleMultipleEdges()
		{
			return handleMultipleEdges;
		}

		public virtual void SetHandleMultipleEdges(bool value)
		{
			handleMultipleEdges = value;
		}

		/// <summary>
		/// The default of -1 is logged by Expand as no iteration bound, and the value is passed
		/// unchanged to FaceEdgeInserter.InsertAt.
		/// </summary>
		public virtual int RerouteIterations()
		{
			return rerouteIterations;
		}

		public virtual void SetRerouteIterations(int value)
		{
			rerouteIterations = value;
		}

		public virtual bool AllowRandomization()
		{
			return allowRandomization;
		}

		public virtual void SetAllowRandomization(bool value)
		{
			allowRandomization = value;
		}

		public virtual int RandomizationTries()
		{
			return randomizationTries;
		}

		public virtual void SetRandomizationTries(int value)
		{
			randomizationTries = value;
		}

		public virtual int EmbeddingTime()
		{
			return embeddingTime;
		}

		public virtual int ReinsertionTime()
		{
			return reinsertionTime;
		}

		public virtual int ReroutingTime()
		{
			return reroutingTime;
		}

		public virtual void Expand()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("\n***************************************");
			stringBuilder.Append("********   PLANAR EMBEDDING    ********");
			stringBuilder.Append("***************************************");
			Logger.TraceLineAtLevel(this, 0, stringBuilder);
			stringBuilder = new StringBuilder();
			stringBuilder.Append("\nSETTINGS:");
			stringBuilder.Append("  use biconnected components: " + useBiconnected);
			stringBuilder.Append("  edge rerouting enabled    : " + rerouteEdges);
			if (rerouteIterations == -1)
			{
				stringBuilder.Append("  no reroute iterations bound");
			}
			else
			{
				stringBuilder.Append("  reroute iterations        : " + rerouteIterations);
			}
			stringBuilder.Append("  allow randomization       : " + allowRandomization + "\n");
			Logger.TraceLineAtLevel(this, 3, stringBuilder);

			// The check comes after the settings trace, so a missing owner still logs the banner
			// and settings before the exception.
			if (recoverer == null)
			{
				throw new Exception("Forgot to set PlanarInformation!");
			}

            // The snapshot of the graph's edges is taken after RemoveSelfLoops; rerouting later
            // works on this snapshot, not on the list the embedder returns.
            SelfLoopPlanarizer selfLoops = new SelfLoopPlanarizer(recoverer);
            selfLoops.RemoveSelfLoops();
            EdgeList2 originalEdges = new EdgeList2(recoverer.Graph().GetEdgeCursor());

            // here begins the proper algorithm

            EdgeCollector collector = new EdgeCollector();
            collector.Collect(recoverer.Graph());

            timer.Reset();
            IContainerView embedder = null;
            // CreateEmbedder is asked only for the Value0 variant here; with useBiconnected its
            // PlanarityGuard is wrapped in a Planarizer, otherwise it is used directly.
            if(useBiconnected) {
                embedder = new Planarizer(CreateEmbedder(SwitchState.Value0));
            } else {
                embedder = CreateEmbedder(SwitchState.Value0);
            }

            // AddChild runs the embedder on the recoverer, and only this call is counted in
            // embeddingTime.
            embedder.AddChild(recoverer);
            this.embeddingTime = (int)this.timer.Elapsed();

            if (handleMultipleEdges)
            {
                 CrossingCostTracker costTracker = null;
                costTracker = new CrossingCostTracker();
                costTracker.AcceptsNode(recoverer);
            }

             FaceEdgeInserter inserter = new FaceEdgeInserter(recoverer);

            // The embedder's content is the edge list to reinsert; it goes both to the collector
            // and to the inserter, and its count is logged.
            EdgeList2 insertedEdges = embedder.GetContent(); //insertEdgeOrder

            Logger.TraceLineAtLevel(this, 3, "HANDLE MULTIPLE EDGES !");

            // Self-loops are put back and the collector updated before the timer reset, so neither
            // step counts toward reinsertionTime.
            selfLoops.ReinsertEdges();

            collector.AppendEdges(recoverer, insertedEdges);
            collector.Release();

            timer.Reset();
            Logger.TraceLineAtLevel(this, 0, "REINSERTION: " + insertedEdges.Count + "  graph edges");
            inserter.Insert(insertedEdges);

             // The embedding is validated only when logging is enabled for this object, and a
             // failed check throws.
             if (Logger.IsEnabledFor(this) && !recoverer.IsEmbeddingValid()) {
                 throw new Exception("Combinatorial Embedder failed !");
             }
            this.reinsertionTime = (int)this.timer.Elapsed();
            timer.Reset();

            // Rerouting takes the original-edge snapshot and the iteration bound;
            // CountOneMarkedNodes is logged before and after as the crossing count.
            if (rerouteEdges)
            {
                Logger.TraceLineAtLevel(this, 0, "REROUTE EDGES");
                Logger.TraceLineAtLevel(this, 0, "  number of crossings (before rerouting): " + recoverer.CountOneMarkedNodes());
                inserter.InsertAt(rerouteIterations, originalEdges);
                Logger.TraceLineAtLevel(this, 0, "  number of crossings (after rerouting): " + recoverer.CountOneMarkedNodes());
            }

            // The timer was reset after reinsertion, so with rerouting off reroutingTime measures
            // only the skipped check.
            this.reroutingTime = (int)this.timer.Elapsed();

            // The outer face is the one whose edge cursor has the largest Size; the strict
            // comparison keeps the first on ties, e.g. sizes 4, 6, 6 pick the first face of size
            // 6.
            Face largestFace = null;
            IDescriptor cursor = recoverer.EnumerateFaces();
            Face currentFace = null;
            while (cursor.IsValid) {
                currentFace = cursor.GetEntry();
                if(largestFace == null) {
                    largestFace = currentFace;
                }
                else if(largestFace.GetCursor().Size < currentFace.GetCursor().Size) {
                    largestFace = currentFace;
                }

                cursor.Advance();
            }
            recoverer.SetOuterFace(largestFace);
            recoverer.RunEmbedding();

            Logger.TraceLineAtLevel(this, 0, "\n**********************************");
            Logger.TraceLineAtLevel(this, 0, "***** PLANAR EMBEDDING DONE! *****");
            Logger.TraceLineAtLevel(this, 0, "**********************************\n");
        }

		public virtual void Collapse()
		{
			recoverer.FinishRecovery();
			recoverer.RemoveMarkedEdges();
		}

		/// <summary>
		/// Value0 gives a PlanarizerBase set up with the randomization settings and wrapped in
		/// PlanarityGuard, Value1 gives a ReversedEdgeBuilder, and any other state gives null.
		/// </summary>
		protected virtual IContainerView CreateEmbedder(SwitchState state)
		{
			if (state == SwitchState.Value0)
			{
				PlanarizerBase planarizer = new PlanarizerBase();

				planarizer.RandomizeOrder = allowRandomization;
				planarizer.MaxIterations = randomizationTries;

				return new PlanarityGuard(planarizer);
			}

			if (state != SwitchState.Value1)
			{
				return null;
			}
			return new ReversedEdgeBuilder();
		}

		private int rerouteIterations = -1;

		/// <summary>
		/// Default passed to PlanarizerBase.MaxIterations when randomization is used.
		/// </summary>
		private int randomizationTries = 30;

		public PlanarEmbedder2()
		{
            timer = new PausableTimer();
		}
	}


}

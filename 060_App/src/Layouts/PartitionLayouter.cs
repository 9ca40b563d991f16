/*
 * Sets up a partitioned layout built from an orthogonal core layouter (mixed style, perceived-bend
 * optimization), a component placer and a channel router for edges between partitions. The
 * GridSpacing and AspectRatio setters push their values into whichever of these parts currently
 * has the matching type. After swapping a part, the property has to be set again to configure the
 * new part. The constructor assigns the parts first and sets the two properties last so that the
 * setters reach them.
 */
using System;

namespace Layouts {
    
    
    internal class PartitionLayouter : App.Maps.PartitionedLayouter {
        
        /// <summary>
        /// Writing these fields directly skips the propagation done by the property setters.
        /// </summary>
        internal double aspectRatio;
        
        internal int gridSpacing;
        
        internal int partitionMargin;
        
        internal int routerMargin;
        
        public PartitionLayouter() {
            App.Maps.PartitionedLayouter.PartitionCountFinder partitionFinder = new App.Maps.PartitionedLayouter.PartitionCountFinder();
            base.PartitionFinder = partitionFinder;
            OrthogonalLayouter orthogonalLayouter = new OrthogonalLayouter();
            orthogonalLayouter.OptimizePerceivedBends = true;
            orthogonalLayouter.LayoutStyle = Scale.Mixed;
            base.CoreLayouter = orthogonalLayouter;
            App.Maps.PartitionedLayouter.ComponentPlacer componentPlacer = new App.Maps.PartitionedLayouter.ComponentPlacer();
            base.PartitionPlacer = componentPlacer;
            base.InterEdgeRouter = new App.Maps.PartitionedLayouter.ChannelInterEdgeRouter();
            this.AspectRatio = 1;
            this.GridSpacing = 20;
        }
        
        public virtual int GridSpacing {
            get {
                return this.gridSpacing;
            }
            set {
                // Example: 20 gives core grid 20, component spacing 40, component grid 20 and, for
                // an orthogonal inter-edge router, a minimum distance of min(20, 10) = 10. value /
                // 2 is integer division, so 25 gives 12.
                this.gridSpacing = value;
                if ((this.CoreLayouter is OrthogonalLayouter)) {
                    OrthogonalLayouter orthogonalLayouter = ((OrthogonalLayouter)(this.CoreLayouter));
                    orthogonalLayouter.Grid = value;
                }
                if ((this.PartitionPlacer is App.Maps.PartitionedLayouter.ComponentPlacer)) {
                    App.Maps.PartitionedLayouter.ComponentPlacer componentPlacer = ((App.Maps.PartitionedLayouter.ComponentPlacer)(this.PartitionPlacer));
                    componentPlacer.ComponentLayouter.ComponentSpacing = Convert.ToInt32((2 * value));
                    componentPlacer.ComponentLayouter.GridSpacing = Convert.ToInt32(value);
                }
                if ((this.InterEdgeRouter is App.Maps.PartitionedLayouter.OrthogonalInterEdgeRouter)) {
                    App.Maps.PartitionedLayouter.OrthogonalInterEdgeRouter orthogonalRouter = ((App.Maps.PartitionedLayouter.OrthogonalInterEdgeRouter)(this.InterEdgeRouter));
                    orthogonalRouter.OrthogonalEdgeRouter.MinimumDistance = ((double)(Math.Min(20, Convert.ToDouble((value / 2)))));
                }
                // The channel router margin is 0.125 whatever the spacing.
                if ((this.InterEdgeRouter is App.Maps.PartitionedLayouter.ChannelInterEdgeRouter)) {
                    App.Maps.PartitionedLayouter.ChannelInterEdgeRouter channelRouter = ((App.Maps.PartitionedLayouter.ChannelInterEdgeRouter)(this.InterEdgeRouter));
                    channelRouter.Margin = 0.125;
                }
            }
        }
        
        public virtual double AspectRatio {
            get {
                return this.aspectRatio;
            }
            set {
                this.aspectRatio = value;
                // Only a ComponentPlacer receives the ratio, passed with 1 as its second argument;
                // other placers are left as they are.
                if ((this.PartitionPlacer is App.Maps.PartitionedLayouter.ComponentPlacer)) {
                    App.Maps.PartitionedLayouter.ComponentPlacer componentPlacer = ((App.Maps.PartitionedLayouter.ComponentPlacer)(this.PartitionPlacer));
                    componentPlacer.ComponentLayouter.SetPreferredSize(value, 1);
                }
                if ((this.InterEdgeRouter is App.Maps.PartitionedLayouter.ChannelInterEdgeRouter)) {
                    App.Maps.PartitionedLayouter.ChannelInterEdgeRouter channelRouter = ((App.Maps.PartitionedLayouter.ChannelInterEdgeRouter)(this.InterEdgeRouter));
                    channelRouter.Margin = 0.125;
                }
            }
        }
    }
}

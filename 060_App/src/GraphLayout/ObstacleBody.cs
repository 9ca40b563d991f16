/*
 * Models a rectangle that pulls nodes back into its inner region and can shift a whole layout onto
 * its center. Every bounds setter keeps the cached center in step with left, top, width and
 * height. Evaluate gives a vertex zero force inside the rectangle shrunk by Scale on each side,
 * and a pull along one axis in the edge bands. In each of the four corners it uses a force from
 * ComputeCornerForce, mirrored into place. Process moves all nodes by one common offset.
 */
namespace GraphLayout {
    using System;
    using Collections;
    using App.Maps;
    using GraphAlgorithms;
    internal class ObstacleBody : IWorkItem, IFunctionEvaluator {
        private double width;
        private double height;
        private double left;
        private double top;
        private double centerX;
        private double centerY;
        public virtual void SetBounds(double left, double top, double width, double height) {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
            this.centerX = this.left + this.width / 2;
            this.centerY = this.top + this.height / 2;
        }

        public virtual double Scale {
            get {
                return this.scale;
            }
            set {
                this.scale = value;
            }
        }

        public virtual double ContactRatio {
            get {
                return this.contactRatio;
            }
            set {
                this.contactRatio = value;
            }
        }

        public virtual double Height {
            get {
                return this.height;
            }
            set {
                this.height = value;
                this.centerY = this.top + value / 2;
            }
        }

        public virtual double Width {
            get {
                return this.width;
            }
            set {
                this.width = value;
                this.centerX = this.left + value / 2;
            }
        }

        public virtual double Left {
            get {
                return this.left;
            }
            set {
                this.left = value;
                this.centerX = value + this.width / 2;
            }
        }

        public virtual double Top {
            get {
                return this.top;
            }
            set {
                this.top = value;
                this.centerY = value + this.height / 2;
            }
        }

        /// <summary>
        /// Fraction of Scale used as the corner contact distance; 0.5 with a Scale of 50 gives 25.
        /// </summary>
        private double contactRatio = 0.5;

        /// <summary>
        /// Field initializers run before constructor bodies, so the scale passed to the
        /// five-argument constructor replaces this 50.
        /// </summary>
        private double scale = 50;

        public ObstacleBody() {
            this.centerX = this.left + this.width / 2;
            this.centerY = this.top + this.height / 2;
        }

        public ObstacleBody(double left, double top, double width, double height, double scale) {
            this.centerX = this.left + this.width / 2;
            this.centerY = this.top + this.height / 2;
            this.SetBounds(left, top, width, height);
            this.scale = scale;
        }

        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result) {
            // Without a positive width and height, result is returned unchanged.
            if (!(this.width <= 0) && this.height > 0) {
                IVector positionVectorPosition;
                double halfInnerWidth;
                double halfInnerHeight;
                double dx;
                double dy;
                positionVectorPosition = vertex.GetVector();
                // Half-extents of the inner rectangle: a width of 200 and a scale of 50 give 50.
                // When the width is below twice the scale they turn negative, and no point gets
                // zero force.
                halfInnerWidth = (this.width - 2 * this.scale) / 2;
                halfInnerHeight = (this.height - 2 * this.scale) / 2;
                // dx and dy point from the vertex to the center. So -dx > halfInnerWidth means the
                // vertex is beyond the inner right edge, and -dy > halfInnerHeight means it is
                // beyond the inner edge on the larger-y side.
                dx = this.centerX - positionVectorPosition.GetX();
                dy = this.centerY - positionVectorPosition.GetY();
                if ((-dx > halfInnerWidth) && (-dy > halfInnerHeight)) {
                    // Each corner case passes positive distances past the nearest inner corner, so
                    // ComputeCornerForce works in one quadrant; the signs of the mirrored axes are
                    // flipped afterwards.
                    this.ComputeCornerForce(positionVectorPosition.GetX() -
                        (this.centerX + halfInnerWidth), positionVectorPosition.GetY() - (this.centerY + halfInnerHeight), result);
                    return result;
                }

                if ((dx > halfInnerWidth) && (-dy > halfInnerHeight)) {
                    this.ComputeCornerForce(-positionVectorPosition.GetX() +
                        (this.centerX - halfInnerWidth), positionVectorPosition.GetY() - (this.centerY + halfInnerHeight), result);
                    result.SetX(-result.GetX());
                    return result;
                }

                if ((dx > halfInnerWidth) && (dy > halfInnerHeight)) {
                    this.ComputeCornerForce(-positionVectorPosition.GetX() +
                        (this.centerX - halfInnerWidth), -positionVectorPosition.GetY() + (this.centerY - halfInnerHeight),
                        result);
                    result.SetX(-result.GetX());
                    result.SetY(-result.GetY());
                    return result;
                }

                if ((-dx > halfInnerWidth) && (dy > halfInnerHeight)) {
                    this.ComputeCornerForce(positionVectorPosition.GetX() -
                        (this.centerX + halfInnerWidth), -positionVectorPosition.GetY() + (this.centerY - halfInnerHeight),
                        result);
                    result.SetY(-result.GetY());
                    return result;
                }

                // Outside the corners, at most one axis is past the inner edge. Example: left 0,
                // width 200 and scale 50 give a centerX of 100 and a halfInnerWidth of 50. A
                // vertex at x 20 then has dx 80 and gets an X force of (80-50)/50 = 0.6 toward the
                // center.
                if (dx > 0) {
                    if (dx > halfInnerWidth) {
                        result.SetX((dx - halfInnerWidth) / this.scale);
                        result.SetY(0);
                        return result;
                    }

                    result.SetX(0);
                } else {
                    if (-dx > halfInnerWidth) {
                        result.SetX((dx + halfInnerWidth) / this.scale);
                        result.SetY(0);
                        return result;
                    }

                    result.SetX(0);
                }

                // This is reached only when x is inside the inner band, with X already set to 0.
                if (dy > 0) {
                    if (dy > halfInnerHeight) {
                        result.SetY((dy - halfInnerHeight) / this.scale);
                        return result;
                    }

                    result.SetY(0);
                } else {
                    if (-dy > halfInnerHeight) {
                        result.SetY((dy + halfInnerHeight) / this.scale);
                        return result;
                    }

                    result.SetY(0);
                }

                return result;
            }

            return result;
        }

        private void ComputeCornerForce(double offsetX, double offsetY, IMutableVector result) {
            double forceX;
            double forceY;
            double contactDistance;
            forceX = 0;
            forceY = 0;
            // Points at least contactDistance nearer the x side than the diagonal get a pure X
            // pull, and likewise for y. Example: scale 50, ratio 0.5 and offsets (60, 10) give
            // 60-25 ≥ 10, so the X force is -60/50 = -1.2.
            contactDistance = this.scale * this.contactRatio;
            if ((offsetX - contactDistance) >= offsetY) {
                forceX = -offsetX / this.scale;
            } else if ((offsetY - contactDistance) >= offsetX) {
                forceY = -offsetY / this.scale;
            } else if ((offsetX < contactDistance) && (offsetY < contactDistance) && (System.Math.Sqrt(offsetX * offsetX + offsetY * offsetY)
                <= contactDistance)) {
                forceX = -offsetX / this.scale;
                forceY = -offsetY / this.scale;
            } else {
                // (diagonal, diagonal) is the point on the corner's diagonal, closer to the
                // corner, that lies exactly contactDistance from the offsets. The force points
                // there with length (diagonal + contactDistance)/scale. The root stays real
                // because in this branch the offsets differ by less than contactDistance.
                double root = System.Math.Sqrt(contactDistance * contactDistance -
                        (offsetX - offsetY) * (offsetX - offsetY) / 2);
                double diagonal = (offsetX + offsetY) / 2 - root * 0.7071067811865476;
                double factor = (diagonal + contactDistance) / (this.scale * contactDistance);
                forceX = (diagonal - offsetX) * factor;
                forceY = (diagonal - offsetY) * factor;
            }

            result.SetX(forceX);
            result.SetY(forceY);
        }

        public virtual void Process(SimulationContext context, EnergyModel model) {
            double dx;
            double dy;
            INodeCursor graphNodeCursor;
            EnergyModel.NodeEnergy nodeEnergy;
            // The offset is this body's center minus the model's GetX and GetY; each node of the
            // model's graph is shifted by it, so relative positions are kept.
            dx = this.centerX - model.GetX();
            dy = this.centerY - model.GetY();
            graphNodeCursor = model.GetBox().GetNodeCursor();
            while (graphNodeCursor.IsValid) {
                nodeEnergy = model.GetNodeState(graphNodeCursor.Node);
                nodeEnergy.SetX(nodeEnergy.GetX() + dx);
                nodeEnergy.SetY(nodeEnergy.GetY() + dy);
                graphNodeCursor.Advance();
            }
        }
    }
}

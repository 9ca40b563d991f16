/*
 * Places a label relative to a node box at one of seventeen fixed positions, each chosen by one
 * bit of a flag mask: bits 1 to 128 lie outside the box, 256 is the center, and bits 512 to 65536
 * lie inside it. GetCandidates walks CandidateMasks and, for every bit enabled in the mask, asks
 * CalculatePosition for a top-left corner and wraps it as a candidate. GetModelParameter runs the
 * same enumeration on existing bounds and keeps the candidate that LabelPlacer.FindNearest
 * returns. Distance is the gap outside the box and the inset inside it.
 */
using App.Geometry;
using GraphAlgorithms;
using GraphLayout;

namespace App.Maps {
	internal class CandidateLabelModel : IEdgeLabelModel {
		/// <summary>
		/// Candidate flags in ascending order. GetCandidates emits candidates in this order, and
		/// each boxed entry becomes the model parameter of its candidate.
		/// </summary>
		internal static readonly int?[] CandidateMasks = new int?[]
		{
			1,
			2,
			4,
			8,
			16,
			32,
			64,
			128,
			256,
			512,
			1024,
			2048,
			4096,
			8192,
			16384,
			32768,
			65536
		};

		/// <summary>
		/// DefaultParameter returns one of these boxed values, so repeated calls hand out the same
		/// instance.
		/// </summary>
		private static readonly object CenterParameter = 256;

		private static readonly object NorthEastParameter = 4;

		private static readonly object NorthParameter = 1;

		private static readonly object EastParameter = 8;

		/// <summary>
		/// Gap between the label and the box edge: it is added outside the box and subtracted as an
		/// inset for the inside positions.
		/// </summary>
		private double distance;

		/// <summary>
		/// Enabled candidate bits, fixed at construction.
		/// </summary>
		private readonly int mask;

		/// <summary>
		/// The inset between label and node box defaults to 4.0; the candidates to the eight positions
		/// outside the box (bits 1 to 128).
		/// </summary>
		public CandidateLabelModel() : this((ViewFlags)255)
		{
		}

		public CandidateLabelModel(ViewFlags candidateMask) : this(candidateMask, 4.0)
		{
		}

		public CandidateLabelModel(ViewFlags candidateMask, double inset)
		{
			this.distance = inset;
			this.mask = (int)candidateMask;
		}

		public virtual ViewFlags CandidateMask
		{
			get
			{
				return (ViewFlags)this.mask;
			}
		}

		public virtual double Distance
		{
			get
			{
				return this.distance;
			}
			set
			{
				this.distance = value;
			}
		}

		public virtual object DefaultParameter
		{
			get
			{
				// The preference order is center (256), then 4, then 1, then 8. If none of these
				// bits is set, the center parameter is returned even when bit 256 is not enabled,
				// so the result need not pass HasCandidate.
				bool flag = (this.mask & 256) != 0;
				object result;
				if (flag)
				{
					result = CandidateLabelModel.CenterParameter;
				}
				else
				{
					if ((this.mask & 4) != 0)
					{
						result = CandidateLabelModel.NorthEastParameter;
					}
					else
					{
						if ((this.mask & 1) != 0)
						{
							result = CandidateLabelModel.NorthParameter;
						}
						else
						{
							if ((this.mask & 8) != 0)
							{
								result = CandidateLabelModel.EastParameter;
							}
							else
							{
								result = CandidateLabelModel.CenterParameter;
							}
						}
					}
				}
				return result;
			}
		}

		public virtual bool HasCandidate(object parameter)
		{
			// True when the parameter shares any bit with the mask, so a combined value matches if
			// one of its bits is enabled.
			int value = UtilityHelpers.ConvertToInt32((int?)parameter);
			return (this.mask & value) != 0;
		}

		public virtual Point2 GetPosition(Extent labelSize, IRectangle nodeBox, object parameter)
		{
			return this.CalculatePosition(labelSize, nodeBox, (ViewFlags)UtilityHelpers.ConvertToInt32((int?)parameter));
		}

		public virtual ObjectLinkedList GetCandidates(ILabelHolder label, IRectangle nodeBox)
		{
			ObjectLinkedList candidates = new ObjectLinkedList();
			Extent box = label.Box;
			for (int i = 0; i < CandidateLabelModel.CandidateMasks.Length; i++)
			{
				int candidateMask = UtilityHelpers.ConvertToInt32(CandidateLabelModel.CandidateMasks[i]);
				if ((this.mask & candidateMask) != 0)
				{
					bool isInternal = false;
					// Flags 256 and above (the center and the inside positions) are marked
					// internal; the eight outside flags are not.
					switch (candidateMask)
					{
					case 256:
					case 512:
					case 1024:
					case 2048:
					case 4096:
					case 8192:
					case 16384:
					case 32768:
					case 65536:
						isInternal = true;
						break;
					}
					// All candidates share the label's current size and differ only in position.
					Point2 pos = this.CalculatePosition(box, nodeBox, (ViewFlags)candidateMask);
					candidates.Add(new OwnedLabel(pos, box, CandidateLabelModel.CandidateMasks[i], label, isInternal));
				}
			}
			return candidates;
		}

		protected virtual Point2 CalculatePosition(Extent labelSize, IRectangle nodeBox, ViewFlags candidate)
		{
			// Both coordinates stay NaN for any value that matches no handled flag, such as a
			// combination of bits or 3.
			double x = double.NaN;
			double y = double.NaN;
			int position = (int)candidate;
			// Example with box (0,0,100,40), label 20x10 and Distance 4: flag 1 gives x = 0 + (100
			// - 20) / 2 = 40 and y = 0 - 10 - 4 = -14, centered above the box. Flag 8 gives (104,
			// 15), beside the right edge. Flag 256 gives (40, 15).
			if (position <= 256)
			{
				if (position <= 16)
				{
					switch (position)
					{
					case 1:
						x = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
						y = nodeBox.Y - labelSize.Height - this.Distance;
						break;
					// Corner positions 2, 4, 64 and 128 apply the Distance gap horizontally only.
					// The label's bottom sits on the box top for 2 and 4, and its top sits on the
					// box bottom for 64 and 128.
					case 2:
						x = nodeBox.X - labelSize.Width - this.Distance;
						y = nodeBox.Y - labelSize.Height;
						break;
					case 3:
						break;
					case 4:
						x = nodeBox.X + nodeBox.Width + this.Distance;
						y = nodeBox.Y - labelSize.Height;
						break;
					case 8:
						x = nodeBox.X + nodeBox.Width + this.Distance;
						y = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
						break;
					default:
						if (position == 16)
						{
							x = nodeBox.X - labelSize.Width - this.Distance;
							y = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
						}
						break;
					}
				}
				else if (position <= 64)
				{
					if (position != 32)
					{
						if (position == 64)
						{
							x = nodeBox.X - labelSize.Width - this.Distance;
							y = nodeBox.Y + nodeBox.Height;
						}
					}
					else
					{
						x = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
						y = nodeBox.Y + nodeBox.Height + this.Distance;
					}
				}
				else if (position != 128)
				{
					if (position == 256)
					{
						x = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
						y = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
					}
				}
				else
				{
					x = nodeBox.X + nodeBox.Width + this.Distance;
					y = nodeBox.Y + nodeBox.Height;
				}
			}
			else if (position <= 4096)
			{
				// Flags 512 to 65536 place the label inside the box, with Distance as an inset
				// from the nearest edges. 1024 is top center and 512 bottom center; 2048 and 4096
				// are left and right middle; 8192, 16384, 32768 and 65536 are the top-left,
				// top-right, bottom-left and bottom-right inner corners.
				if (position <= 1024)
				{
					if (position != 512)
					{
						if (position == 1024)
						{
							x = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
							y = nodeBox.Y + this.Distance;
						}
					}
					else
					{
						x = nodeBox.X + (nodeBox.Width - labelSize.Width) / 2.0;
						y = nodeBox.Y + (nodeBox.Height - labelSize.Height) - this.Distance;
					}
				}
				else if (position != 2048)
				{
					if (position == 4096)
					{
						x = nodeBox.X + (nodeBox.Width - labelSize.Width) - this.Distance;
						y = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
					}
				}
				else
				{
					x = nodeBox.X + this.Distance;
					y = nodeBox.Y + (nodeBox.Height - labelSize.Height) / 2.0;
				}
			}
			else if (position <= 16384)
			{
				if (position != 8192)
				{
					if (position == 16384)
					{
						x = nodeBox.X + (nodeBox.Width - labelSize.Width) - this.Distance;
						y = nodeBox.Y + this.Distance;
					}
				}
				else
				{
					x = nodeBox.X + this.Distance;
					y = nodeBox.Y + this.Distance;
				}
			}
			else if (position != 32768)
			{
				if (position == 65536)
				{
					x = nodeBox.X + (nodeBox.Width - labelSize.Width) - this.Distance;
					y = nodeBox.Y + (nodeBox.Height - labelSize.Height) - this.Distance;
				}
			}
			else
			{
				x = nodeBox.X + this.Distance;
				y = nodeBox.Y + (nodeBox.Height - labelSize.Height) - this.Distance;
			}
			return new Point2(x, y);
		}

		public virtual object GetModelParameter(Rectangle2 labelBounds, IRectangle nodeBox)
		{
			// A throwaway owner carries the bounds so that GetCandidates can generate every
			// enabled position for a label of that size.
			LabelOwner owner = new LabelOwner();
			owner.Box = labelBounds;
			ObjectLinkedList pl = this.GetCandidates(owner, nodeBox);
			bool empty = pl.Empty;
			object result;
			// With no enabled bits there are no candidates, so the default parameter is returned.
			if (empty)
			{
				result = this.DefaultParameter;
			}
			else
			{
				// The chosen candidate's parameter is one of the boxed CandidateMasks entries.
				result = LabelPlacer.FindNearest(pl, labelBounds.Location).ModelParameter;
			}
			return result;
		}
	}
}

/*
 * Extends LabelSlot with a label model, written through the EdgeLabelModel setter and read through
 * LabelModel, and with a preferred placement stored as a signed byte.
 */
namespace App.Maps {
	internal class EdgeLabelSlot : LabelSlot, IEdgeLabelHolder {
		private INodeLabelModel labelModel;

		private sbyte preferredPlacement;

		public virtual INodeLabelModel LabelModel
		{
			get
			{
				return this.labelModel;
			}
		}

		public virtual INodeLabelModel EdgeLabelModel
		{
			set
			{
				this.labelModel = value;
			}
		}

		public virtual LabelPlacement2 PreferredPlacement
		{
			get
			{
				return (LabelPlacement2)this.preferredPlacement;
			}
			set
			{
				this.preferredPlacement = (sbyte)value;
			}
		}
	}
}

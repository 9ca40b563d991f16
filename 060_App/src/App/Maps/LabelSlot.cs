/*
 * Mutable holder of a label's bounds box and model parameter; either value can be replaced at any
 * time without checks.
 */
using App.Geometry;

namespace App.Maps {
	internal class LabelSlot : ILabelBoxHolder {
		private Rectangle2 box;

		private object modelParameter;

		public virtual Rectangle2 Box
		{
			get
			{
				return this.box;
			}
			set
			{
				this.box = value;
			}
		}

		public virtual object ModelParameter
		{
			get
			{
				return this.modelParameter;
			}
			set
			{
				this.modelParameter = value;
			}
		}
	}
}

namespace GraphLayout
{
	/// <summary>
	/// Base of the force settings handed to the energy model's listeners: it keeps the model they
	/// come from.
	/// </summary>
	internal class ForceModelBase
	{
		protected ForceModelBase(EnergyModel model)
		{
			Model = model;
		}

		public EnergyModel Model { get; }
	}
}

namespace GraphLayout
{
	/// <summary>
	/// The cool-down options' cap force: pulls each node towards the centre of the layout (the mean
	/// position of all nodes), the more the farther it has strayed, so the drawing stays together.
	/// Its weight (CapValue) is 0 unless a high compactness preset turns it on. Written from its
	/// caller (CoolDownOptions); the class was in no file.
	/// </summary>
	internal class CapEvaluator : IFunctionEvaluator
	{
		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
		{
			IVector center = context.Layout.GetVector();
			IVector position = vertex.GetVector();
			result.SetCoordinates(center.GetX() - position.GetX(), center.GetY() - position.GetY(), center.GetZ() - position.GetZ());
			return result;
		}
	}
}

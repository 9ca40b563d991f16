/*
 * A do-nothing IUpdateProject singleton; Check and Execute have empty bodies.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class NullUpdater : IUpdateProject
	{
		public static readonly NullUpdater Instance = new NullUpdater();

		private NullUpdater()
		{
		}

		public void Check()
		{
		}

		public void Execute()
		{
		}
	}
}

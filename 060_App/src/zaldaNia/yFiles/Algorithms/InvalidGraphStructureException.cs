namespace zaldaNia.yFiles.Algorithms
{
	using System;

	/// <summary>
	/// Exception that is raised by several algorithms on invalid graph input.
	/// </summary>
    [Serializable]
	public class InvalidGraphStructureException : System.ArgumentException
	{
		/// <param name="msg">an error message
		/// </param>
		public InvalidGraphStructureException(System.String msg):base(msg)
		{
		}
	}
}

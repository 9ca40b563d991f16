namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// The prefix, such as "[linked].[db].", that population queries put before catalog views
	/// so that they read a linked server's database.
	/// </summary>
	public sealed class LinkedServerQualifier
	{
		private readonly string _prefix;

		public LinkedServerQualifier(string prefix)
		{
			_prefix = prefix;
		}

		public override string ToString()
		{
			return _prefix;
		}
	}
}

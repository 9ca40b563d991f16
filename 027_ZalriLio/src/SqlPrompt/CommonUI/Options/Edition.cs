namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	/// <summary>
	/// The licensed edition of the product.
	/// </summary>
	public enum Edition
	{
		/// <summary>
		/// Unknown is 0, so default(Edition) is Unknown.
		/// </summary>
		Unknown = 0,
		Expired = 1,
		Trial = 256,
		Standard = 512,
		Professional = 768
	}
}

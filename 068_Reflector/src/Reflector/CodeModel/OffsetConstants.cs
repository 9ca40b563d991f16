namespace Reflector.CodeModel
{
	/// <summary>
	/// Constants that are used in IHasIlOffset.IlOffset property as special constants to
	/// indicate various special cases.
	/// </summary>
	public class OffsetConstants
	{
		/// <summary>
		/// Indicates that the IlOffsset is not set yet.
		/// </summary>
		public const int c_NotSet = -1;
		/// <summary>
		/// Indicates that the IlOffset or an instruction is a code that was artificially introduced by 
		/// the compiler and does not appear in code. For example extra $VB$ variables introduced by VB.NET.
		/// </summary>
		public const int c_ArtificallyIntroduced = -2;
		/// <summary>
		/// Indicates that number of instructions removed due to translation or some sort of optimization.
		/// </summary>
		public const int c_RemovedInTranslation = -3;
	}

}

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// An interface for candidates that can be loaded and unloaded from the cache
	/// </summary>
	/// <remarks>These calls don't necessarily need to load the entire object from cache right away. Loading things lazily can be okay.</remarks>
	public interface ILoadableCandidate
	{
		/// <summary>
		/// Loading may be lazy, so IsLoaded may be false after Load returns.
		/// </summary>
		string FriendlyName { get; }
		string QualifiedName { get; }

		bool IsLoaded { get; }
		bool IsLoading { get; }

		void Load();
		void UnLoad();
		/// <summary>
		/// Stops a load that is still in progress.
		/// </summary>
		void CancelLoad();
	}
}

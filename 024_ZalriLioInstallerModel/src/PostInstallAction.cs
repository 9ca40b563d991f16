using System;

namespace ZalriLio.Installer.Model
{
	/// <summary>
	/// After an installer is completed, there are actions which might be taken, like launching the installed product.
	/// For each of the possible actions which might be taken, and each product, we need to know the default behavious,
	/// and the preferred behaviour.
	/// This class allows us to aggregate all these actions before any products are installed, and ask the user
	/// to pick what they should be.
	/// </summary>
	public class PostInstallAction
	{
	    /// <summary>
	    /// This value is the path of a file which will be executed when executing this post install action
	    /// </summary>
	    public string FileToBeExecuted { get; set; }
	    public bool LaunchByDefault { get; set; }

	    /// <summary>
	    /// A launch is requested only when a file is set. A null or empty FileToBeExecuted means
	    /// nothing runs, whatever LaunchByDefault says.
	    /// </summary>
	    public bool RequestLaunch => !String.IsNullOrEmpty(FileToBeExecuted);
	}
}

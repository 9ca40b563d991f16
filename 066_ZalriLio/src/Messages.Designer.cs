using System.Resources;

/// <summary>
/// The engine's, scripting's and search's message strings (Messages.resx beside this file).
/// </summary>
internal partial class Messages
{
	private static ResourceManager s_EngineResources;

	private static ResourceManager EngineResources
	{
		get
		{
			if (s_EngineResources == null)
			{
				s_EngineResources = new ResourceManager("Messages", typeof(Messages).Assembly);
			}
			return s_EngineResources;
		}
	}

	/// <summary>
	/// The message with the given ID, or null when there is none.
	/// </summary>
	public static string GetString(string id)
	{
		return EngineResources.GetString(id);
	}

	/// <summary>
	/// The message with the given ID; a missing ID throws MissingManifestResourceException.
	/// </summary>
	public static string FastRes(string id)
	{
		string text = EngineResources.GetString(id);
		if (text == null)
		{
			throw new MissingManifestResourceException(id);
		}
		return text;
	}
}

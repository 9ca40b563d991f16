namespace ZalriLio.SQLToolsUI.ProjectConfiguration.Options
{
	/// <summary>
	/// Option interface
	/// </summary>
	public interface IOption
	{
		/// <summary>
		/// The unique identifier for the option.
		/// </summary>
		/// <remarks>
		/// Currently used to look up the resource IDs for help, label and description strings.
		/// </remarks>
		string Identifier { get; }

		/// <summary>
		/// The value of the option.
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// The value changed event.
		/// </summary>
		event System.EventHandler ValueChanged;
	}

    /// <summary>
    /// An option user interface element
    /// </summary>
    /// <remarks>
    /// Also controls the <see cref="OptionChecker"/> object associated with this view.
    /// Should interact with model data via the <see cref="OptionChecker.Option"/> object of the
    /// attached <see cref="OptionChecker"/>.
    /// </remarks>
    public interface IOptionView
    {
		/// <summary>
		/// Represents the method that will handle the OptionHotTracked event.
		/// </summary>
        event System.EventHandler<OptionEventArgs> OptionHotTracked;

		/// <summary>
		/// The controller object that is the view.
		/// </summary>
		OptionController Controller { get; }

		/// <summary>
		/// Represents the method that will handle the Disposed event.
		/// </summary>
		event System.EventHandler Disposed;
    }

	/// <summary>
	/// Specifies the type of the option resource.
	/// </summary>
	/// <remarks>The type of the option supports grouping the resources by type and thereby creating 
	/// a specialized case of ResourceManager that only returns the resource character strings.</remarks>
	public enum OptionResourceType
	{
		/// <summary>
		/// Type of the option resource is title.
		/// </summary>
		Title,

		/// <summary>
		/// Type of the option resource is descriptionTitle
		/// </summary>
		DescriptionTitle,

		/// <summary>
		/// Type of the option resource is help.
		/// </summary>
		Help,
	}

}

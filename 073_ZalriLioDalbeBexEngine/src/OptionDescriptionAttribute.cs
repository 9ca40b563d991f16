using System;
using System.ComponentModel;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Attribute to help format the options to the user.
	/// </summary>
	[AttributeUsage( AttributeTargets.Field )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public sealed class OptionDescriptionAttribute : Attribute
	{
		/// <summary>
		/// Both values are stored exactly as given. Unlike OptionDescriptionDCAttribute, no
		/// resource lookup is done here.
		/// </summary>
		private readonly string m_FriendlyName;
        private readonly string m_HelpText;
		
        /// <summary>
		/// Initializes a new instance of the <see cref="OptionDescriptionAttribute"/> class.
		/// </summary>
		/// <param name="friendlyName">Friendly name of the option for display.</param>
        /// <param name="helpText">Help text for the option.</param>
		public OptionDescriptionAttribute( string friendlyName, string helpText )
        {
			// No check is made for null or empty text, so display code gets whatever the attribute
			// supplied.
			m_FriendlyName = friendlyName;
            m_HelpText = helpText;
		}

		/// <summary>
		/// Gets the friendly name for the option.
		/// </summary>
		public string FriendlyName 
        {
			get { return m_FriendlyName; }
		}

        /// <summary>
        /// Gets the help text for the option.
        /// </summary>
        public string HelpText
        {
            get { return m_HelpText; }
        }

	}
}

using System;
using System.Resources;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.DalbeBex.Engine.Settings;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Overrides the value in the attribute
	/// </summary>
	[AttributeUsage( AttributeTargets.Field )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public sealed class OptionDescriptionDCAttribute : Attribute
	{
		private readonly string m_FriendlyName;
		private readonly string m_HelpText;
		/// <summary>
		/// Shared by all instances. The constructor arguments are resource keys, not display text.
		/// </summary>
		private static readonly ResourceManager s_Resources = new ResourceManager( typeof (DataCompareOptionsRes) );
		
		public OptionDescriptionDCAttribute( string friendlyName, string helpText ) 
		{
			// The strings are resolved once, at construction, with the current UI culture. A key
			// that is not found gives null.
			m_FriendlyName = s_Resources.GetString( friendlyName );
			m_HelpText = s_Resources.GetString( helpText );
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

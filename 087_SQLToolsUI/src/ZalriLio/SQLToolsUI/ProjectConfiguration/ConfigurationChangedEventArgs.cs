/*
 * Carries one flag telling configuration-changed handlers whether their mappings should be
 * refreshed.
 */
namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	using System;

	public sealed class ConfigurationChangedEventArgs : EventArgs
	{
		private readonly bool _refreshMappings;

		public ConfigurationChangedEventArgs(bool refreshMappings)
		{
			this._refreshMappings = refreshMappings;
		}

		public bool RefreshMappings => this._refreshMappings;
	}
}

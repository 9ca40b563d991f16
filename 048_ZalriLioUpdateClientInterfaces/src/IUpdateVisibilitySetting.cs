using System;

namespace ZalriLio.Update.Client.Interfaces
{
	//Allows a particular update to be hidden from the user
	public interface IUpdateVisibilitySetting
	{
		/// <summary>
		/// The update is hidden until nextVisible and shown again after it.
		/// </summary>
		void SetUpdateVisibility(IUpdate update, DateTime nextVisible);
		DateTime GetUpdateVisibility(IUpdate update);
	}
}

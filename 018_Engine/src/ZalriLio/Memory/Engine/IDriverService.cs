/*
 * Describes a driver service by its names, image file and device name; Load reports success as a
 * bool, and IsLoaded and Unload cover its state.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IDriverService : IDisposable
	{
		string ServiceName
		{
			get;
			set;
		}

		string DisplayName
		{
			get;
			set;
		}

		string ImageFileName
		{
			get;
			set;
		}

		string PrimaryDeviceName
		{
			get;
			set;
		}

		bool Load();

		bool IsLoaded
		{
			get;
		}

		void Unload();
	}
}

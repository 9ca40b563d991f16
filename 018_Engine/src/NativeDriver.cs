using ZalriLio.Memory.Engine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Owns the driver state pointer returned by NativeStartDriver. That pointer is what
/// NativeStopDriver later receives.
/// </summary>
public class NativeDriver : IDriverService, IDisposable
{
	#region Fields

	private string _imageFileName = string.Empty;
	private string _serviceName = string.Empty;
	private string _displayName = string.Empty;
	private string _primaryDeviceName = string.Empty;
	private bool _isLoaded = false;
	private bool _isDisposed = false;
	private IntPtr _driverState;

	#endregion

	#region P/Invokes

	[DllImport("native.dll", EntryPoint="NativeStartDriver")]
	private static extern IntPtr NativeStartDriver(string serviceName, string displayName, string imageFileName);

	[DllImport("native.dll", EntryPoint="NativeStopDriver")]
	private static extern int NativeStopDriver(IntPtr driverState);

	#endregion

	#region IDriverService Members

	public void Dispose()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	public string ServiceName
	{
		get
		{
			return _serviceName;
		}

		set
		{
			_serviceName = value;
		}
	}

	public string DisplayName
	{
		get
		{
			return _displayName;
		}

		set
		{
			_displayName = value;
		}
	}

	public string ImageFileName
	{
		get
		{
			return _imageFileName;
		}

		set
		{
			_imageFileName = value;
		}
	}

	public string PrimaryDeviceName
	{
		get
		{
			return _primaryDeviceName;
		}

		set
		{
			_primaryDeviceName = value;
		}
	}

	/// <summary>
	/// Returns false when already loaded or when the native start returns a null state. Throws from
	/// Validate before any native call.
	/// </summary>
	public bool Load()
	{
		if (_isLoaded == true)
			return false;

		this.Validate();

		_driverState = NativeStartDriver(_serviceName, _displayName, _imageFileName);
		if (_driverState == IntPtr.Zero)
			return false;

		_isLoaded = true;
		return true;
	}

	public bool IsLoaded
	{
		get
		{
			return _isLoaded;
		}
	}

	/// <summary>
	/// Calling this when not loaded does nothing. Otherwise the driver is stopped and the loaded
	/// flag is cleared.
	/// </summary>
	public void Unload()
	{
		if (_isLoaded == false)
			return;

		DoUnload();
		_isLoaded = false;
	}

	#endregion

	#region Worker Methods

	private void DoUnload()
	{
		if (_driverState != IntPtr.Zero)
			NativeStopDriver(_driverState);
	}

	/// <summary>
	/// All three names must be non-null and non-empty, and the image file must exist on disk.
	/// </summary>
	private void Validate()
	{
		if (_serviceName == null ||
			_displayName == null ||
			_imageFileName == null ||
			_serviceName.Length == 0 ||
			_displayName.Length == 0 ||
			_imageFileName.Length == 0) throw new System.InvalidOperationException();

		if (!System.IO.File.Exists(_imageFileName)) throw new System.IO.FileNotFoundException(string.Empty, _imageFileName);
	}

	/// <summary>
	/// DoUnload runs whether or not disposing is set. The flag makes repeat calls no-ops.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if(!_isDisposed)
		{
			if(disposing)
			{
			}

			this.DoUnload();
			_isDisposed = true;
		}	
	}

	#endregion
}

/*
 * Registers a kernel driver file as a demand-start service with the Service Control Manager,
 * starts it, and later stops and deletes it. Install opens the manager and the service and keeps
 * both handles in fields; CloseHandles is the matching teardown that uses them. The myIsRunning
 * flag ties the two together: Install refuses to run while it is set, and CloseHandles does
 * nothing unless it is set. The name, display name and binary path must be set through the setters
 * before Install.
 */
using ZalriLio.Memory.Engine;
using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Installs and starts a driver through the Service Control Manager, and
/// stops and removes it again.
/// </summary>
public class ServiceInstaller
{
  #region Native SCM calls and structures

  /// <summary>
  /// Access rights, service type, start type, error control and control code values passed to the
  /// advapi32 service calls.
  /// </summary>
  private const uint SC_MANAGER_CREATE_SERVICE = 0x0002;
  private const uint SERVICE_START = 0x0010;
  private const uint SERVICE_STOP = 0x0020;
  private const uint SERVICE_DELETE = 0x10000;
  private const uint SERVICE_KERNEL_DRIVER = 0x0001;
  private const uint SERVICE_DEMAND_START = 0x0003;
  private const uint SERVICE_ERROR_IGNORE = 0x0000;
  private const uint SERVICE_CONTROL_STOP = 0x0001;

  [DllImport("advapi32.dll", EntryPoint="OpenSCManager", CharSet=CharSet.Auto)]
  private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint desiredAccess);

  [DllImport("advapi32.dll", EntryPoint="CreateService", CharSet=CharSet.Auto)]
  private static extern IntPtr CreateService(IntPtr scmHandle, string serviceName, string displayName,
      uint desiredAccess, uint serviceType, uint startType, uint errorControl,
      string binaryPathName, IntPtr loadOrderGroup, IntPtr tagId, IntPtr dependencies,
      IntPtr serviceStartName, IntPtr password);

  [DllImport("advapi32.dll", EntryPoint="OpenService", CharSet=CharSet.Auto)]
  private static extern IntPtr OpenService(IntPtr scmHandle, string serviceName, uint desiredAccess);

  [DllImport("advapi32.dll", EntryPoint="StartService")]
  private static extern int StartService(IntPtr serviceHandle, uint numServiceArgs, IntPtr serviceArgVectors);

  [DllImport("advapi32.dll", EntryPoint="ControlService")]
  private static extern int ControlService(IntPtr serviceHandle, uint control, IntPtr serviceStatus);

  [DllImport("advapi32.dll", EntryPoint="DeleteService")]
  private static extern int DeleteService(IntPtr serviceHandle);

  [DllImport("advapi32.dll", EntryPoint="CloseServiceHandle")]
  private static extern int CloseServiceHandle(IntPtr handle);

  #endregion

  #region Marshalled defintions

  /// <summary>
  /// A 56-byte buffer that receives the status written by ControlService; its fields are never
  /// read.
  /// </summary>
  private struct ServiceStatusBlock
  {
    public ulong Value1;
    public ulong Value2;
    public ulong Value3;
    public ulong Value4;
    public ulong Value5;
    public ulong Value6;
    public ulong Value7;
  }

  #endregion

  #region Public properties
  public string GetBinaryPath() { return myPath; }

  public void SetBinaryPath(string value) { myPath = value; }

  public string GetServiceName() { return myServiceName; }

  public void SetServiceName(string value) { myServiceName = value; }

  public string GetDisplayName() { return myDisplayName; }

  public void SetDisplayName(string value) { myDisplayName = value; }
  #endregion Public properties

  #region Public methods
  public bool Install()
  {
    if (myIsRunning == true)
      return false;

    // Validation happens here rather than in the setters, so a null or empty name, display name or
    // path throws InvalidOperationException instead of returning false.
    if ((myDisplayName == null) || (myServiceName == null) || (myPath == null) ||
        (myDisplayName.Length == 0) || (myServiceName.Length == 0) || (myPath.Length == 0))
        throw new InvalidOperationException();

    if (File.Exists(myPath) == false)
      throw new FileNotFoundException(String.Empty, myPath);

    myScmHandle = OpenSCManager(null, null, SC_MANAGER_CREATE_SERVICE);
    if (myScmHandle == IntPtr.Zero)
      return false;

    try
    {
      // SERVICE_KERNEL_DRIVER + SERVICE_DEMAND_START + SERVICE_ERROR_IGNORE
      myServiceHandle = CreateService(myScmHandle, myServiceName, myDisplayName,
          SERVICE_START | SERVICE_DELETE | SERVICE_STOP,
          SERVICE_KERNEL_DRIVER,
          SERVICE_DEMAND_START, SERVICE_ERROR_IGNORE,
          myPath, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
      // CreateService returns zero when the service cannot be created, for instance when a service
      // with this name already exists. The code then tries to open a service of that name with the
      // same access rights.
      if (myServiceHandle == IntPtr.Zero)
        myServiceHandle = OpenService(myScmHandle, myServiceName, SERVICE_START|SERVICE_DELETE|SERVICE_STOP);

      if (myServiceHandle == IntPtr.Zero)
          throw new Exception();

      try
      {
        // A start failure deletes and closes the service and rethrows. The outer catch then also
        // closes the manager handle, and Install returns false with both handles zero and
        // myIsRunning still false.
        if (StartService(myServiceHandle, 0, IntPtr.Zero) == 0)
            throw new Exception();
      }
      catch (Exception)
      {
        // delete service, close service. we can't continue.
        DeleteService(myServiceHandle);
        CloseServiceHandle(myServiceHandle);
        myServiceHandle = IntPtr.Zero;
        throw;
      }
    }
    catch (Exception)
    {
      // close the SCM handle, otherwise we fail.
      CloseServiceHandle(myScmHandle);
      myScmHandle = IntPtr.Zero;
      return false;
    }

    // Reached only when the service started; CloseHandles relies on this flag to release the
    // handles.
    myIsRunning = true;
    return true;
  } // Install
  
  public bool IsRunning() { return myIsRunning; }
  
  public void CloseHandles()
  {
    if (myIsRunning == false)
      return;

    if (myServiceHandle != IntPtr.Zero)
    {
      // The status block filled in by the stop request is disregarded.
      GCHandle pin = GCHandle.Alloc(default(ServiceStatusBlock), GCHandleType.Pinned);
      // ControlService needs a status buffer address, so a boxed, pinned ServiceStatusBlock
      // supplies one, and the pin is freed right after the call. The stop result is not checked,
      // so DeleteService runs even if the stop fails.
      ControlService(myServiceHandle, SERVICE_CONTROL_STOP, pin.AddrOfPinnedObject());
      pin.Free();

      DeleteService(myServiceHandle);
      CloseServiceHandle(myServiceHandle);
      myServiceHandle = IntPtr.Zero;
    }

    if (myScmHandle != IntPtr.Zero)
    {
      CloseServiceHandle(myScmHandle);
      myScmHandle = IntPtr.Zero;
    }

    // Clearing the flag lets Install run again on this instance.
    myIsRunning = false;
  } // CloseHandles
  #endregion Public methods

  #region Private data
  // Initialied in Install, and then released by CloseHandles.
  private IntPtr myScmHandle = IntPtr.Zero;
  private IntPtr myServiceHandle = IntPtr.Zero;

  private string myPath = String.Empty;
  private string myServiceName = String.Empty;
  private string myDisplayName = String.Empty;

  // Whether this service has started.
  private bool myIsRunning = false;
  #endregion Private data
} // ServiceInstaller

using ZalriLio.Memory.Engine;
using System;

/// <summary>
/// Base class for debug engine connections; tracks the attached process and disposal.
/// </summary>
public class DebugEngineBase : IDebugTarget, IDisposable
{
  #region Public methods

  /// <summary>
  /// Attach to the given process. An attach must succeed before any
  /// other methods can be invoked.
  /// </summary>
  /// <param name="processID">the process to be inspected.</param>
  /// <returns>Whether the Attach succeeded.</returns>
  public bool Attach(int processID)
  {
    EnsureNotDisposed();

    // A second Attach fails without touching the stored process id.
    if (myIsAttached == true)
      return false;

    // Set before OnAttach because GetProcessId returns 0 unless IsAttached is already true.
    myProcessId = processID;
    myIsAttached = true;

    if (OnAttach() == false)
    {
      // Only the flag is rolled back; the stale id stays hidden because GetProcessId checks
      // IsAttached.
      myIsAttached = false;
      return false;
    }

    return true;
  } // Attach

  /// <summary>
  /// Whether of not Attach() has been successfully called.
  /// </summary>
  public bool IsAttached
  {
    get
    {
      EnsureNotDisposed();
      return myIsAttached;
    }
  } // IsAttached

  /// <summary>
  /// Cease all interaction with the connected process, and disconnect.
  /// </summary>
  public void Detach()
  {
    EnsureNotDisposed();

    if (myIsAttached == false)
      return;

    // OnDetach runs while still flagged attached, so an override can still read the process id.
    OnDetach();
    myIsAttached = false;
  } // Detach

  /// <summary>
  /// Releases the resources held by this connection.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  } // Dispose

  #endregion Public methods

  #region Protected methods

  /// <summary>
  /// Called when attaching; returns whether the attach succeeded.
  /// </summary>
  protected virtual bool OnAttach()
  {
    return true;
  } // OnAttach

  /// <summary>
  /// Called when detaching from an attached process.
  /// </summary>
  protected virtual void OnDetach()
  {
  } // OnDetach

  /// <summary>
  /// The id of the attached process, or zero when not attached.
  /// </summary>
  protected int GetProcessId()
  {
    // Throws ObjectDisposedException after disposal, since IsAttached checks it.
    return IsAttached ? myProcessId : 0;
  } // GetProcessId

  /// <summary>
  /// Releases managed resources.
  /// </summary>
  protected virtual void DisposeManagedResources()
  {
  } // DisposeManagedResources

  /// <summary>
  /// Releases unmanaged resources.
  /// </summary>
  protected virtual void DisposeUnmanagedResources()
  {
  } // DisposeUnmanagedResources

  /// <summary>
  /// Throws if this connection has been disposed.
  /// </summary>
  protected void EnsureNotDisposed()
  {
    if (myIsDisposed == true)
      throw new ObjectDisposedException(GetType().ToString());
  } // EnsureNotDisposed

  #endregion Protected methods

  #region Private methods

  /// <summary>
  /// A second Dispose does nothing; managed cleanup runs only when called from the public Dispose.
  /// </summary>
  private void Dispose(bool disposing)
  {
    if (myIsDisposed == false)
    {
      if (disposing == true)
        DisposeManagedResources();

      DisposeUnmanagedResources();
      myIsDisposed = true;
    }
  } // Dispose

  #endregion Private methods

  #region Private data

  private bool myIsAttached;
  private bool myIsDisposed = false;
  private int myProcessId = 0;

  #endregion Private data
} // DebugEngineBase

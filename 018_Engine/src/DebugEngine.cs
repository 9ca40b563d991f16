using ZalriLio.Memory.Engine;
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a connection to the debug engine.
/// </summary>
/// <remarks>
/// This class initializes access to the debug engine, and can be used to execute
/// debugging commands.
/// </remarks>
public class DebugEngine : DebugEngineBase, IDebuggerEngine, IDisposable
{
  #region Public methods

  /// <summary>
  /// Construct a new instance of <see cref="DebugEngine" /> and initializes all
  /// internal constructs to the default values.
  /// </summary>
  public DebugEngine()
  {
    // delegate that will be placed into this engine instance.
    myTextOutDelegate = new OutputCallback(OnEngineTextOut);
  }

  /// <summary>
  /// Trigger text output from the engine to be accumulated into a string
  /// going forward, as well as being raised through TextOut.
  /// </summary>
  /// <remarks>
  /// This allows a string to be constructed to parse dump data from the
  /// debug engine.
  /// </remarks>
  /// <returns>Flushes the current accumulated string.</returns>
  public string SetTextOutMarker()
  {
    // Returns and discards whatever was recorded so far, so the next ClearTextOutMarker returns
    // only output from after this call.
    myIsRecording = true;

    string ret = myRecordedText.ToString();

    // reset the accumulator
    myRecordedText.Length = 0;

    return ret;
  }

  /// <summary>
  /// Stop directing text output from the engine into a string, resuming
  /// regular operation.
  /// </summary>
  /// <returns>Flushes any record started using SetTextOutMarker.</returns>
  public string ClearTextOutMarker()
  {
    // Later output is no longer recorded until the marker is set again.
    myIsRecording = false;

    string ret = myRecordedText.ToString();

    // reset the accumulator
    myRecordedText.Length = 0;

    return ret;
  }

  /// <summary>
  /// The symbol path used to load extended symbol suite for the target process.
  /// </summary>
  public string SymbolPath
  {
    get
    {
      return mySymbolPath;
    }
    set
    {
      mySymbolPath = value;
    }
  }

  /// <summary>
  /// Interface for controlling text output of the debug engine.
  /// </summary>
  public bool Silent
  {
    get
    {
      // Silent is a count: each true needs a matching false, and false at zero leaves it at zero.
      return myOutputSilenceReferenceCount > 0;
    }
    set
    {
      if (value == true)
        myOutputSilenceReferenceCount++;
      else
        myOutputSilenceReferenceCount = Math.Max(0, myOutputSilenceReferenceCount - 1);
    }
  }

  /// <summary>
  /// Whether to silence attaching to and detaching from the process,
  /// so we don't see all these messages on startup and shutdown.
  /// </summary>
  public bool SilentAttachDetach
  {
    get
    {
      return mySilentAttachDetach;
    }
    set
    {
      mySilentAttachDetach = value;
    }
  }

  #region Properties

  /// <summary>
  /// Whether engine output is also written to the console.
  /// </summary>
  public bool EchoToConsole
  {
    get
    {
      return myEchoToConsole;
    }
    set
    {
      myEchoToConsole = value;
    }
  } // EchoToConsole

  /// <summary>
  /// Whether symbols are loaded verbosely.
  /// </summary>
  public bool VerboseSymbolLoad
  {
    get
    {
      return myVerboseSymbolLoad;
    }
    set
    {
      myVerboseSymbolLoad = value;
    }
  } // VerboseSymbolLoad

  /// <summary>
  /// Whether the target process is suspended while attached.
  /// </summary>
  public bool SuspendProcess
  {
    get
    {
      return mySuspendProcess;
    }
    set
    {
      mySuspendProcess = value;
    }
  } // SuspendProcess
  #endregion

  /// <summary>
  /// Executes a command in the debugger if a process is attached.
  /// </summary>
  public void Execute(string command)
  {
    EnsureNotDisposed();

    // A detached engine ignores the command silently, so a marker around it returns an empty
    // string.
    if (IsAttached == false)
      return;

    StrikeControlExecute(command);
  } // Execute

  /// <summary>
  /// Reads the managed heap segments of the attached process.
  /// </summary>
  public IClrMemoryUsage GetCLRMemoryUsage()
  {
    // Each reader sets and clears the marker itself, so the two dumps never mix.
    ClrMemoryUsage usage = new ClrMemoryUsage();
    HeapSegmentReader.ReadHeapSegments(usage, this);
    LoaderHeapReader.ReadLoaderHeapSegments(usage, this);
    return usage;
  } // GetCLRMemoryUsage

  /// <summary>
  /// Reads the native heaps of the attached process.
  /// </summary>
  public HeapSnapshotBase GetProcessHeapMemoryUsage(bool detailed)
  {
    ProcessHeapUsage usage = new ProcessHeapUsage();
    usage.ParseProcessHeaps(this, detailed);
    return usage;
  } // GetProcessHeapMemoryUsage

  protected override bool OnAttach()
  {
    // Throws after Attach has already set the attached flag.
    if ((mySymbolPath == null) || (mySymbolPath.Length == 0))
      throw new System.InvalidOperationException("All clients must specify a symbol path.");

    // The silence is released in the finally below.
    if (mySilentAttachDetach == true)
      Silent = true;

    try
    {
      // The two options combine, so verbose loading with suspension passes 3.
      int flags = 0;
      if (myVerboseSymbolLoad == true)
        flags |= 0x0001;
      if (mySuspendProcess == true)
        flags |= 0x0002;

      // GetProcessId gives the real id here because Attach marks the engine attached before
      // calling OnAttach.
      int status = StrikeControlInitialize(GetProcessId(),
          mySymbolPath, myTextOutDelegate, flags);
      // A nonzero status makes Attach clear the attached flag and return false.
      if (status != 0)
        return false;

      // Runs because IsAttached is already true at this point.
      Execute(".symfix+");
    }
    catch (Exception ex)
    {
      // Exceptions here are printed, and the attach is reported as failed.
      Console.WriteLine(ex.Message + "\n" + ex.StackTrace);
      return false;
    }
    finally
    {
      if (mySilentAttachDetach == true)
        Silent = false;
    }


    return true;
  } // OnAttach

  protected override void OnDetach()
  {
    if (mySilentAttachDetach == true)
      Silent = true;

    try
    {
      // The silence is released in finally even if the native call throws.
      StrikeControlUninitialize();
    }
    finally
    {
      if (mySilentAttachDetach == true)
        Silent = false;
    }
  } // OnDetach
  #endregion Public methods

  #region Private methods

  /// <remarks>
  /// Acts as a hook between the C++ support library and high level debugging
  /// and data retrieval.
  /// </remarks>
  private void OnEngineTextOut(string text)
  {
    // While silenced, text is dropped everywhere, recording included, so a dump taken under Silent
    // comes back empty.
    if (myOutputSilenceReferenceCount == 0)
    {
      if (TextOut != null)
        TextOut(this, new TextOutEventArgs(text));

      if (myEchoToConsole == true)
        Console.Write(text);

      if (myIsRecording == true)
        myRecordedText.Append(text);
    }
  } // OnEngineTextOut

  #endregion Private methods

  #region StrikeControl.dll
  /// <summary>
  /// Attach to the given process.
  /// </summary>
  /// <param name="processID">The process to be debugged.</param>
  /// <param name="symbolPath">The symbol path to be used to resolve symbols in the target.</param>
  /// <param name="textOut">Delegate property for handling text output of the debugger.</param>
  [DllImport("StrikeControl.dll")]
  private static extern int StrikeControlInitialize(int processID, string symbolPath, OutputCallback textOut, int initFlags);

  /// <summary>
  /// Detach from the process. No other methods will operate after this function is called.
  /// </summary>
  /// <returns>result</returns>
  [DllImport("StrikeControl.dll")]
  private static extern Int32 StrikeControlUninitialize();

  /// <summary>
  /// Executes a command in the debugger. Commands are identical to those you'd type in WinDbg.
  /// </summary>
  /// <param name="command">The command to be executed.</param>
  [DllImport("StrikeControl.dll")]
  private static extern Int32 StrikeControlExecute(string command);
  #endregion

  #region Internals
  /// <summary>
  /// Native callback for text returned from the debug engine.
  /// </summary>
  private delegate void OutputCallback(string text);
  #endregion Internals

  #region Internal data
  /// <summary>
  /// Held in a field so the delegate stays reachable while native code keeps the callback pointer;
  /// a collected delegate would break callbacks.
  /// </summary>
  private OutputCallback myTextOutDelegate;

  private string mySymbolPath = String.Empty;
  /// <summary>Track recursively defined initialisations of silence.</summary>
  /// <remarks>
  /// notes:
  /// zero is special cased as not silent.
  /// value is always greater or equal to zero.
  /// </remarks>
  private int myOutputSilenceReferenceCount = 0;

  /// <summary>
  /// True by default, so output during attach and detach is hidden unless this is turned off.
  /// </summary>
  private bool mySilentAttachDetach = true;
  private bool myEchoToConsole = false;
  private bool myVerboseSymbolLoad = false;
  private bool mySuspendProcess = false;

  private System.Text.StringBuilder myRecordedText = new System.Text.StringBuilder();
  private bool myIsRecording = false;
  #endregion Internal data

  #region Events
  /// <summary>
  /// Raised for each piece of text output by the debug engine.
  /// </summary>
  public event TextOutEventHandler TextOut;
  #endregion Events
}

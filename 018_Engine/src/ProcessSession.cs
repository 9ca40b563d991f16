using System;
using System.IO;
using ZalriLio.Memory.Engine;

/// <summary>
/// One target process: the running-process list, the machine's memory configuration and the
/// process's virtual memory map, which the module and heap decorators label after each mapping.
/// </summary>
public class ProcessSession : IDebugSession, IDebugTarget, IDisposable
{
    public ProcessSession ( )
    {
        m_VirtualMemory.MappedAddressSpace += new MappedAddressSpaceHandler ( OnMappedAddressSpace );
    }


    /// <summary>
    /// The folder the debug engine caches symbols in, under the user's local application data.
    /// </summary>
    public static string GetSymbolCacheFolder ( )
    {
        return Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ), "Symbols" );
    }


    public IProcessList RunningProcesses
    {
        get
        {
            return m_RunningProcesses;
        }
    }


    public IMemoryConfiguration MemoryConfiguration
    {
        get
        {
            return m_MemoryConfiguration;
        }
    }


    public IVirtualMemory VirtualMemory
    {
        get
        {
            return m_VirtualMemory;
        }
    }


    /// <summary>
    /// The virtual memory must attach; a decorator that cannot attach is left out of the labels.
    /// </summary>
    public bool Attach ( int processID )
    {
        if ( m_VirtualMemory.IsAttached )
        {
            return false;
        }
        if ( !m_VirtualMemory.Attach ( processID ) )
        {
            return false;
        }
        foreach ( IRegionDecorator decorator in m_Decorators )
        {
            decorator.Attach ( processID );
        }
        return true;
    }


    public bool IsAttached
    {
        get
        {
            return m_VirtualMemory.IsAttached;
        }
    }


    public void Detach ( )
    {
        foreach ( IRegionDecorator decorator in m_Decorators )
        {
            decorator.Detach ();
        }
        m_VirtualMemory.Detach ();
    }


    public void Dispose ( )
    {
        if ( !m_Disposed )
        {
            foreach ( IRegionDecorator decorator in m_Decorators )
            {
                decorator.Dispose ();
            }
            m_VirtualMemory.Dispose ();
            m_Disposed = true;
        }
    }


    private void OnMappedAddressSpace ( object sender, MappedRegionEventArgs e )
    {
        foreach ( IRegionDecorator decorator in m_Decorators )
        {
            if ( decorator.IsAttached )
            {
                decorator.Decorate ( e.Regions );
            }
        }
    }

    private IProcessList m_RunningProcesses = new ProcessList ();
    private IMemoryConfiguration m_MemoryConfiguration = new SystemMemoryInfo ();
    private AddressSpaceMapper m_VirtualMemory = new AddressSpaceMapper ();
    private IRegionDecorator [ ] m_Decorators = new IRegionDecorator [ ] { new ProcessModuleDecorator (), new HeapRegionDecorator ( null ) };
    private bool m_Disposed = false;
}

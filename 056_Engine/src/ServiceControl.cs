/*
 * Starts or stops a local Windows service by name and blocks until the Service Control Manager
 * reports it running or stopped. Each method opens the manager and then the service, and reads the
 * current state. It returns at once if nothing needs doing; otherwise it sends the request and
 * polls the state once a second for up to 30 tries. A failing Win32 call becomes an exception
 * whose message ends with the last Win32 error code. Both handles are closed in a finally block
 * whether the method returns or throws.
 */
using System;
using System.Runtime.InteropServices;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.IIS;

internal static class ServiceControl {
        internal static void StartServiceAndWait( string serviceName ) {
            // Handles stay 0 until opened, which is how the finally block tells which of them must
            // be closed.
            int scm = 0;
            int service = 0;

            try {
                // An empty machine name means the local computer, and "ServicesActive" selects the
                // database of installed services.
                scm = NativeMethods.OpenSCManager( "",
                    "ServicesActive", NativeMethods.SC_MANAGER_ALL_ACCESS );
                if( scm == 0 ) {
                    throw new Exception( "Couldn't open the SC manager (" + 
                        Marshal.GetLastWin32Error() + ")" );
                }

                // The access set is the same as in StopServiceAndWait, and opening fails if the
                // caller lacks any of the three rights.
                service = NativeMethods.OpenService( scm, serviceName,
                    NativeMethods.SERVICE_START | NativeMethods.SERVICE_STOP | 
                    NativeMethods.SERVICE_QUERY_STATUS );
                if( service == 0 ) {
                    throw new Exception( "Couldn't open the '" + serviceName + "' service (" +
                        Marshal.GetLastWin32Error() + ")" );
                }

                int needed = 0;

                unsafe {
                    // The struct is a local, so its address is stable and can be passed straight
                    // to QueryServiceStatusEx, which fills it, without pinning.
                    SERVICE_STATUS_PROCESS status;

                    if ( !NativeMethods.QueryServiceStatusEx(service,
                        NativeMethods.SC_STATUS_PROCESS_INFO, new IntPtr(&status),
                        Marshal.SizeOf(typeof(SERVICE_STATUS_PROCESS)), ref needed ) ) {
                            throw new Exception( "Couldn't query the '" + serviceName + "' service (" +
                                Marshal.GetLastWin32Error() + ")" );
                    }

                    // An already running service returns here, because StartService on a running
                    // service fails.
                    if ( status.dwCurrentState == NativeMethods.SERVICE_RUNNING ) {
                        return;
                    }

                    // No start arguments are passed (count 0, vector 0).
                    if ( !NativeMethods.StartService( service, 0, 0 ) ) {
                        throw new Exception( "Couldn't start the '"
                            + serviceName + "' service (" + Marshal.GetLastWin32Error() + ")" );
                    }

                    // Polls up to 30 times and sleeps one second after each miss, so the wait is
                    // bounded at roughly 30 seconds plus query time.
                    for ( int times = 0; times < 30; times++ ) {
                        // needed only receives the buffer size the call asks for, and it is reset
                        // before each query.
                        needed = 0;

                        if ( !NativeMethods.QueryServiceStatusEx(service,
                            NativeMethods.SC_STATUS_PROCESS_INFO, new IntPtr(&status),
                            Marshal.SizeOf(typeof(SERVICE_STATUS_PROCESS)), ref needed ) ) {
                            throw new Exception( "Couldn't query the '" +
                                serviceName + "' service (" + Marshal.GetLastWin32Error() + ")" );
                        }

                        if ( status.dwCurrentState == NativeMethods.SERVICE_RUNNING ) {
                            break;
                        }

                        System.Threading.Thread.Sleep( 1000 );
                    }

                    // This point is reached by a break on success or when the loop runs out.
                    // status holds the last queried state, so anything other than running here
                    // means all 30 tries were used.
                    if ( status.dwCurrentState != NativeMethods.SERVICE_RUNNING ) {
                        throw new Exception( "Timed out starting '" + serviceName + "'" );
                    }
                }
            } finally {
                // The service handle is closed before the manager handle it was opened from.
                if ( service != 0 ) {
                    NativeMethods.CloseServiceHandle( service );
                }
                if ( scm != 0 ) {
                    NativeMethods.CloseServiceHandle( scm );
                }
            }
        }

        /// <summary>
        /// Works like StartServiceAndWait but sends a stop control and waits for the stopped state.
        /// A service that is already stopped returns without being sent anything.
        /// </summary>
        internal static void StopServiceAndWait( string serviceName ) {
            int scm = 0;
            int service = 0;

            try {
                scm = NativeMethods.OpenSCManager( "",
                    "ServicesActive", NativeMethods.SC_MANAGER_ALL_ACCESS );
                if( scm == 0 ) {
                    throw new Exception( "Couldn't open the SC manager (" + 
                        Marshal.GetLastWin32Error() + ")" );
                }

                service = NativeMethods.OpenService( scm, serviceName,
                    NativeMethods.SERVICE_START | NativeMethods.SERVICE_STOP | 
                    NativeMethods.SERVICE_QUERY_STATUS );
                if( service == 0 ) {
                    throw new Exception( "Couldn't open the '" + serviceName + "' service (" +
                        Marshal.GetLastWin32Error() + ")" );
                }

                int needed = 0;

                unsafe {
                    SERVICE_STATUS_PROCESS status;

                    if ( !NativeMethods.QueryServiceStatusEx(service,
                        NativeMethods.SC_STATUS_PROCESS_INFO, new IntPtr(&status),
                        Marshal.SizeOf(typeof(SERVICE_STATUS_PROCESS)), ref needed ) ) {
                            throw new Exception( "Couldn't query the '" + serviceName + "' service (" +
                                Marshal.GetLastWin32Error() + ")" );
                    }

                    if ( status.dwCurrentState == NativeMethods.SERVICE_STOPPED ) {
                        return;
                    }

                    // ControlService writes the service's status into status2, but only its return
                    // value is used; the polling below reads status.
                    SERVICE_STATUS status2 = new SERVICE_STATUS();

                    int errorCode = 0;

                    if ( !NativeMethods.ControlService( service,
                        NativeMethods.SERVICE_CONTROL_STOP, ref status2 ) ) {
                        errorCode = Marshal.GetLastWin32Error();
                        // Error 1061 means the service cannot accept control messages right now.
                        // It becomes an IISException that tells the user what to do, instead of
                        // the generic failure.
                        if ( errorCode == 1061 ) {
                            throw new IISException( String.Format( "The service '{0}' cannot be stopped, as it is currently unable to accept control messages. Please close any other applications that might currently be attempting to control this service and try again.", serviceName ) );
                        } else {
                            throw new Exception( "Couldn't stop the '" 
                                + serviceName + "' service (" + Marshal.GetLastWin32Error() + ")" );
                        }
                    }

                    for ( int times = 0; times < 30; times++ ) {
                        needed = 0;

                        if ( !NativeMethods.QueryServiceStatusEx(service,
                            NativeMethods.SC_STATUS_PROCESS_INFO, new IntPtr(&status),
                            Marshal.SizeOf(typeof(SERVICE_STATUS_PROCESS)), ref needed ) ) {
                            throw new Exception( "Couldn't query the '" +
                                serviceName + "' service (" + Marshal.GetLastWin32Error() + ")" );
                        }

                        if ( status.dwCurrentState == NativeMethods.SERVICE_STOPPED ) {
                            break;
                        }

                        System.Threading.Thread.Sleep( 1000 );
                    }

                    if ( status.dwCurrentState != NativeMethods.SERVICE_STOPPED ) {
                        throw new Exception( "Timed out stopping '" + serviceName + "'" );
                    }
                }
            } finally {
                if ( service != 0 ) {
                    NativeMethods.CloseServiceHandle( service );
                }
                if ( scm != 0 ) {
                    NativeMethods.CloseServiceHandle( scm );
                }
            }
        }
}

using ZalriLio.Memory.Engine;
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// A service provider which is used to load definitions for the service driver.
/// </summary>
public class DriverServiceInstaller : NativeDriver
{
    #region External: Constructors (1)

    public DriverServiceInstaller ()
    {
        ServiceName = "ZDebug";
        DisplayName = "Memory Engine Service";
        PrimaryDeviceName = "zDebug";
        
        // The driver image is looked for next to the running executable first, then in the system
        // folder. If neither exists, the constructor throws FileNotFoundException.
        Process selfProcess = Process.GetCurrentProcess ();
        try
        {
            string fileName = selfProcess.MainModule.FileName;
            fileName = Path.GetDirectoryName ( fileName );

            ImageFileName = Path.Combine ( fileName, "zDebug.sys" );
        }
        finally
        {
            // The Process object is disposed even if reading MainModule throws.
            selfProcess.Dispose ();
        }

        if ( !File.Exists ( ImageFileName ) )
        {
            ImageFileName = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.System ), "zDebug.sys" );

            if ( !File.Exists ( ImageFileName ) )
            {
                // We were unable to determine image file name.
                throw new FileNotFoundException ( String.Empty, ImageFileName );
            }
        }
    }
    #endregion External: Constructors
}

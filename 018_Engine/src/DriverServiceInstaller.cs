using ZalriLio.Memory.Engine;
using System;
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
        
        // The driver image is looked for next to the running program first (its application
        // folder: under Mono the process's main module is the runtime), then in the system
        // folder. If neither exists, the constructor throws FileNotFoundException.
        ImageFileName = Path.Combine ( AppDomain.CurrentDomain.BaseDirectory, "zDebug.sys" );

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

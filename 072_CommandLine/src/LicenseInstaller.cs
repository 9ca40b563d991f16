using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>Wrapper class around usage of xp_ZalriLioLicense extended stored
/// procedure</summary>
internal sealed class LicenseInstaller
{
    private const string SysAdminRoleName = "sysadmin";
    private const string ExtendedProcedureName = "xp_ZalriLioLicense";
    private const string ExtendedProcedureCurrentVersion = "0.1.0.1";
    private const string RegistryCodingValue = "LICENSE_SECRET_PLACEHOLDER";

    private const int SqlServer2000MajorVersion = 8;
    private const int SqlServer2005MajorVersion = 9;

    private const int CommandGetExtendedStoredProcedureVersion = 0;
    private const int CommandGetMachineLicense = 256;
    private const int CommandGetInstanceLicense = 272;
    private const int CommandWriteBlobToRegistry = 512;
    private const int CommandWriteStringToRegistry = 513;
    private const int CommandReadBlobFromRegistry = 528;
    private const int CommandReadStringFromRegistry = 529;
    private const int CommandKeyExists = 544;
    private const int CommandCreateRegistryKey = 560;
    private const int CommandEnumerateValues = 576;
    private const int CommandEnumerateKeys = 592;
    private const int CommandDeleteValue = 608;
    private const int CommandDeleteKey = 624;

    private static void AssertUserHasSysAdminRole(SqlConnection conn)
    {
        // ISNULL maps a NULL from IS_SRVROLEMEMBER (an unknown role name) to 0, so that case is
        // reported as not a sysadmin.
        using (SqlCommand cmd = new SqlCommand(string.Format("SELECT ISNULL(IS_SRVROLEMEMBER(N'{0}'),0)", SysAdminRoleName), conn))
        {
            if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
            {
                throw new SysAdminException("The user credentials supplied do not represent a member of the sysadmin role. Licensing requires sysadmin privileges.");
            }
        }
    }

    /// <summary>
    /// Retrieves SQL Server binary path (where sqlservr.exe os located) 
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>the path to the binn directory of the current SQL Server installation</returns>
    /// <exception cref="ApplicationException">Throws exception if SQL Server version is not supported</exception>
    internal static string GetBinnDirectory(SqlConnection conn)
    {
        switch (GetSQLServerMajorVersion(conn))
        {
            case SqlServer2000MajorVersion:
                return GetSQLServerBinLocationSql2000(conn);
            case SqlServer2005MajorVersion:
                return GetSQLServerBinLocationSql2005(conn);
            default:
                // The version is queried a second time only to build the message; it is the same
                // value that failed to match above.
                throw new System.ApplicationException(string.Format("Unsupported SQL server version: {0}", GetSQLServerMajorVersion(conn)));
        }
    }

    /// <summary>
    /// Retrieves SQL Server binary path (where sqlservr.exe os located) 
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>the path to the binn directory of the current SQL Server installation</returns>
    /// <remarks>view MSDN for detailed instructions in retriving the 'DefaultData' path:
    /// http://support.microsoft.com/kb/306247/en-us </remarks>
    private static string GetSQLServerBinLocationSql2005(SqlConnection conn)
    {
        using (
            SqlCommand cmd =
                new SqlCommand(
                    "\r\ndeclare @rc int,\r\n@binndir NVARCHAR(4000),  \r\n@instanceName nvarchar(4000),\r\n@keyName NVARCHAR(4000), @iname NVARCHAR(4000)\r\n\r\nSELECT @keyName = N'SOFTWARE\\Microsoft\\Microsoft SQL Server\\Instance Names\\SQL'\r\nSELECT @iname = CAST(SERVERPROPERTY('InstanceName') AS NVARCHAR(4000))\r\n--QRS: fixup for case where SQL2005 is the default instance\r\nIF (@iname IS NULL)\r\nSELECT @iname = 'MSSQLSERVER' --the default instance info\r\n--ENDQRS\r\nexec @rc = master.dbo.xp_regread N'HKEY_LOCAL_MACHINE', @keyName , @iname, @instanceName output, 'no output' \r\n\r\nif (@instanceName is not null)\r\nbegin\r\n\tDECLARE @regkeyname NVARCHAR(4000)\r\n\t\r\n\tSELECT @regkeyname = N'SOFTWARE\\Microsoft\\Microsoft SQL Server\\' + @instanceName + '\\Setup'\r\n\r\n\texec @rc = master.dbo.xp_regread N'HKEY_LOCAL_MACHINE', @regkeyname ,N'DefaultData', @binndir output, 'no_output' \r\n\t\r\n\tif(@binndir is null)\r\n\tbegin\r\n\t\texec @rc = master.dbo.xp_regread N'HKEY_LOCAL_MACHINE', @regkeyname ,N'SQLDataRoot', @binndir output, 'no_output' \r\n\tend\r\n\tSELECT @binndir = @binndir + N'\\Binn'\r\n\r\nend \r\n\r\nSELECT @binndir [Binn Directory]",
                    conn))
        {
            // Returns null when the instance's registry entry is missing, because @binndir stays
            // NULL in that case.
            return (cmd.ExecuteScalar() as string);
        }
    }

    /// <summary>
    /// Retrieves SQL Server binary path (where sqlservr.exe os located) 
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>the path to the binn directory of the current SQL Server installation</returns>
    /// <remarks>view MSDN for detailed instructions in retriving the 'DefaultData' path:
    /// http://support.microsoft.com/kb/306247/en-us </remarks>
    private static string GetSQLServerBinLocationSql2000(SqlConnection conn)
    {
        using (SqlCommand cmd = new SqlCommand("\r\nuse master\r\nset nocount on \r\n\r\ndeclare @rc int,\r\n@dir nvarchar(4000)\r\nexec @rc = master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE',N'Software\\Microsoft\\MSSQLServer\\MSSQLServer',N'DefaultData', @dir output, 'no_output' \r\n\r\nif (@dir is null)\r\nbegin\r\nexec @rc = master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE',N'Software\\Microsoft\\MSSQLServer\\Setup',N'SQLDataRoot', @dir output, 'no_output'\r\nselect @dir = @dir + N'\\Binn'\r\nend \r\n\r\nSELECT @dir [Binn Dir]", conn))
        {
            // When DefaultData is present it is returned as is, without "\Binn" appended; the
            // suffix is added only on the SQLDataRoot fallback.
            return (cmd.ExecuteScalar() as string);
        }
    }

    /// <summary>
    /// Retrieves the major version of the current sql server instance   
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>a major SQL Server version number where SQL Server 2000 = 8 and SQL Server 2005 = 9</returns>
    /// <remarks>See MSDN for detailed instructions: http://msdn2.microsoft.com/en-us/library/ms143694.aspx</remarks>
    private static int GetSQLServerMajorVersion(SqlConnection conn)
    {
        using (SqlCommand cmd = new SqlCommand("SELECT SERVERPROPERTY('ProductVersion')[Version Number]", conn))
        {
            string ver = cmd.ExecuteScalar() as string;
            if (ver == null)
            {
                return -1;
            }

            // ProductVersion looks like "9.00.1399.06", so the major version is the first field,
            // 9. int.Parse throws if that field is not numeric. Split always returns at least one
            // element, so the length check never returns -1.
            string[] verData = ver.Split('.');
            if (verData.Length < 1)
            {
                return -1;
            }

            return int.Parse(verData[0]);
        }
    }

    /// <summary>
    /// Retrieves the type of processor this sql server instance is installed on   
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>cpu type</returns>
    /// <exception cref="UnsupportedCpuException">Throws exception if CPU type is not known (x86, x64, itanium)</exception>
    public static ProcessorType GetProcessorType(SqlConnection conn)
    {
        ProcessorType retType = 0;
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = "xp_msver";
            // xp_msver takes the property name as its only, positional argument, which is why the
            // parameter is unnamed.
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = "ProcessorType";

            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                // If no row comes back, 0 is returned and no CPU check is made.
                // ReinstallExtendedProc then rejects it in its default branch.
                if (!rdr.Read())
                {
                    return retType;
                }

                // Column 2 holds the numeric processor type and column 3 its text, which is used
                // only in the error message.
                retType = (ProcessorType)rdr.GetInt32(2);
                switch (retType)
                {
                    case ProcessorType.Intel386:
                    case ProcessorType.Intel486:
                    case ProcessorType.IntelPentium:
                    case ProcessorType.Itanium:
                    case ProcessorType.AmdX8664:
                        break;
                    default:
                        throw new UnsupportedCpuException(Convert.ToString(rdr.GetValue(3)));
                }
            }
        }
        return retType;
    }

    /// <summary>
    /// Determines whether a view/stored procedure exists in the database by checking for a non-null Object-ID
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>true if view/procedure exists</returns>
    private static bool DoesRoutineExist(SqlConnection conn, string routineName)
    {
        // The routine name is inserted into the SQL text as is; only constant names are passed
        // from this class.
        using (SqlCommand cmd = new SqlCommand(string.Format("SELECT ISNULL(OBJECT_ID (N'{0}'), 0)", routineName), conn))
        {
            // This cast assumes ISNULL yields an int. OBJECT_ID returns int, and 0 stands for "not
            // found".
            int res = (int)cmd.ExecuteScalar();
            return res != 0;
        }
    }

    /// <summary>
    /// Retrieves the extended stored procedure version 
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    /// <returns>xp_ZalriLioLicense version e.q. 3.1.0.1</returns>
    private static string GetxpZalriLioLicenseVersion(SqlConnection conn)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            // Command 0 takes no signature, unlike the registry commands, and returns the version
            // as a string.
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandGetExtendedStoredProcedureVersion;
            return cmd.ExecuteScalar() as string;
        }
    }

    /// <summary>
    /// Checks is extended stored procedure is installed on this SQL Server isntance and matches current version.
    /// If not, it will *drop* the current version of sp and deploy a new one from resources.
    /// </summary>
    /// <param name="conn">current sql server instance</param>
    internal static void InstallOrUpgrade(SqlConnection conn)
    {
        // 1. Make sure this is SysAdmin
        AssertUserHasSysAdminRole(conn);

        try
        {
            // 2. Install extended stored procedure, if it's not there
            if (false == DoesRoutineExist(conn, ExtendedProcedureName))
            {
                try
                {
                    ReinstallExtendedProc(conn);
                }
                catch (SqlException ex)
                {
                    throw new LicenseInstallException(string.Format("Failed to install {0}", ExtendedProcedureName), ex);
                }
            }

            // 3. Compare extended stored procedure version with the one defined in code (compare build number only)
            //          and install current one if not matched.
            if (false == GetxpZalriLioLicenseVersion(conn).StartsWith(ExtendedProcedureCurrentVersion))
            {
                try
                {
                    ReinstallExtendedProc(conn);
                }
                catch (SqlException ex)
                {
                    throw new LicenseUpdateException(string.Format("Failed to update {0}", ExtendedProcedureName), ex);
                }
            }
        }
        catch (SqlException)
        {
            // Any SqlException from the existence check or the version query (for example, a
            // registered procedure whose DLL cannot be loaded) leads to one forced reinstall. A
            // second failure here is not caught, and the result of the version comparison is
            // discarded.
            ReinstallExtendedProc(conn);
            GetxpZalriLioLicenseVersion(conn).StartsWith(ExtendedProcedureCurrentVersion);
        }
    }

    /// <summary>
    /// Extracts machine name from various forms of names the machine can have
    /// </summary>
    /// <param name="machine">1. Fully qualified name
    /// 2. IP address
    /// 3. '.' - means current machine
    /// 4. localhost - also current machine
    /// </param>
    /// <returns>machine name (same machine as in param if it was not IP address)</returns>
    internal static string NormalizeHostName(string machine)
    {
        string retVal = machine;
        bool bIpLookUpFailed = false;

        // The pattern is not anchored, so any name containing four dot-separated groups of 1–3
        // digits is treated as an IP address and sent to DNS. GetHostEntry throws on a failed
        // lookup rather than returning null.
        Regex regExp = new System.Text.RegularExpressions.Regex(@"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");

        if (regExp.IsMatch(retVal) == true)
        {
            IPHostEntry entry = Dns.GetHostEntry(retVal);
            if (entry != null)
            {
                retVal = entry.HostName;
            }
            else
            {
                // It was an IP address but we could not get the machine name for it.
                bIpLookUpFailed = true;
            }
        }

        // leave the current machine name behaviour as is:
        retVal = retVal.ToUpper();

        // The name is cut at the first dot to drop the domain, e.g. "srv01.corp.local" becomes
        // "SRV01". This is skipped only when the IP lookup produced no name, so the address stays
        // whole.
        if (false == bIpLookUpFailed && retVal.IndexOf('.') != -1)
        {
            // make sure we get a machine name (no domain)
            retVal = retVal.Substring(0, retVal.IndexOf('.'));
        }
        return retVal;
    }

    /// <summary>
    /// Gets hashed machine name for license lookup
    /// </summary>
    /// <param name="conn">live sql server connection instance</param>
    /// <param name="machine">machine name to get the license for</param>
    /// <returns>licence key string</returns>
    internal static string GetMachineKey(SqlConnection conn, string machine)
    {
        // A new salt on every call makes each signed request and each decryption key differ
        // between calls.
        uint saltValue = wRandomNumber32();
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandGetMachineLicense;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = saltValue;
            // The request is signed by hashing the command tag, the salt as eight hex digits and
            // the normalized host name. For example, salt 0x1A2B3C4D and host "srv01.corp" give
            // "MACHINE-1A2B3C4D-SRV01".
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value =
                StringHasher.GenerateHashFromValue(String.Format("MACHINE-{0:X08}-{1}",
                saltValue,
                NormalizeHostName(machine)));
            byte[] blob = cmd.ExecuteScalar() as byte[];
            // The decryption key is the per-call salt XORed with the hash of RegistryCodingValue,
            // so both sides must use the same salt and the same constant. A null blob from the
            // procedure makes DecryptString throw NullReferenceException.
            return DecryptString(blob, (UInt32)(saltValue ^ StringHasher.GenerateHashFromValue(RegistryCodingValue)));
        }
    }

    /// <summary>
    /// Gets hashed machine name for license lookup
    /// </summary>
    /// <param name="conn">live sql server connection instance</param>
    /// <param name="machine">machine name</param>
    /// <param name="instance">actual instance name that has license</param>
    /// <returns>licence key string</returns>
    internal static string GetInstanceKey(SqlConnection conn, string machine, string instance)
    {
        uint saltValue = wRandomNumber32();
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandGetInstanceLicense;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = saltValue;
            // Same signing scheme as GetMachineKey, with the instance name added unchanged (not
            // upper-cased or trimmed). For example: "INSTANCE-1A2B3C4D-SRV01-SQLEXPRESS".
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value =
                StringHasher.GenerateHashFromValue(
                String.Format("INSTANCE-{0:X08}-{1}-{2}",
                    saltValue,
                    NormalizeHostName(machine),
                    instance));
            byte[] blob = cmd.ExecuteScalar() as byte[];
            return DecryptString(blob, (UInt32)(saltValue ^ StringHasher.GenerateHashFromValue(RegistryCodingValue)));
        }
    }

    internal static void WriteBytesToRegistry(SqlConnection conn, RegistryHive root, string key, string name, byte[] val)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandWriteBlobToRegistry;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = name;
            cmd.Parameters.Add("", System.Data.SqlDbType.Binary).Value = val;
            // The signature covers the hive, key and name but not the data written. The hive is
            // printed as eight hex digits, e.g. LocalMachine becomes "80000002".
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("WRITE_BYTE_TO_REG-{0:X08}-{1}-{2}",
                    (int)root, key, name));

            cmd.ExecuteNonQuery();
        }
    }

    internal static byte[] ReadBytesFromRegistry(SqlConnection conn, RegistryHive root, string key, string name)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandReadBlobFromRegistry;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = name;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("READ_BYTE_FROM_REG-{0:X08}-{1}-{2}",
                    (int)root, key, name));

            byte[] retVal = cmd.ExecuteScalar() as byte[];
            return retVal;
        }
    }

    internal static bool IsRegistryFlagSet(SqlConnection conn, RegistryHive root, string key)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandKeyExists;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            // The key-existence answer comes back as a byte array whose first byte is 1 when the
            // key exists. A null result means false; an empty array would throw IndexOutOfRange.
            byte[] retVal = cmd.ExecuteScalar() as byte[];
            if (null == retVal)
            {
                return false;
            }
            return (retVal[0] == 1);
        }
    }

    internal static void CreateRegistryKey(SqlConnection conn, RegistryHive root, string key)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandCreateRegistryKey;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            // The create-key command, like the key-exists command, sends no signature parameter.
            cmd.ExecuteScalar();
        }
    }

    internal static string[] GetRegistryValueNames(SqlConnection conn, RegistryHive root, string key)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandEnumerateValues;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("ENUM_VALUES_FROM_REG-{0:X08}-{1}",
                    (int)root, key));

            List<string> retVal = new List<string>();
            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // Each row's first column is one name. When nothing is found the method
                    // returns an empty array, never null.
                    retVal.Add(rdr[0].ToString());
                }
            }
            return retVal.ToArray();
        }
    }

    internal static string[] GetRegistrySubKeyNames(SqlConnection conn, RegistryHive root, string key)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandEnumerateKeys;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("ENUM_KEYS_FROM_REG-{0:X08}-{1}",
                    (int)root, key));

            List<string> retVal = new List<string>();
            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    retVal.Add(rdr[0].ToString());
                }
            }
            return retVal.ToArray();
        }
    }

    internal static void DeleteRegistryKey(SqlConnection conn, RegistryHive root, string key, string name)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandDeleteKey;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = name;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("DELETE_KEY_FROM_REG-{0:X08}-{1}-{2}",
                    (int)root, key, name));

            cmd.ExecuteScalar();
        }
    }

    internal static void DeleteRegistryValue(SqlConnection conn, RegistryHive root, string key, string name)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandDeleteValue;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = name;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("DELETE_VALUE_FROM_REG-{0:X08}-{1}-{2}",
                    (int)root, key, name));

            cmd.ExecuteScalar();
        }
    }

    internal static string ReadRegistryString(SqlConnection conn, RegistryHive root, string key, string name)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandReadStringFromRegistry;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = name;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("READ_STRING_FROM_REG-{0:X08}-{1}-{2}",
                    (int)root, key, name));


            // Returns null when the result is not a string, including when it is DBNull.
            return cmd.ExecuteScalar() as string;
        }
    }

    internal static void WriteRegistryString(SqlConnection conn, RegistryHive root, string key, string name, string value)
    {
        using (SqlCommand cmd = new SqlCommand())
        {
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = ExtendedProcedureName;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = CommandWriteStringToRegistry;
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = (int)root;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = key;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = name;
            cmd.Parameters.Add("", System.Data.SqlDbType.NChar).Value = value;
            // As with byte writes, the string value itself is not part of the hashed signature.
            cmd.Parameters.Add("", System.Data.SqlDbType.Int).Value = StringHasher.GenerateHashFromValue(String.Format("WRITE_STRING_TO_REG-{0:X08}-{1}-{2}",
                    (int)root, key, name));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Helper method for decrypting blobs with same key & hashing algorithm
    /// </summary>
    /// <param name="arrData">blob to decrypt</param>
    /// <param name="dwHash">hashed key</param>
    private static string DecryptString(byte[] arrData, uint dwHash)
    {
        // Each character uses two bytes, low byte first; an odd trailing byte is ignored. For
        // example, a 7-byte blob yields 3 characters.
        char[] retVal = new char[arrData.Length / 2];

        // Decrypt. generate Key polynomial and build the Charator-based data array
        KeyStreamGenerator rand = new KeyStreamGenerator(dwHash);
        for (int i = 0; i < retVal.Length; i++)
        {
            uint randb = rand.NextValue();

            retVal[i] = (char)(arrData[i * 2] | arrData[i * 2 + 1] << 8);
            // Only the low 16 bits of each keystream value are used. One value is drawn per
            // character, so the decryptor must advance in step with the encryptor.
            retVal[i] = (char)(retVal[i] ^ ((ushort)randb));
        }

        return new String( retVal );
    }

    /// <summary>
    /// Generates a random number using the cryptographic RNG service
    /// </summary>
    /// <returns>32bit random number</returns>
    private static uint wRandomNumber32()
    {
        RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();
        byte[] buf = new byte[sizeof(int)];
        rand.GetBytes(buf);
        uint retVal = 0;
        for (int i = 0; i < buf.Length; ++i)
        {
            // The bytes are assembled little-endian. For example, {0x01,0x02,0x03,0x04} gives
            // 0x04030201.
            retVal |= (uint)(buf[i]) << (i * 8);
        }
        // clear 31st bit as quite often SQL Server will not accept negative (< 0) values
        retVal &= 0x7fffffff;
        return retVal;
    }

    /// <summary>
    /// Installs extended stored procedure on SQL Server instance  
    /// </summary>
    /// <param name="conn">current active sql server connection</param>
    public static void ReinstallExtendedProc(SqlConnection conn)
    {
        // Dropping first makes this usable both for a fresh install and an upgrade; any
        // SqlException is swallowed so a missing procedure does not stop the reinstall. DBCC
        // (FREE) is sent in the same batch so the server unloads the DLL before it is overwritten
        // below.
        using (SqlCommand cmd = new SqlCommand(string.Format("EXEC sp_dropextendedproc '{0}'\nDBCC {0}(FREE)", ExtendedProcedureName), conn))
        {
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException) { /* ignore exception as we are forcing the drop on a proc that may or may not be installed */}
        }
        {
            ProcessorType processorType = GetProcessorType(conn);
            string xpZalriLioPath;
            // This switch must list the same processor types that GetProcessorType accepts; a type
            // accepted there but missing here reaches the default branch and throws.
            switch (processorType)
            {
                case ProcessorType.Intel386:
                case ProcessorType.Intel486:
                case ProcessorType.IntelPentium:
                    xpZalriLioPath = ".\\win32\\";
                    break;
                case ProcessorType.AmdX8664:
                    xpZalriLioPath = ".\\x64\\";
                    break;
                case ProcessorType.Itanium:
                    xpZalriLioPath = ".\\itanium\\";
                    break;
                default:
                    throw new UnsupportedCpuException("Unknown cpu type returned from GetProcessorType");
            }

            // The DLL is copied into the Binn directory before sp_addextendedproc registers it, so
            // the registration always points at the file just written for the detected processor
            // type.
            ExtendedProcDeployer.CopyLiteralResourceToFile(xpZalriLioPath + "xp_ZalriLioLicense.dll", string.Format( "{0}\\{1}.dll",GetBinnDirectory(conn), ExtendedProcedureName ), conn);
            using (SqlCommand cmd = new SqlCommand("EXEC sp_addextendedproc @functname, @dllname", conn))
            {
                cmd.Parameters.Add("@functname", System.Data.SqlDbType.NVarChar).Value = ExtendedProcedureName;
                // The DLL path is rebuilt with the same format as the copy target above; the two
                // must stay identical or the registered procedure points at a different file.
                cmd.Parameters.Add("@dllname", System.Data.SqlDbType.NVarChar).Value =
                    string.Format(
                        "{0}\\{1}.dll",
                        GetBinnDirectory(conn),
                        ExtendedProcedureName);
                cmd.ExecuteNonQuery();
            }
        }
    }
}

/*
 * Wraps a raw Windows Installer database handle opened through msi.dll calls, and throws an
 * MsiException when the open does not succeed. SetProperty writes one Property table row, and
 * Commit writes pending changes through the same handle. Dispose closes the handle and sets it to
 * zero. Dispose is implemented explicitly, so callers reach it only through IDisposable, for
 * example with a using block.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.InstallerEngine.Msi;

public class MSIDatabase : IDisposable
{
    /// <summary>
    /// Passed unchanged as the persist argument of MsiOpenDatabase, so the members take the values
    /// 0 to 4 in declaration order; reordering them changes the mode sent to the native call.
    /// </summary>
    public enum OpenMode
    {
        Readonly,
        Transact,
        Direct,
        Create,
        CreateDirect
    }

    private IntPtr m_Handle;

    public IntPtr Handle => m_Handle;

    [DllImport("msi", CallingConvention = CallingConvention.StdCall, EntryPoint = "MsiCloseHandle")]
    private static extern MsiErrorCode MsiCloseHandle(IntPtr handle);

    [DllImport("msi", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto, EntryPoint = "MsiOpenDatabase")]
    private static extern MsiErrorCode MsiOpenDatabase(string dbpath, OpenMode persist, out IntPtr msihandle);

    [DllImport("msi", CallingConvention = CallingConvention.StdCall, EntryPoint = "MsiDatabaseCommit")]
    private static extern MsiErrorCode MsiDatabaseCommit(IntPtr hDatabase);

    [DllImport("msi", EntryPoint = "MsiGetActiveDatabase", CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr MsiGetActiveDatabase(IntPtr hInstall);

    void IDisposable.Dispose()
    {
        MsiCloseHandle(m_Handle);
        m_Handle = IntPtr.Zero;
    }

    public MSIDatabase(string sourceMsi, OpenMode persist)
    {
        MsiErrorCode msiErrorCode = MsiOpenDatabase(sourceMsi, persist, out m_Handle);
        if (msiErrorCode != MsiErrorCode.Success)
        {
            throw new MsiException(msiErrorCode, sourceMsi);
        }
    }

    /// <summary>
    /// An insert into Property does not succeed when the key already exists as the row key, so a
    /// failed insert is retried as an update; only a failed update throws.
    /// </summary>
    public void SetProperty(string key, string value)
    {
        MsiErrorCode msiErrorCode;
        using (MSIView insertView = new MSIView(this, "INSERT INTO `Property` (`Property`, `Value`) VALUES (?, ?)"))
        {
            msiErrorCode = insertView.Execute(new string[2] { key, value });
            if (msiErrorCode == MsiErrorCode.Success)
            {
                return;
            }
        }
        // The update's placeholders are value first and key second, so the argument array is in
        // the reverse order of the insert's.
        using (MSIView updateView = new MSIView(this, "UPDATE `Property` SET `Property`.`Value` = ? WHERE `Property`.`Property` = ?"))
        {
            msiErrorCode = updateView.Execute(new string[2] { value, key });
            if (msiErrorCode != MsiErrorCode.Success)
            {
                throw new ZalriLioInstallerException("MSI database set property failed key=" + key + ", value=" + value + ". " + msiErrorCode.Describe());
            }
        }
    }

    /// <summary>
    /// Changes made through a handle opened in Transact mode are only written when this is called.
    /// </summary>
    public void Commit()
    {
        MsiErrorCode msiErrorCode = MsiDatabaseCommit(Handle);
        if (msiErrorCode != MsiErrorCode.Success)
        {
            throw new ZalriLioInstallerException("MST Database commit failed: " + msiErrorCode.Describe());
        }
    }
}

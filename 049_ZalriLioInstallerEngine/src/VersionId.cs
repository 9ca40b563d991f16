/*
 * Represents a four-part version (major, minor, patch, build) with ordering and value equality. It
 * builds one from text or from a file's version resource. TryParse first tries two format-specific
 * parsers, each used only when the given code belongs to a static set filled at type load. It then
 * tries a three-field layout that packs minor and patch into two digits, and last, plain dotted
 * numbers. Every comparison operator and CompareTo route through Comparison. The nested
 * VersionFile reads the fixed file information block of a Windows version resource through
 * version.dll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using ZalriLio.InstallerEngine.Installed;

namespace ZalriLio.InstallerEngine;

[Serializable]
public sealed class VersionId : IComparable<VersionId>
{
    /// <summary>
    /// TryParseStandard reads at most this many dotted fields; fields after the fourth are neither
    /// parsed nor checked.
    /// </summary>
    private const int MAX_TEXT_VALS = 4;

    private int m_BuildId;

    private int m_Major;

    private int m_Minor;

    private int m_Patch;

    private static readonly Guid SqlDocUpgradeCode = new Guid("{602ED4AC-D76C-420C-9AB7-6D55E6CB8F64}");

    /// <summary>
    /// Holds the upgrade code plus the codes MsiRelatedProducts returns for it, so TryParse matches
    /// either kind of code.
    /// </summary>
    private static readonly HashSet<Guid> SqlDocAllCodes = GetAllCodes(SqlDocUpgradeCode);

    private static readonly Guid SqlDependencyTrackerCode = new Guid("{B7D54BEC-4276-4E06-B571-2F0706E80C97}");

    private static readonly HashSet<Guid> SqlDependencyTrackerAllCodes = GetAllCodes(SqlDependencyTrackerCode);

    public int Patch
    {
        [DebuggerStepThrough]
        get
        {
            return m_Patch;
        }
        set
        {
            m_Patch = value;
        }
    }

    public int Major
    {
        [DebuggerStepThrough]
        get
        {
            return m_Major;
        }
        set
        {
            m_Major = value;
        }
    }

    public int Minor
    {
        [DebuggerStepThrough]
        get
        {
            return m_Minor;
        }
        set
        {
            m_Minor = value;
        }
    }

    public int BuildId
    {
        [DebuggerStepThrough]
        get
        {
            return m_BuildId;
        }
        set
        {
            m_BuildId = value;
        }
    }

    /// <summary>
    /// System.Version rejects negative components, so this throws if any field was set below zero
    /// through its setter.
    /// </summary>
    public Version ToVersion => new Version(Major, Minor, Patch, BuildId);

    private static HashSet<Guid> GetAllCodes(Guid upgradeCode)
    {
        HashSet<Guid> result = new HashSet<Guid> { upgradeCode };
        result.UnionWith(MsiRelatedProducts.GetRelatedProducts(upgradeCode));
        return result;
    }

    public VersionId()
    {
    }

    public VersionId(int major, int minor, int patch, int buildId)
    {
        m_Major = major;
        m_Minor = minor;
        m_Patch = patch;
        m_BuildId = buildId;
    }

    public int CompareTo(VersionId other)
    {
        return Comparison(this, other);
    }

    /// <summary>
    /// Reference equality is checked first, so two nulls compare equal, and null sorts before any
    /// instance.
    /// </summary>
    public static int Comparison(VersionId v1, VersionId v2)
    {
        if ((object)v1 == (object)v2)
        {
            return 0;
        }
        if ((object)v1 == null)
        {
            return -1;
        }
        if ((object)v2 == null)
        {
            return 1;
        }
        int result = v1.Major - v2.Major;
        if (result == 0)
        {
            result = v1.Minor - v2.Minor;
            if (result == 0)
            {
                result = v1.Patch - v2.Patch;
                if (result == 0)
                {
                    result = v1.BuildId - v2.BuildId;
                }
            }
        }
        if (result < 0)
        {
            return -1;
        }
        if (result > 0)
        {
            return 1;
        }
        return 0;
    }

    public static bool TryParse(string text, out VersionId result)
    {
        return TryParse(text, default(Guid), out result);
    }

    /// <summary>
    /// Order matters because a family format also matches the later three-field layout: "1.23.4567"
    /// gives 1.23.0.4567 for a family code but 1.2.3.4567 otherwise. Each parser overwrites result,
    /// and TryParseStandard sets it to null before parsing, so a false return leaves it null.
    /// </summary>
    public static bool TryParse(string text, Guid upgradeOrProductCode, out VersionId result)
    {
        if (SqlDocAllCodes.Contains(upgradeOrProductCode) && TryParseSqlDoc(text, out result))
        {
            return true;
        }
        if (SqlDependencyTrackerAllCodes.Contains(upgradeOrProductCode) && TryParseSQLDependencyTracker(text, out result))
        {
            return true;
        }
        if (TryParseInstallShield(text, out result))
        {
            return true;
        }
        if (TryParseStandard(text, out result))
        {
            return true;
        }
        return false;
    }

    public static bool TryParseStandard(string text, out VersionId result)
    {
        result = null;
        if (text == null)
        {
            return false;
        }
        string[] parts = text.Split('.');
        int fieldCount = parts.Length;
        if (fieldCount > MAX_TEXT_VALS)
        {
            fieldCount = MAX_TEXT_VALS;
        }
        int[] numbers = new int[MAX_TEXT_VALS];
        bool failed = false;
        for (int i = 0; i < fieldCount && !failed; i++)
        {
            // The loop condition stops at the first field that fails to parse.
            failed |= !int.TryParse(parts[i], NumberStyles.None, null, out numbers[i]);
        }
        if (!failed)
        {
            result = new VersionId
            {
                Major = numbers[0],
                Minor = numbers[1],
                Patch = numbers[2],
                BuildId = numbers[3]
            };
        }
        return !failed;
    }

    /// <summary>
    /// Requires exactly three fields: a middle field of two characters and a last field of four.
    /// Each middle character becomes its own number, so "12.34.5678" gives 12.3.4.5678.
    /// </summary>
    public static bool TryParseInstallShield(string text, out VersionId result)
    {
        result = null;
        if (text == null)
        {
            return false;
        }
        result = new VersionId();
        string[] parts = text.Split('.');
        if (parts.Length != 3)
        {
            return false;
        }
        if (parts[1].Length != 2)
        {
            return false;
        }
        if (parts[2].Length != 4)
        {
            return false;
        }
        // Substring splits the two-character middle field into single-character strings for Minor
        // and Patch.
        string[] fields = new string[]
        {
            parts[0],
            parts[1].Substring(0, 1),
            parts[1].Substring(1, 1),
            parts[2]
        };
        int[] numbers = new int[4];
        for (int i = 0; i < 4; i++)
        {
            if (!int.TryParse(fields[i], NumberStyles.None, null, out numbers[i]))
            {
                return false;
            }
        }
        result = new VersionId
        {
            Major = numbers[0],
            Minor = numbers[1],
            Patch = numbers[2],
            BuildId = numbers[3]
        };
        return true;
    }

    /// <summary>
    /// Same shape checks as the parser above, but the two-digit middle field is kept whole as Minor
    /// and Patch is fixed at 0; "3.10.1234" gives 3.10.0.1234.
    /// </summary>
    private static bool TryParseSqlDoc(string text, out VersionId result)
    {
        result = null;
        if (text == null)
        {
            return false;
        }
        result = new VersionId();
        string[] parts = text.Split('.');
        if (parts.Length != 3)
        {
            return false;
        }
        if (parts[1].Length != 2)
        {
            return false;
        }
        if (parts[2].Length != 4)
        {
            return false;
        }
        // The literal "0" fills the Patch slot so all four fields go through the same parse loop.
        string[] fields = new string[]
        {
            parts[0],
            parts[1],
            "0",
            parts[2]
        };
        int[] numbers = new int[4];
        for (int i = 0; i < 4; i++)
        {
            if (!int.TryParse(fields[i], NumberStyles.None, null, out numbers[i]))
            {
                return false;
            }
        }
        result = new VersionId
        {
            Major = numbers[0],
            Minor = numbers[1],
            Patch = numbers[2],
            BuildId = numbers[3]
        };
        return true;
    }

    /// <summary>
    /// Accepts three or four fields and ignores a fourth; the middle field must be two characters
    /// and the third four characters.
    /// </summary>
    private static bool TryParseSQLDependencyTracker(string text, out VersionId result)
    {
        result = null;
        if (text == null)
        {
            return false;
        }
        result = new VersionId();
        string[] parts = text.Split('.');
        if (parts.Length != 3 && parts.Length != 4)
        {
            return false;
        }
        if (parts[1].Length != 2)
        {
            return false;
        }
        if (parts[2].Length != 4)
        {
            return false;
        }
        string[] fields = new string[]
        {
            parts[0],
            parts[1],
            "0",
            parts[2]
        };
        int[] numbers = new int[4];
        for (int i = 0; i < 4; i++)
        {
            if (!int.TryParse(fields[i], NumberStyles.None, null, out numbers[i]))
            {
                return false;
            }
        }
        // Minor keeps only the tens digit of the two-digit field, through integer division by 10:
        // "2.35.0100.7" gives 2.3.0.100.
        result = new VersionId
        {
            Major = numbers[0]
        };
        if (result.Major < 3)
        {
            result.Minor = numbers[1] / 10;
        }
        else
        {
            result.Minor = numbers[1] / 10;
        }
        result.Patch = numbers[2];
        result.BuildId = numbers[3];
        return true;
    }

    public static bool GetFileVersion(string fileName, out VersionId result)
    {
        return VersionFile.GetFileVersion(fileName, out result);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is VersionId versionId))
        {
            return false;
        }
        // Uses the value comparison in the == operator. GetHashCode hashes the same four fields, so
        // two equal versions hash the same in a dictionary or set.
        return this == versionId;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = m_Major;
            hash = hash * 31 + m_Minor;
            hash = hash * 31 + m_Patch;
            hash = hash * 31 + m_BuildId;
            return hash;
        }
    }

    public override string ToString()
    {
        return $"{Major}.{Minor}.{Patch}.{BuildId}";
    }

    public static bool operator <(VersionId v1, VersionId v2)
    {
        return Comparison(v1, v2) < 0;
    }

    public static bool operator >(VersionId v1, VersionId v2)
    {
        return Comparison(v1, v2) > 0;
    }

    /// <summary>
    /// Value comparison through Comparison, so two null references compare equal as well.
    /// </summary>
    public static bool operator ==(VersionId v1, VersionId v2)
    {
        return Comparison(v1, v2) == 0;
    }

    public static bool operator !=(VersionId v1, VersionId v2)
    {
        return Comparison(v1, v2) != 0;
    }

    public static bool operator <=(VersionId v1, VersionId v2)
    {
        return Comparison(v1, v2) <= 0;
    }

    public static bool operator >=(VersionId v1, VersionId v2)
    {
        return Comparison(v1, v2) >= 0;
    }

    /// <summary>
    /// Reads a version resource into an unmanaged buffer, then walks it by byte offset. It reads a
    /// header, its padded key text, and then the thirteen 32-bit fields of the fixed block, in
    /// order.
    /// </summary>
    internal sealed class VersionFile
    {
        private struct VersionHeader
        {
            public short wLength;

            public short wValueLength;

            public short wType;

            public string keyName;
        }

        private struct VS_VERSIONINFO
        {
            public short wLength;

            public short wValueLength;

            public short wType;

            public string textBuffer;

            public VS_FIXEDFILEINFO Value;
        }

        /// <summary>
        /// Field order matches the 4-byte steps used when reading it; moving a field shifts every
        /// value read after it.
        /// </summary>
        private struct VS_FIXEDFILEINFO
        {
            public uint dwSignature;

            public uint dwStrucVersion;

            public uint dwFileVersionMS;

            public uint dwFileVersionLS;

            public uint dwProductVersionMS;

            public uint dwProductVersionLS;

            public uint dwFileFlagsMask;

            public uint dwFileFlags;

            public uint dwFileOS;

            public uint dwFileType;

            public uint dwFileSubtype;

            public uint dwFileDateMS;

            public uint dwFileDateLS;
        }

        [DllImport("version.dll", EntryPoint = "GetFileVersionInfo")]
        private static extern bool GetFileVersionInfo(string filename, int handle, int len, IntPtr buffer);

        [DllImport("version.dll", EntryPoint = "GetFileVersionInfoSize")]
        private static extern uint GetFileVersionInfoSize(string filename, out int handle);

        internal static bool GetFileVersion(string fileName, out VersionId result)
        {
            bool found = false;
            result = new VersionId();
            int handle;
            // A size of zero means no version resource could be read, so no buffer is allocated.
            int fileVersionInfoSize = (int)GetFileVersionInfoSize(fileName, out handle);
            if (fileVersionInfoSize > 0)
            {
                // The buffer is freed in the finally block, even when reading throws.
                IntPtr buffer = Marshal.AllocHGlobal(fileVersionInfoSize);
                try
                {
                    if (GetFileVersionInfo(fileName, 0, fileVersionInfoSize, buffer))
                    {
                        VS_VERSIONINFO versionInfo = default(VS_VERSIONINFO);
                        int nIndex = 0;
                        VersionHeader versionHeader = ReadHeader(ref nIndex, buffer);
                        versionInfo.wLength = versionHeader.wLength;
                        versionInfo.wValueLength = versionHeader.wValueLength;
                        versionInfo.wType = versionHeader.wType;
                        versionInfo.textBuffer = versionHeader.keyName;
                        versionInfo.Value.dwSignature = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwStrucVersion = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileVersionMS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileVersionLS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwProductVersionMS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwProductVersionLS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileFlagsMask = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileFlags = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileOS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileType = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileSubtype = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileDateMS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        versionInfo.Value.dwFileDateLS = (uint)Marshal.ReadInt32(buffer, nIndex);
                        nIndex += 4;
                        // Each 32-bit file version word holds two 16-bit parts, high half first:
                        // MS 0x00010002 and LS 0x00030004 give 1.2.3.4.
                        result.Major = (int)((versionInfo.Value.dwFileVersionMS & 0xFFFF0000u) >> 16);
                        result.Minor = (int)(versionInfo.Value.dwFileVersionMS & 0xFFFF);
                        result.Patch = (int)((versionInfo.Value.dwFileVersionLS & 0xFFFF0000u) >> 16);
                        result.BuildId = (int)(versionInfo.Value.dwFileVersionLS & 0xFFFF);
                        found = true;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            return found;
        }

        /// <summary>
        /// Reads UTF-16 characters until a zero character. It stops with the index on that
        /// terminator, then steps past it to the next 4-byte boundary.
        /// </summary>
        private static string ReadText(ref int nIndex, IntPtr data)
        {
            StringBuilder stringBuilder = new StringBuilder();
            char c;
            while ((c = (char)(ushort)Marshal.ReadInt16(data, nIndex)) != 0)
            {
                stringBuilder.Append(c);
                nIndex += 2;
            }
            string result = stringBuilder.ToString();
            // At a multiple of 4, adding 4 skips the 2-byte terminator plus 2 padding bytes: a
            // 15-character key read from offset 6 stops at 36 and moves to 40. Otherwise the
            // remainder is 2 and adding it skips only the terminator, so 38 becomes 40.
            if (nIndex % 4 == 0)
            {
                nIndex += 4;
            }
            else
            {
                nIndex += nIndex % 4;
            }
            return result;
        }

        /// <summary>
        /// Three 16-bit values occupy offsets 0 to 5 from the start index, and the key text begins
        /// right after them.
        /// </summary>
        private static VersionHeader ReadHeader(ref int nIndex, IntPtr data)
        {
            VersionHeader result = default(VersionHeader);
            result.wLength = Marshal.ReadInt16(data, nIndex);
            nIndex += 2;
            result.wValueLength = Marshal.ReadInt16(data, nIndex);
            nIndex += 2;
            result.wType = Marshal.ReadInt16(data, nIndex);
            nIndex += 2;
            result.keyName = ReadText(ref nIndex, data);
            return result;
        }
    }
}

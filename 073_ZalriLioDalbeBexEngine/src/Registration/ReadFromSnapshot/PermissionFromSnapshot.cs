/*
 * Maps a permission level number from the old snapshot format to a PermissionLevel. 0 gives
 * PermissionLevel.None, while 1 to 6 and the sparse numbers 26, 193, 195 to 197 and 224 to 226
 * give named levels. Every other number, including 7 to 25 and negatives, throws
 * InvalidOperationException.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    internal class PermissionFromSnapshot
    {
        internal static PermissionLevel FromOldPermissionLevelEnum(int oldPermissionLevel)
        {
            switch (oldPermissionLevel)
            {
                case 0:
                    return PermissionLevel.None;
                case 1:
                    return new PermissionLevel("ALTER");
                case 2:
                    return new PermissionLevel("CONTROL");
                case 3:
                    return new PermissionLevel("IMPERSONATE");
                case 4:
                    return new PermissionLevel("SEND");
                case 5:
                    return new PermissionLevel("TAKE OWNERSHIP");
                case 6:
                    return new PermissionLevel("VIEW DEFINITION");
            }
            // Beyond 6 the known numbers are sparse, so they are tested one by one; for example,
            // 194 matches none of these checks and throws below.
            if (oldPermissionLevel == 26)
            {
                return new PermissionLevel("REFERENCES");
            }
            if (oldPermissionLevel == 193)
            {
                return new PermissionLevel("SELECT");
            }
            if (oldPermissionLevel == 195)
            {
                return new PermissionLevel("INSERT");
            }
            if (oldPermissionLevel == 196)
            {
                return new PermissionLevel("DELETE");
            }
            if (oldPermissionLevel == 197)
            {
                return new PermissionLevel("UPDATE");
            }
            if (oldPermissionLevel == 224)
            {
                return new PermissionLevel("EXECUTE");
            }
            if (oldPermissionLevel == 225)
            {
                return new PermissionLevel("VIEW CHANGE TRACKING");
            }
            // 226 is the last accepted number and is handled by falling past this check, so a new
            // number has to be tested above it or it will throw.
            if (oldPermissionLevel != 226)
            {
                throw new InvalidOperationException("Unrecognised permission level number from old snapshot: " + oldPermissionLevel);
            }
            return new PermissionLevel("CREATE SEQUENCE OBJECT");
        }
    }
}

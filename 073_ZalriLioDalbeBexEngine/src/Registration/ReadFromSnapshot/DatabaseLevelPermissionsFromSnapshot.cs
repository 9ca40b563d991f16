/*
 * Turns a packed permission bitmap from the old snapshot format into a dictionary from
 * database-level permission action to statement type. The bytes are viewed as a BitArray and read
 * two bits at a time. Pair i is named by OldActionIndex(i), and GetStatementType turns its two
 * bits into None, Deny, GrantWithGrant or Grant. Pairs whose index has no listed action are
 * skipped, and an index of 128 or more throws, so the input length decides both how many actions
 * are read and whether the call can fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    internal class DatabaseLevelPermissionsFromSnapshot
    {
        // this takes the permissions on the oldBytes and converts them to a dictionary of databaseLevelPermissionsActions
        // that where made to perform those permissions.
        internal static Dictionary<DatabaseLevelPermissionAction, PermissionStatementType> DatabaseLevelPermissionsFromOldSnapshotBytes(byte[] oldBytes)
        {
            // Starts empty, so an empty oldBytes array gives an empty dictionary; a pair of two
            // clear bits inside the listed range is still stored as an explicit None, which is not
            // the same as a missing key.
            Dictionary<DatabaseLevelPermissionAction, PermissionStatementType> dbLevelPermissions = new Dictionary<DatabaseLevelPermissionAction, PermissionStatementType>();
            // BitArray(byte[]) puts bit 0 of oldBytes[0] at index 0 and bit 7 at index 7, then
            // carries on with oldBytes[1], so each byte holds four pairs with the lowest-order
            // pair first; a null array makes this constructor throw ArgumentNullException.
            BitArray dbLevelBits = new BitArray(oldBytes);
            // Each byte gives four pairs: 18 bytes give 144 bits and i runs from 0 to 71, 32 bytes
            // reach i = 127, and 33 or more reach i = 128, where OldActionIndex throws and the
            // whole call fails with no partial result.
            for (int i = 0; i < dbLevelBits.Length / 2; ++i)
            {
                // The lower-indexed bit of the pair becomes the high bit of the two-bit code built
                // in GetStatementType.
                bool bit1 = dbLevelBits[i * 2];
                bool bit2 = dbLevelBits[(i * 2) + 1];
                DatabaseLevelPermissionAction permAction = OldActionIndex(i);
                // OldActionIndex returns the default value for the unlisted indices 70 to 127, and
                // this comparison drops them, so their bits are read but never recorded.
                if (EqualityComparer<DatabaseLevelPermissionAction>.Default.Equals(permAction, default(DatabaseLevelPermissionAction)))
                {
                    continue;
                }
                // The value is assigned through the indexer, so if two indices produced equal
                // actions, the later pair would overwrite the earlier one instead of throwing.
                dbLevelPermissions[permAction] = GetStatementType(bit1, bit2);
            }
            return dbLevelPermissions;
        }

        /// <summary>
        /// Maps a pair to a statement type by forming bitValue = bit1 * 2 + bit2. For example, bit1
        /// true and bit2 false gives 2, GrantWithGrant, while false and true gives 1, Deny; both
        /// bits set is Grant and neither set is None.
        /// </summary>
        private static PermissionStatementType GetStatementType(bool bit1,bool bit2)
        {
            int bitValue = (bit1 ? 1 : 0) << 1 | (bit2 ? 1 : 0);
            switch (bitValue)
            {
                case 0:
                    return PermissionStatementType.None;
                case 1:
                    return PermissionStatementType.Deny;
                case 2:
                    return PermissionStatementType.GrantWithGrant;
                case 3:
                    return PermissionStatementType.Grant;
            }
            // bitValue can only be 0 to 3, so every real path returns inside the switch; C# still
            // requires a return after a switch that has no default case.
            return PermissionStatementType.None;
        }

        // Number to permission mappings from the "permissions" table and concatenated the order numbers and changed them to a static C# list.
        // Note that this is a different mapping from the modern order that we now use.
        private static DatabaseLevelPermissionAction OldActionIndex(int actionNumber)
        {
            // The case number is the pair's position in the bitmap, so the order of these cases is
            // the layout of the old format; moving or renumbering a case reassigns every stored
            // state for that index to a different action.
            switch (actionNumber)
            {
                case 0:
                    return new DatabaseLevelPermissionAction("ALTER");
                case 1:
                    return new DatabaseLevelPermissionAction("ALTER ANY ASYMMETRIC KEY");
                case 2:
                    return new DatabaseLevelPermissionAction("ALTER ANY APPLICATION ROLE");
                case 3:
                    return new DatabaseLevelPermissionAction("ALTER ANY ASSEMBLY");
                case 4:
                    return new DatabaseLevelPermissionAction("ALTER ANY CERTIFICATE");
                case 5:
                    return new DatabaseLevelPermissionAction("ALTER ANY DATASPACE");
                case 6:
                    return new DatabaseLevelPermissionAction("ALTER ANY DATABASE EVENT NOTIFICATION");
                case 7:
                    return new DatabaseLevelPermissionAction("ALTER ANY FULLTEXT CATALOG");
                case 8:
                    return new DatabaseLevelPermissionAction("ALTER ANY MESSAGE TYPE");
                case 9:
                    return new DatabaseLevelPermissionAction("ALTER ANY ROLE");
                case 10:
                    return new DatabaseLevelPermissionAction("ALTER ANY ROUTE");
                case 11:
                    return new DatabaseLevelPermissionAction("ALTER ANY REMOTE SERVICE BINDING");
                case 12:
                    return new DatabaseLevelPermissionAction("ALTER ANY CONTRACT");
                case 13:
                    return new DatabaseLevelPermissionAction("ALTER ANY SYMMETRIC KEY");
                case 14:
                    return new DatabaseLevelPermissionAction("ALTER ANY SCHEMA");
                case 15:
                    return new DatabaseLevelPermissionAction("ALTER ANY SERVICE");
                case 16:
                    return new DatabaseLevelPermissionAction("ALTER ANY DATABASE DDL TRIGGER");
                case 17:
                    return new DatabaseLevelPermissionAction("ALTER ANY USER");
                case 18:
                    return new DatabaseLevelPermissionAction("AUTHENTICATE");
                case 19:
                    return new DatabaseLevelPermissionAction("BACKUP DATABASE");
                case 20:
                    return new DatabaseLevelPermissionAction("BACKUP LOG");
                case 21:
                    return new DatabaseLevelPermissionAction("CONTROL");
                case 22:
                    return new DatabaseLevelPermissionAction("CONNECT");
                case 23:
                    return new DatabaseLevelPermissionAction("CONNECT REPLICATION");
                case 24:
                    return new DatabaseLevelPermissionAction("CHECKPOINT");
                case 25:
                    return new DatabaseLevelPermissionAction("CREATE AGGREGATE");
                case 26:
                    return new DatabaseLevelPermissionAction("CREATE ASYMMETRIC KEY");
                case 27:
                    return new DatabaseLevelPermissionAction("CREATE ASSEMBLY");
                case 28:
                    return new DatabaseLevelPermissionAction("CREATE CERTIFICATE");
                case 29:
                    return new DatabaseLevelPermissionAction("CREATE DATABASE");
                case 30:
                    return new DatabaseLevelPermissionAction("CREATE DEFAULT");
                case 31:
                    return new DatabaseLevelPermissionAction("CREATE DATABASE DDL EVENT NOTIFICATION");
                case 32:
                    return new DatabaseLevelPermissionAction("CREATE FUNCTION");
                case 33:
                    return new DatabaseLevelPermissionAction("CREATE FULLTEXT CATALOG");
                case 34:
                    return new DatabaseLevelPermissionAction("CREATE MESSAGE TYPE");
                case 35:
                    return new DatabaseLevelPermissionAction("CREATE PROCEDURE");
                case 36:
                    return new DatabaseLevelPermissionAction("CREATE QUEUE");
                case 37:
                    return new DatabaseLevelPermissionAction("CREATE ROLE");
                case 38:
                    return new DatabaseLevelPermissionAction("CREATE ROUTE");
                case 39:
                    return new DatabaseLevelPermissionAction("CREATE RULE");
                case 40:
                    return new DatabaseLevelPermissionAction("CREATE REMOTE SERVICE BINDING");
                case 41:
                    return new DatabaseLevelPermissionAction("CREATE CONTRACT");
                case 42:
                    return new DatabaseLevelPermissionAction("CREATE SYMMETRIC KEY");
                case 43:
                    return new DatabaseLevelPermissionAction("CREATE SCHEMA");
                case 44:
                    return new DatabaseLevelPermissionAction("CREATE SYNONYM");
                case 45:
                    return new DatabaseLevelPermissionAction("CREATE SERVICE");
                case 46:
                    return new DatabaseLevelPermissionAction("CREATE TABLE");
                case 47:
                    return new DatabaseLevelPermissionAction("CREATE TYPE");
                case 48:
                    return new DatabaseLevelPermissionAction("CREATE VIEW");
                case 49:
                    return new DatabaseLevelPermissionAction("CREATE XML SCHEMA COLLECTION");
                case 50:
                    return new DatabaseLevelPermissionAction("DELETE");
                case 51:
                    return new DatabaseLevelPermissionAction("EXECUTE");
                case 52:
                    return new DatabaseLevelPermissionAction("IMPERSONATE");
                case 53:
                    return new DatabaseLevelPermissionAction("INSERT");
                case 54:
                    return new DatabaseLevelPermissionAction("RECEIVE");
                case 55:
                    return new DatabaseLevelPermissionAction("REFERENCES");
                case 56:
                    return new DatabaseLevelPermissionAction("SELECT");
                case 57:
                    return new DatabaseLevelPermissionAction("SEND");
                case 58:
                    return new DatabaseLevelPermissionAction("SHOWPLAN");
                case 59:
                    return new DatabaseLevelPermissionAction("SUBSCRIBE QUERY NOTIFICATIONS");
                case 60:
                    return new DatabaseLevelPermissionAction("TAKE OWNERSHIP");
                case 61:
                    return new DatabaseLevelPermissionAction("UPDATE");
                case 62:
                    return new DatabaseLevelPermissionAction("VIEW DEFINITION");
                case 63:
                    return new DatabaseLevelPermissionAction("VIEW DATABASESTATE");
                // Indices 64 to 69 follow the main run; at four pairs per byte they sit at bits
                // 128 to 139, that is, in the seventeenth and eighteenth bytes of oldBytes.
                case 64:
                    return new DatabaseLevelPermissionAction("ALTER ANY DATABASE AUDIT");
                case 65:
                    return new DatabaseLevelPermissionAction("ALTER ANY MASK");
                case 66:
                    return new DatabaseLevelPermissionAction("UNMASK");
                case 67:
                    return new DatabaseLevelPermissionAction("VIEW ANY COLUMN ENCRYPTION KEY DEFINITION");
                case 68:
                    return new DatabaseLevelPermissionAction("VIEW ANY COLUMN MASTER KEY DEFINITION");
                case 69:
                    return new DatabaseLevelPermissionAction("ALTER ANY EXTERNAL DATA SOURCE");
            }
            // The cut-off is on the index, not on the bitmap length: 128 pairs is 256 bits or 32
            // bytes, the most that DatabaseLevelPermissionsFromOldSnapshotBytes can read without
            // reaching this throw.
            if (actionNumber >= 128)
            {
                throw new InvalidOperationException("Unrecognised database level permission action number from old snapshot format: " + actionNumber);
            }
            // Unlisted indices below 128 all give the same default action, which the caller skips
            // so those pairs' states are not recorded.
            return default(DatabaseLevelPermissionAction);
        }
    }
}

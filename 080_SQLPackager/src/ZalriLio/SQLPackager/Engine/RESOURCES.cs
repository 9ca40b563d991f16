/*
 * Names ten resource entries with fixed consecutive integer values, zero through nine.
 */
namespace ZalriLio.SQLPackager.Engine
{
    /// <summary>
    /// Explicit values keep each member's number stable even if members are reordered.
    /// </summary>
    internal enum RESOURCES
    {
        NEW_PROJECT = 0,
        INVALID_PACKAGE_NAME = 1,
        NO_PROJECT_TEMPLATE = 2,
        TOO_MANY_PROJECT_TEMPLATES = 3,
        CANNOT_CREATE_FILE = 4,
        PACKAGING_SCRIPT = 5,
        SCHEMA = 6,
        DATA = 7,
        DEFAULT_FILENAME = 8,
        COMPILING = 9,
    }
}

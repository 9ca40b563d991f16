/*
 * Names SQL Server error numbers as enum values so an error number can be compared by name.
 * LoginFailed covers the contiguous range 18450 through 18489, and Misc holds 2812. Numbers
 * without a descriptive name are kept as underscore members named by the number itself, so every
 * value in the range is defined and Enum.IsDefined succeeds for each.
 */
namespace ZalriLio.SQLBackup.Engine
{
    internal class SqlErrorNumber
    {
        public enum LoginFailed
        {
            NotValidUserOfTrustedConnection = 18450,
            OnlyAdministratorsMayConnect = 18451,
            UserNotAssociatedWithTrustedConnection = 18452,
            _18453 = 18453,
            _18454 = 18454,
            _18455 = 18455,
            Generic = 18456,
            BadUserName = 18457,
            UserLicensesExceeded = 18458,
            WorkstationLicensesExceeded = 18459,
            UserLicensesExceeded2 = 18460,
            ServerInSingleUserMode = 18461,
            _18462 = 18462,
            _18463 = 18463,
            _18464 = 18464,
            _18465 = 18465,
            _18466 = 18466,
            _18467 = 18467,
            _18468 = 18468,
            _18469 = 18469,
            _18470 = 18470,
            _18471 = 18471,
            _18472 = 18472,
            _18473 = 18473,
            _18474 = 18474,
            _18475 = 18475,
            _18476 = 18476,
            _18477 = 18477,
            _18478 = 18478,
            _18479 = 18479,
            _18480 = 18480,
            _18481 = 18481,
            _18482 = 18482,
            _18483 = 18483,
            _18484 = 18484,
            _18485 = 18485,
            _18486 = 18486,
            _18487 = 18487,
            _18488 = 18488,
            _18489 = 18489,
        }
        public enum Misc
        {
            CouldNotFindStoredProcedure = 2812
        }
    }
}

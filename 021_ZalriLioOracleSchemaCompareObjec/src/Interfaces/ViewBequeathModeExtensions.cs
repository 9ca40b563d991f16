/*
 * Converts ViewBequeathMode values to and from their SQL keywords, DEFINER and CURRENT_USER.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public static class ViewBequeathModeExtensions
    {
        public static string SqlString(this ViewBequeathMode viewBequeathMode)
        {
            switch (viewBequeathMode)
            {
                case ViewBequeathMode.Definer:
                    return "DEFINER";
                case ViewBequeathMode.CurrentUser:
                    return "CURRENT_USER";
                default:
                    // Any other enum value, such as an integer cast to ViewBequeathMode, throws
                    // instead of producing SQL.
                    throw new Exception(String.Format("No string value defined for ViewBequeathMode.{0}", viewBequeathMode));
            }
        }

        public static ViewBequeathMode ToViewBequeathMode(this string viewBequeathMode, ViewBequeathMode? nullOrEmptyDefault = null)
        {
            viewBequeathMode = viewBequeathMode ?? "";

            // Blank input returns the supplied default when one is given. Without a default, blank
            // text trims to "" below and throws.
            if (String.IsNullOrWhiteSpace(viewBequeathMode) && nullOrEmptyDefault.HasValue)
            {
                return nullOrEmptyDefault.Value;
            }

            // Trimming and upper-casing let " definer " parse as Definer; the error message shows
            // the input before trimming.
            switch (viewBequeathMode.Trim().ToUpper())
            {
                case "DEFINER":
                    return ViewBequeathMode.Definer;
                case "CURRENT_USER":
                    return ViewBequeathMode.CurrentUser;
                default:
                    throw new Exception(String.Format("Invalid ViewBequeathMode value {0}", viewBequeathMode));
            }
        }
    }
}

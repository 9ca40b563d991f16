/*
 * Looks up localized text by key. Each constant holds a key whose value matches its own name, and
 * callers pass it to Get. The ResourceManager is built from this type, so it looks for resources
 * named after the type's full name in its assembly and resolves them for the current UI culture.
 */
using System.Resources;

namespace ZalriLio.Shared.Controls
{
	/// <summary>
	///  Various shared bits of resource text.
	/// </summary>
    public static partial class Resources
    {
        /// <summary>
        /// It is created once when the type is first used and shared by every call to Get.
        /// </summary>
        private static readonly ResourceManager s_Resources = new ResourceManager(typeof(Resources));

        /// <summary>
        /// These are key names, not display text, so Get must be called to obtain the localized
        /// string.
        /// </summary>
        public const string ACTION_REFRESH = "ACTION_REFRESH";
        public const string MSG_PRODUCTUNKNOWN = "MSG_PRODUCTUNKNOWN";
        public const string MSG_PROGRESSTITLE = "MSG_PROGRESSTITLE";
        public const string MSG_PROGRESSCANCELLING = "MSG_PROGRESSCANCELLING";
        public const string MSG_PROGRESSCANCELLED = "MSG_PROGRESSCANCELLED";
        public const string MSG_PROGRESSCOMPLETE = "MSG_PROGRESSCOMPLETE";
        public const string MSG_PROGRESSSTARTED = "MSG_PROGRESSSTARTED";
        public const string MSG_PROGRESSABORTED = "MSG_PROGRESSABORTED";
        public const string MSG_PROGRESSTIMELEFT = "MSG_PROGRESSTIMELEFT";
        
        public const string ENCODING_UTF8 = "ENCODING_UTF8";
        public const string ENCODING_UTF8PREAMBLE = "ENCODING_UTF8PREAMBLE";
        public const string ENCODING_UNICODE = "ENCODING_UNICODE";
        public const string ENCODING_ASCII = "ENCODING_ASCII";
        public const string LBL_ENCODING = "LBL_ENCODING";
        public const string LBL_SAVEAS = "LBL_SAVEAS";
        
        public const string ACTION_COPY = "ACTION_COPY";
        public const string ERR_COPY_FAILED = "ERR_COPY_FAILED";
        public const string ERR_COPY_FAILED_TITLE = "ERR_COPY_FAILED_TITLE";
        public const string ERR_SELECTIONTOOLARGE = "ERR_SELECTIONTOOLARGE";

        /// <summary>
        /// Gets a resource string with the given identifier
        /// </summary>
        public static string Get(string identifier)
        {
            // GetString returns null for a key that is not present, so callers receive null rather
            // than an exception in that case.
            return s_Resources.GetString(identifier);
        }
    }
}

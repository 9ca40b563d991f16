namespace ZalriLio.Usage.Client.Providers
{
    internal static class UsageEnabledValue
    {
        /// <summary>
        /// "1", "true" and "yes" mean enabled, "0", "false" and "no" disabled, ignoring case and
        /// surrounding spaces; anything else, or null, means no choice was made here.
        /// </summary>
        public static bool? Parse(object value)
        {
            var text = value?.ToString().Trim().ToLowerInvariant();
            if (text == "1" || text == "true" || text == "yes")
            {
                return true;
            }

            if (text == "0" || text == "false" || text == "no")
            {
                return false;
            }

            return null;
        }
    }
}

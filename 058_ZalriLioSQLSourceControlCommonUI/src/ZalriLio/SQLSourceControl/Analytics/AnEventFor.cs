namespace ZalriLio.SQLSourceControl.Analytics
{
    /// <summary>
    /// Events of one feature: the feature names the event and the action is its "action" property.
    /// </summary>
    public static class AnEventFor
    {
        public static AnEvent Migrations(string action)
        {
            return AnEvent.Called("migrations").WithProperty("action", action);
        }

        public static AnEvent PreScript(string action)
        {
            return AnEvent.Called("prescript").WithProperty("action", action);
        }

        public static AnEvent PostScript(string action)
        {
            return AnEvent.Called("postscript").WithProperty("action", action);
        }
    }
}

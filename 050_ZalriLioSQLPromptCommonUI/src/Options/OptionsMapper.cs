namespace ZalriLio.SqlPrompt.Options
{
    /// <summary>
    /// Copies one options object's values onto another of the same type, e.g. the saved options
    /// onto the options form's staged copy and back when the form is accepted.
    /// </summary>
    public static class OptionsMapper
    {
        /// <summary>
        /// Copies every public property that can be both read and written.
        /// </summary>
        public static void Map<T>(T source, T target) where T : class
        {
            foreach (var property in typeof(T).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(target, property.GetValue(source));
            }
        }
    }
}

using System;

namespace ZalriLio.ConnectionStringConverter.ModelConverters
{
    internal static class ConverterUtils
    {
        /// <summary>
        /// Reports a source property that has no counterpart in the target model, but only when it
        /// was set; a null value means the user left it out, so nothing is reported.
        /// </summary>
        public static void Unmapped<T>(Action<ConversionError> error, T? value, string propertyName)
        {
            if (value is not null)
            {
                error(new ConversionError(
                    ConversionErrorType.UnsupportedProperty,
                    propertyName,
                    value));
            }
        }

        /// <summary>
        /// Reports a property whose counterpart exists but whose particular value cannot be carried
        /// over; null values are skipped, as in Unmapped.
        /// </summary>
        public static void UnmappedValue<T>(Action<ConversionError> warn, T? value, string propertyName)
        {
            if (value is not null)
            {
                warn(new ConversionError(
                    ConversionErrorType.UnsupportedPropertyValue,
                    propertyName,
                    value));
            }
        }

        /// <summary>
        /// Example use case: The target connection model (or target connection string library) may have a new
        /// property we (the converter authors) did not know about. In this case we should not assume the user
        /// accidentally forgot to set that property (which would be a common mistake), and instead ignore the property
        /// entirely, assuming that the authors of the target syntax know the default behaviour differences are fairly negligible.
        /// </summary>
        /// <remarks>
        /// Most use cases are probably less complicated than this and you should probably prefer to raise a warning
        /// stating that this property has no equivalent in the output model, but this method keeps open the option.
        /// </remarks>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Ignored<T>(T _) { }
    }
}

/*
 * Collects string-valued telemetry properties and flattens nested payloads into dotted and indexed
 * keys, so a tree of facts becomes one flat property set. The typed Add overloads turn
 * floating-point numbers into invariant-culture text and booleans into "true"/"false", and null
 * values are kept as null. Keys must be unique: any Add that reuses a key, including a flattened
 * one, throws ArgumentException from the underlying dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    /// <summary>
    /// Container for analytics data to report.
    /// </summary>
    public class FurPayload : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();

        /// <summary>
        /// Creates a dictionary representation of the FurPayload.
        /// </summary>
        /// <returns>
        /// An <see cref="IDictionary{TKey,TValue}"/> containing properties for the telemetry.
        /// </returns>
        public IDictionary<string, string> ToDictionary()
        {
            // Returns a copy, so changes to the returned dictionary do not reach this payload.
            return new Dictionary<string, string>(m_Dictionary);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds a key/value pair to the payload.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property to add.
        /// </param>
        /// <param name="propertyValue">
        /// `null` is accepted for this parameter.
        /// </param>
        public void Add(string propertyName, string propertyValue)
        {
            m_Dictionary.Add(propertyName, propertyValue);
        }

        public void Add(string propertyName, int? propertyValue)
        {
            m_Dictionary.Add(propertyName, propertyValue?.ToString());
        }

        public void Add(string propertyName, float? propertyValue)
        {
            // Invariant culture keeps 1.5 as "1.5" on machines whose culture would write "1,5".
            m_Dictionary.Add(propertyName, propertyValue?.ToString(CultureInfo.InvariantCulture));
        }

        public void Add(string propertyName, double? propertyValue)
        {
            m_Dictionary.Add(propertyName, propertyValue?.ToString(CultureInfo.InvariantCulture));
        }

        public void Add(string propertyName, bool? propertyValue)
        {
            // Lower-cased so that true is stored as "true" rather than "True".
            m_Dictionary.Add(propertyName, propertyValue?.ToString().ToLowerInvariant());
        }

        public void Add(string propertyName, FurPayload nestedProperties)
        {
            // A null nested payload records the name itself with a null value; an empty one adds
            // no key at all.
            if (nestedProperties == null)
            {
                Add(propertyName, (string) null);
                return;
            }

            foreach (var kvp in nestedProperties)
            {
                // Each nested key is prefixed; for example, name "Exception" with key "Type"
                // becomes "Exception.Type". Deeper levels were already flattened inside the nested
                // payload.
                m_Dictionary.Add($"{propertyName}.{kvp.Key}", kvp.Value);
            }
        }

        public void Add(string propertyName, IEnumerable<FurPayload> nestedPropertiesList)
        {
            if (nestedPropertiesList == null)
            {
                Add(propertyName, (string) null);
                return;
            }

            int index = 0;
            foreach (var kvp in nestedPropertiesList)
            {
                // Each element is flattened under an indexed name. For two elements holding "a"
                // and "b", the keys are "x[0].a" and "x[1].b", and then "x.length" is "2".
                Add($"{propertyName}[{index++}]", kvp);
            }

            // Written even for an empty list, which gives "x.length" = "0".
            Add($"{propertyName}.length", index);
        }
    }
}

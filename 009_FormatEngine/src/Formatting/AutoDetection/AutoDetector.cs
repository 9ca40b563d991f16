/*
 * Infers layout options that reproduce the style of an existing script by formatting it with trial
 * option values. It keeps whichever value brings the formatted output closest to the input,
 * measured by Levenshtein distance. ImproveOptions runs passes of MatchPropertiesToScript until a
 * pass changes nothing. Each pass walks the LayoutOptions properties by reflection, taking trial
 * values from GetCandidatesForProperty and output from FormatWithoutUnformatting. Trials are
 * written in place on one shared options object, so each property must be kept or restored before
 * the next one is visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Options;

namespace Format.Engine.Formatting.AutoDetection
{
    public class AutoDetector
    {
       /// <summary>
       /// All trials and results are applied to the object returned by Clone, and that object is
       /// what the method returns.
       /// </summary>
       public static LayoutOptions ImproveOptions(LayoutOptions initialOptions, string script)
        {
            var intermediateOptions = initialOptions.Clone();
            // This stops because each pass that reports a change has strictly lowered an integer
            // distance, and that distance cannot drop below zero.
            while (MatchPropertiesToScript(intermediateOptions, script)) {}
            return intermediateOptions;
        }

        static bool MatchPropertiesToScript(LayoutOptions layoutOptions, string script)
        {
            Console.WriteLine("Improve options");
            var hasChanges = false;

            // This is the baseline distance that any trial value must beat before it replaces the
            // current value.
            string formattedScript = FormatWithoutUnformatting(script, layoutOptions);

            int distance = LevenshteinStringDistance.CalculateDistance(formattedScript, script);

            // This is a greedy, one-property-at-a-time search. A property whose type has no
            // candidates keeps its value.
            foreach (var property in layoutOptions.GetType().GetProperties())
            {
                var currentValue = property.GetValue(layoutOptions, null);

                var candidates = GetCandidatesForProperty(property);
                var filtered = candidates.Where(o => o != currentValue).ToList();

                int minDistance = distance;
                object minValue = currentValue;
                foreach (var candidateValue in filtered)
                {
                    property.SetValue(layoutOptions, candidateValue, null);
                    formattedScript = FormatWithoutUnformatting(script, layoutOptions);

                    int newDistance = LevenshteinStringDistance.CalculateDistance(formattedScript, script);
                    // Because the test is strict, ties keep the earlier value, and the current
                    // value wins unless a candidate is strictly closer.
                    if (newDistance < minDistance)
                    {
                        minDistance = newDistance;
                        minValue = candidateValue;
                    }
                }

                if (minDistance < distance)
                {
                    property.SetValue(layoutOptions, minValue, null);
                    Console.WriteLine(
                        "Property {0} set to {1} from {2} with dist {3} from {4}",
                        property.Name,
                        minValue,
                        currentValue,
                        minDistance,
                        distance);

                    // Later properties must beat this improved distance, not the distance at the
                    // start of the pass.
                    distance = minDistance;

                    hasChanges = true;
                }
                else
                {
                    // set back original value
                    property.SetValue(layoutOptions, currentValue, null);
                }
            }

            return hasChanges;
        }

        /// <summary>
        /// Bool properties get both values, enum properties get every defined value, int properties
        /// get the fixed list below, and BeforeAndAfter gets all four combinations. Any other type
        /// gets an empty list.
        /// </summary>
        private static IEnumerable<object> GetCandidatesForProperty(System.Reflection.PropertyInfo property)
        {
            var result = new List<object>();
            if (property.PropertyType == typeof (bool))
            {
                result.Add(false);
                result.Add(true);
            }

            if (property.PropertyType.IsEnum)
            {
                foreach (var value in Enum.GetValues(property.PropertyType))
                {
                    result.Add(value);
                }
            }

            if (property.PropertyType == typeof (int))
            {
                result.Add(1);
                result.Add(2);
                result.Add(4);
                result.Add(8);
                result.Add(35);
                result.Add(55);
                result.Add(78);
                result.Add(100);
                result.Add(120);
                result.Add(160);
            }

            if (property.PropertyType == typeof (BeforeAndAfter))
            {
                result.Add(new BeforeAndAfter(false, false));
                result.Add(new BeforeAndAfter(false, true));
                result.Add(new BeforeAndAfter(true, false));
                result.Add(new BeforeAndAfter(true, true));
            }

            return result;
        }

        public static string FormatWithoutUnformatting(string script, LayoutOptions options = null)
        {
            // A null options argument means the default LayoutOptions are used. Formatting errors
            // are collected but discarded.
            var formatter = new SqlFormatter(options ?? new LayoutOptions());
            IList<FormatError> errors;
            var writer = new ScriptWriter();

            formatter.Format(script, writer, System.Threading.CancellationToken.None, out errors);

            return writer.GetScript();
        }
    }
}

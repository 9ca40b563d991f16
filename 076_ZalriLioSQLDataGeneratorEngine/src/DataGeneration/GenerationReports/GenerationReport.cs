/*
 * Collects the results of one generation run in the order they were added, together with its start
 * and end times. Outside code can only read the collection; AddGenerationResult appends through
 * the wrapped list. ToString prints a header, both timestamps and then each result's own text.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    /// <summary>
    /// This contains the result of a generation run
    /// </summary>
    public class GenerationReport : ReadOnlyCollection<GenerationResult>
    {
        /// <summary>
        /// The base class wraps this new list, and Items exposes that same list, so entries
        /// appended through Items show up in the read-only view.
        /// </summary>
        public GenerationReport() : base(new System.Collections.Generic.List<GenerationResult>())
        {

        }

        /// <summary>
        /// The time that generation started
        /// </summary>
        public DateTime StartTime { get; internal set; }

        /// <summary>
        /// The time that generation ended
        /// </summary>
        public DateTime EndTime { get; internal set; }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine("********** Generation Report **********");
            stringBuilder.AppendLine(string.Format("Start time: {0} {1}", StartTime.ToLongDateString(), StartTime.ToLongTimeString()));
            stringBuilder.AppendLine(string.Format("End time: {0} {1}", EndTime.ToLongDateString(), EndTime.ToLongTimeString()));
            stringBuilder.AppendLine();


            // Each result renders itself as its title followed by its description lines.
            foreach( var aGenerationResult in Items )
            {
                stringBuilder.AppendLine(aGenerationResult.ToString());
            }


            return stringBuilder.ToString();
        }

        internal void AddGenerationResult(GenerationResult gr)
        {
            Items.Add(gr);
        }
    }
}

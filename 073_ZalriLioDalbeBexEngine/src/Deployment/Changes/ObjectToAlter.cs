using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// This is an abstract/generic class that determines what we want to be displayed in the Synchronization
    /// tab of SQL Compare.
    /// For example if we have a procedure in the left database called [CreateLog] and in the right database
    /// we have a procedure called [CreateVersionedLog], we want to display that [CreateLog] will be altered into
    /// [CreateVersionedLog].
    /// This logic is easy to achieve, but the REALLY HARD bit, is how to come up with the synchronization script
    /// required to alter a source database of version 2.0 to a target database of version 1.0.
    /// Take, for example, the syncronization of triggers.
    /// With version 2.0 we have trigger_v20 and with version 1.0 we have trigger_v10.
    /// For this to sync, it does not suffice to simply apply the new trigger_v20 definition to the
    /// target database. We need to explicitly drop trigger_v10 before applying trigger_v20.
    /// </summary>
    /// <typeparam name="T">The synchronizable type</typeparam>
    public class ObjectToAlter<T>
    {
        /// <summary>
        /// Differences holds what the comparison found between source and target; the list is kept
        /// as passed, not copied.
        /// </summary>
        public ObjectToAlter(T sourceObject, T targetObject, List<EqualityDifference> differences)
        {
            SourceObject = sourceObject;
            TargetObject = targetObject;
            Differences = differences;
        }

        public T SourceObject
        {
            get;
            private set;
        }

        public T TargetObject
        {
            get;
            private set;
        }

        public List<EqualityDifference> Differences
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Lets callers create an ObjectToAlter without writing the type argument, which the compiler
    /// infers from the two objects.
    /// </summary>
    public static class ObjectToAlter
    {
        public static ObjectToAlter<T> Create<T>(T sourceObject, T targetObject, List<EqualityDifference> differences)
        {
            return new ObjectToAlter<T>(sourceObject, targetObject, differences);
        }
    }
}

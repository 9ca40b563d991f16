/*
 * Signals a failure while refreshing a candidate list, passing a message, an inner cause or
 * serialized state to the base engine exception.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates {
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class CandidateListRefreshException : SqlPromptEngineException {
        internal CandidateListRefreshException(string message) : base(message) {}

        /// <summary>
        /// Lets the serializable exception be rebuilt from serialized data.
        /// </summary>
        internal CandidateListRefreshException(SerializationInfo info, StreamingContext context) : base(info, context) {}

        internal CandidateListRefreshException(string message, Exception innerException) : base(message, innerException) {}

        internal CandidateListRefreshException() {}
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.SqlPrompt.Engine.Script;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
	/// <summary>
	/// Interface for the SQL Prompt engine.
	/// </summary>
    public interface IPrompt4Engine : IDisposable
	{
        /// <summary>
        /// Get an indexed hover prompt for the given offset.
        /// </summary>
        /// <param name="offset">Zero-based offset in <see cref="ScriptProvider"/>.</param>
        /// <returns>An <see cref="IndexedHoverPromptInfo"/> object, which may be null.</returns>
        IndexedHoverPromptInfo HoverPrompt(int offset);

        /// <summary>
        /// Fired when processing of the metadata starts.
        /// </summary>
        event EventHandler ProcessingMetaDataStarted;

        /// <summary>
        /// Fired after the metadata has been updated.
        /// </summary>
        event EventHandler<CacheEventArgs> ProcessingMetaDataFinished;

        /// <summary>
        /// Gets completion candidates for the zero-based offset in ScriptProvider.
        /// </summary>
        Suggestions GetCandidates(int offset);

        /// <summary>
        /// A list of 0-based offsets in the script provided by <see cref="ScriptProvider"/>
        /// for which there were errors.
        /// </summary>
        IList<int> Errors { get; }

        /// <summary>
        /// Change the <see cref="IScriptProviderIndexed"/> that this <see cref="IPrompt4Engine"/> instance uses
        /// </summary>
        IScriptProviderIndexed ScriptProvider { get; set; }

        /// <summary>
        /// Raised when the contents of <see cref="ScriptProvider"/> change.
        /// </summary>
        event EventHandler<ScriptChangeEventArgs> ScriptChanged;

        /// <summary>
        /// Sets the database that completion uses when the script does not name one, based on these
        /// connection properties.
        /// </summary>
        void SetDefaultDatabase(ConnectionProperties cp);

        /// <summary>
        /// Refresh all metadata.
        /// </summary>
        void RefreshCache();

        /// <summary>
        /// The database that SetDefaultDatabase selected.
        /// </summary>
        IDatabaseCandidate DefaultDatabase { get; }

        EngineOptions Options { get; }

        LayoutOptions LayoutOptions { get;}

        /// <summary>
        /// Reports progress messages while metadata is being processed, between the started and
        /// finished events.
        /// </summary>
        event EventHandler<ProgressChangedEventArgs> ProcessingMetaDataMessage;
	}
}

/*
 * Collects the edits that a sync makes to script files, keyed by each file's full path, with at
 * most one action per path. AddObjectRewrite sorts each text edit into insertion, deletion,
 * replacement or no-op by span width and text length, and applies it to that file's Rewrite.
 * SyncToScriptAddObjectBinaryRewrite registers a binary action under the same key, and putting the
 * two kinds on one file throws. AddDataToolsIfNecessary and AddUpdateDBInfo append extra actions,
 * and ToScriptSynchronizationActions hands over the gathered set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
using ZalriLio.DalbeBex.Engine.Utilities;
using ZalriLio.DalbeBex.Rewriter.Rewriting;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
    internal class SyncToScriptRewriter
    {
        /// <summary>
        /// The single action set filled by every add method and returned by
        /// ToScriptSynchronizationActions.
        /// </summary>
        private readonly ScriptSynchronizationActions m_ScriptSynchronizationActions = new ScriptSynchronizationActions();

        /// <summary>
        /// Exposes the internal dictionary directly for lookups by path.
        /// </summary>
        public Dictionary<string, ScriptSynchronizationAction> ReadOnlySynchronizationActions => m_ScriptSynchronizationActions.SynchronizationActions;

        public void AddObjectRewrite(ScriptSource ss, string rewriteText, Options options, ScriptDatabaseInformation dbInfo, IDatabase targetDatabase)
        {
            // Edits with a null or empty span, or with a file that has no name, are dropped
            // without error.
            if (ScriptSource.IsNullOrEmpty(ss))
            {
                return;
            }

            string sourceFullFileName = ss.FileInfo.FullName;
            if (string.IsNullOrEmpty(sourceFullFileName))
            {
                return;
            }

            var rewriteType = GetRewriteType(ss, rewriteText);
            // An empty text at a zero-width point needs no action, and returns before any per-file
            // action is created.
            if (rewriteType == RewriteType.Nothing)
            {
                return;
            }

            ScriptSynchronizationAction synchronizationAction;
            ScriptSynchronizationActionRewrite rewriteAction;
            // The first edit for a file creates its rewrite action with a fresh Rewrite. Later
            // edits to that path are added to the same Rewrite.
            if (!m_ScriptSynchronizationActions.SynchronizationActions.TryGetValue(sourceFullFileName, out synchronizationAction))
            {
                rewriteAction = new ScriptSynchronizationActionRewrite(dbInfo, options, targetDatabase.ScriptFolderPath, sourceFullFileName, new Rewrite());
                m_ScriptSynchronizationActions.SynchronizationActions.Add(sourceFullFileName, rewriteAction);
            }
            else
            {
                rewriteAction = synchronizationAction as ScriptSynchronizationActionRewrite;
                // The path already holds a binary or other non-text action, and the two kinds
                // cannot be mixed on one file.
                if (rewriteAction == null)
                {
                    throw new DalbeBexException(
                        $"Inconsistent API use: generate script rewrite didn\'t encounter a rewrite action for {sourceFullFileName}");
                }
            }

            try
            {
                switch (rewriteType)
                {
                    case RewriteType.ConcatenateInsertion:
                        // For an insertion, LowerPosition equals UpperPosition, so it is the
                        // insertion offset.
                        rewriteAction.Rewrite.ConcatenateInsertion(ss.LowerPosition, rewriteText);
                        break;
                    case RewriteType.Delete:
                        // The length is the span width. For example, a span from 120 to 150
                        // deletes 30 characters starting at 120.
                        rewriteAction.Rewrite.Delete(ss.LowerPosition, ss.UpperPosition - ss.LowerPosition);
                        break;
                    case RewriteType.ConcatenateAlteration:
                        rewriteAction.Rewrite.ConcatenateAlteration(ss.LowerPosition,
                                                                    ss.UpperPosition - ss.LowerPosition, rewriteText);
                        break;
                    case RewriteType.Nothing:
                        throw new DalbeBexException("I should have handled nothing rewrites already.");
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Rewriter.Rewriting.RewriteOverlapsException e)
            {
                EngineLogger.Engine.LogError(e, "Rewriter overlap in {0}:{1}-{2}", ss.FileInfo.Name, ss.LowerPosition,
                                                ss.UpperPosition);
            }
        }

        public void AddDataToolsIfNecessary(IDatabase targetDatabase)
        {
            DataToolsProject dtp = null;
            try
            {
                // The project is loaded only to test whether the folder is a data tools project,
                // and it is disposed in the finally block even if loading or action setup throws.
                if (DataToolsProject.TryLoadFromFolder(new DirectoryInfo(targetDatabase.ScriptFolderPath), out dtp))
                {
                    // The update action receives the write actions and rewrite actions collected
                    // so far, so calling this after all other edits lets it see them.
                    var dataToolsRewrites = ReadOnlySynchronizationActions.Select(a => a.Value).OfType<ScriptSynchronizationActionWrite>();
                    var dataToolsBinaryRewrites = ReadOnlySynchronizationActions.Select(a => a.Value).OfType<SynchronizationActionRewriteBase>();
                    var updateDataToolsProjectAction = new UpdateDataToolsProjectAction(dataToolsRewrites, dataToolsBinaryRewrites, targetDatabase.ScriptFolderPath, null);
                    m_ScriptSynchronizationActions.AddUpdateDataToolsAction(updateDataToolsProjectAction);
                }
            }
            finally
            {
                DisposableUtils.DisposeIfNotNull(dtp);
            }
        }

        private static RewriteType GetRewriteType(ScriptSource ss, string rewriteText)
        {
            RewriteType rewriteType;
            // Examples: span 40..40 with "X" is an insertion, 40..40 with "" is nothing, 40..60
            // with "" is a delete, and 40..60 with "X" is a replacement.
            if (ss.UpperPosition == ss.LowerPosition)
            {
                // inserting type rewrite
                rewriteType = rewriteText.Length == 0
                                  ? RewriteType.Nothing
                                  : RewriteType.ConcatenateInsertion;
            }
            else
            {
                rewriteType = rewriteText.Length == 0
                                  ? RewriteType.Delete
                                  : RewriteType.ConcatenateAlteration;
            }
            return rewriteType;
        }

        public ScriptSynchronizationActions ToScriptSynchronizationActions()
        {
            return m_ScriptSynchronizationActions;
        }

        public void SyncToScriptAddObjectBinaryRewrite(ScriptSource ss, Options options, ScriptDatabaseInformation dbInfo, IDatabase targetDatabase, IBinaryObject obj, bool remove)
        {
            if (ScriptSource.IsNullOrEmpty(ss))
            {
                return;
            }

            string sourceFullFileName = ss.FileInfo.FullName;
            if (string.IsNullOrEmpty(sourceFullFileName))
            {
                return;
            }

            ScriptSynchronizationAction synchronizationAction;
            SynchronizationActionBinaryRewrite rewriteAction;
            // If a binary action already exists for the file, it is reused unchanged. The remove
            // flag and object of later calls are not stored.
            if (!ReadOnlySynchronizationActions.TryGetValue(sourceFullFileName, out synchronizationAction))
            {
                rewriteAction = new SynchronizationActionBinaryRewrite(dbInfo, options, targetDatabase.ScriptFolderPath, sourceFullFileName,
                                                                        remove, obj);
                m_ScriptSynchronizationActions.SynchronizationActions.Add(sourceFullFileName, rewriteAction);
            }
            else
            {
                rewriteAction = synchronizationAction as SynchronizationActionBinaryRewrite;
                if (rewriteAction == null)
                {
                    throw new DalbeBexException(
                        $"Inconsistent API use: generate script rewrite didn\'t encounter a rewrite action for {sourceFullFileName}");
                }
            }
        }

        public void AddUpdateDBInfo(UpdateDBInfoAction updateDBInfoAction)
        {
            m_ScriptSynchronizationActions.AddUpdateDBInfo(updateDBInfoAction);
        }
    }
}

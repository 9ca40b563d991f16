/*
 * Immutable arguments for a revert request from the history form: which kind of revert, the
 * revision to return to and a message. The private constructor leaves DataRevert and SchemaRevert
 * as the only ways to build one, and each fixes RevertType to match its name, so Type always
 * agrees with the factory that was used.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.CommonUI.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.EventArguments
{
    internal sealed class RevertClickedEvent : EventArgs
    {
        private readonly ShowHistoryForm.RevertType m_Type;
        private readonly SourceControlRevision m_Revision;
        private readonly string m_Message;

        private RevertClickedEvent(ShowHistoryForm.RevertType type, SourceControlRevision revision, string message)
        {
            m_Type = type;
            m_Revision = revision;
            m_Message = message;
        }

        internal static RevertClickedEvent DataRevert(SourceControlRevision revision, string message) =>
            new RevertClickedEvent(ShowHistoryForm.RevertType.Data, revision, message);

        internal static RevertClickedEvent SchemaRevert(SourceControlRevision revision, string message) =>
            new RevertClickedEvent(ShowHistoryForm.RevertType.Schema, revision, message);

        internal ShowHistoryForm.RevertType Type => m_Type;
        internal SourceControlRevision Revision => m_Revision;
        internal string Message => m_Message;
    }
}

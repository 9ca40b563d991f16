/*
 * Recovery choice for a restore. Recovery and NoRecovery are single shared instances, so they
 * compare by reference. Standby carries an undo file name and compares by that name.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public abstract class RecoveryMode
    {
        /// <summary>
        /// Created once when the type loads; because the nested types are private, callers cannot
        /// make other instances of these two.
        /// </summary>
        private static readonly RecoveryMode s_UniqueRecovery = new _Recovery();
        private static readonly RecoveryMode s_UniqueNoRecovery = new _NoRecovery();

        protected RecoveryMode()
        {
        }

        public static RecoveryMode Recovery
        {
            get { return s_UniqueRecovery; }
        }

        public static RecoveryMode NoRecovery
        {
            get { return s_UniqueNoRecovery; }
        }

        private sealed class _Recovery : RecoveryMode
        {
            public _Recovery()
            {
            }
        }

        private sealed class _NoRecovery : RecoveryMode
        {
            public _NoRecovery()
            {
            }
        }

        public sealed class Standby : RecoveryMode
        {
            private readonly String m_UndoFileName;

            public Standby(String undoFileName)
            {
                m_UndoFileName = undoFileName;
            }

            public String UndoFileName
            {
                get { return m_UndoFileName; }
            }

            /// <summary>
            /// Two Standby modes with the same undo file name are equal, which matches the
            /// name-based hash code below.
            /// </summary>
            public override bool Equals(Object obj)
            {
                var other = obj as Standby;
                if (other == null)
                    return false;

                return String.Equals(other.m_UndoFileName, m_UndoFileName);
            }

            public override Int32 GetHashCode()
            {
                return m_UndoFileName.GetHashCode();
            }
        }
    }
}

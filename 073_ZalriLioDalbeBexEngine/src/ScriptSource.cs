/*
 * Represents a span of positions, LowerPosition to UpperPosition, within one file, and can link
 * further spans for permissions and the SET QUOTED_IDENTIFIER and ANSI_NULLS options. Spans are
 * compared only when their FileInfo values are equal. IsCovering needs nested bounds, and IsAfter
 * orders spans by start position. Empty yields a span with no file and negative bounds, which
 * IsNullOrEmpty reports as empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class ScriptSource
    {
        public static ScriptSource Empty
        {
            get
            {
                // A new instance on each access, so no two callers share one permissions list.
                return new ScriptSource(null, -1, -1);
            }
        }

        internal ScriptSource(FileInfo fileInfo, int lower, int upper)
        {
            FileInfo = fileInfo;
            LowerPosition = lower;
            UpperPosition = upper;
            m_Permissions = new List<ScriptSource>();
        }

        public int UpperPosition { get; private set; }
        public int LowerPosition { get; private set; }
        public FileInfo FileInfo { get; private set; }

        private readonly List<ScriptSource> m_Permissions;

        public List<ScriptSource> PermissionsSources
        {
            get
            {
                return m_Permissions;
            }
        }

        [DebuggerStepThrough]
        internal static bool IsNullOrEmpty(ScriptSource scriptSource)
        {
            // Equal bounds count as non-empty: 5..5 passes, while 5..4 is empty.
            return scriptSource == null || scriptSource.LowerPosition < 0 || scriptSource.FileInfo == null || scriptSource.UpperPosition < scriptSource.LowerPosition;
        }

        internal bool IsCoveredBy(ScriptSource parentSS)
        {
            return parentSS != null && parentSS.IsCovering(this);
        }

        internal bool IsCovering(ScriptSource childSS)
        {
            // Needs this span to have a FileInfo. For example, 10..50 covers 10..50 and 20..30,
            // but not 5..30 or 20..51.
            return
                childSS != null &&
                FileInfo.Equals(childSS.FileInfo) &&
                childSS.LowerPosition >= LowerPosition &&
                ! (childSS.UpperPosition > UpperPosition);
        }

        internal static int IsAfter(ScriptSource x, ScriptSource y)
        {
            if (y == null || x == null)
            {
                return 0;
            } 
            // Gives 1 when x starts earlier, and -1 for a later or equal start. A null span or a
            // different file gives 0.
            if (x.FileInfo.Equals(y.FileInfo))
            {
                if (x.LowerPosition < y.LowerPosition)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }

        public ScriptSource SetQuotedIdentifiers { get; internal set; }

        public ScriptSource SetAnsiNulls { get; internal set; }

        public override string ToString()
        {
            var filename = FileInfo == null ? "null" : FileInfo.FullName;
            return String.Format("ScriptSource, FileInfo: {0}, LowerPosition: {1}, UpperPosition: {2}", filename, LowerPosition, UpperPosition);
        }
    }
}

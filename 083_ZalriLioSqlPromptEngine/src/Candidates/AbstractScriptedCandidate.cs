/*
 * Base for candidates that carry SQL script text. IsScripted is fixed at true, and SqlScript and
 * an internal alias flag are plain settable fields, null and false until assigned.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public abstract class AbstractScriptedCandidate : AbstractCandidate, IScripted
    {
        private bool m_IsAlias;
        private string m_SqlScript;

        #region Internal Members

        internal bool IsAlias
        {
            get { return m_IsAlias; }
            set { m_IsAlias = value; }
        }

        #endregion

        #region IScripted Members

        public override bool IsScripted
        {
            get { return true; }
        }

        public virtual string SqlScript
        {
            get { return m_SqlScript; }
            set { m_SqlScript = value; }
        }

        #endregion
    }
}

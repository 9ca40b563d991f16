using System;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;

using ZalriLio.SqlPrompt.Engine.Cache;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Base type for scripted candidates that can be qualified, i.e. we know (and can access) their owner.
    /// </summary>
    public abstract class QualifiedScriptedCandidate : AbstractScriptedCandidate
    {
        /// <summary>
        /// Stays null until InitName runs, so the Name and Owner members below throw if a subclass
        /// skips it.
        /// </summary>
        private QualifiedDynamicCandidate nameAndOwner;

        /// <summary>
        /// Subclasses must call this from their constructors. It finds the first child of the given
        /// type under parent and throws ScriptedCandidateException when there is none.
        /// </summary>
        protected virtual void InitName(SqlPromptEngine engine, Element parent, int nameElementType)
        {
            ElementFinder menial = new ElementFinder();
            Element nameElement = menial.GetFirstChildOfType(parent, nameElementType);
            if (nameElement == null) throw new ScriptedCandidateException(QualifiedDynamicCandidateResources.Err_NoName);
            try
            {
                IDatabaseHolder db = null;

                if (null != engine)
                    db = engine.Database;

                // Without an engine or database the name is treated as case-insensitive.
                bool isCaseSensitive = (null != db && db.IsCaseSensitiveInstance);
                nameAndOwner = new QualifiedDynamicCandidate(nameElement, isCaseSensitive);
            }
            catch (DatabaseObjectNameException done)
            {
                // Name errors are rethrown as ScriptedCandidateException, with the original kept
                // as the inner exception.
                throw new ScriptedCandidateException(String.Format(QualifiedDynamicCandidateResources.Err_NameMangled, done.Message), done);
            }
            catch (ArgumentException ae)
            {
                throw new ScriptedCandidateException(String.Format(QualifiedDynamicCandidateResources.Err_InvalidName, ae.Message), ae);
            }
        }


        #region AbstractScriptedCandidate Overrides
        public override string Name
        {
            get { return this.nameAndOwner.Name; }
        }

        /// <summary>
        /// True if we have an owner defined
        /// </summary>
        public override bool HasOwner
        {
            get { return null != this.nameAndOwner.Owner; }
        }

        /// <summary>
        /// The name of our owner if we have one.  Null if we don't.
        /// </summary>
        public override string Owner
        {
            get { return this.nameAndOwner.Owner; }
        }

        public override string CompletionName
        {
            get { return this.nameAndOwner.Name; }
        }

        public override string CompletionText
        {
            get { return this.nameAndOwner.Name; }
        }

        /// <summary>
        /// Reports the IsSystem flag set by subclasses.
        /// </summary>
        public override bool IsSystemObject
        {
            get { return IsSystem; }
        }
        #endregion
    }
}

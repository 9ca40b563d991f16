/*
 * A plain string candidate for a SET option; only its object type, SetOption, sets it apart from
 * its base.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class SetOptionCandidate : SimpleStringCandidate
    {
        #region Internal Constructors

        internal SetOptionCandidate(string setOption)
            : base (setOption)
        {
        }

        #endregion

        #region AbstractCandidate Overrides

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.SetOption; }
        }

        #endregion
    }
}

/*
 * A plain string candidate for an SQL reserved word; it differs from its base only in reporting
 * the ReservedWord object type.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class ReservedWordCandidate : SimpleStringCandidate
    {
        #region Internal Constructors

        internal ReservedWordCandidate(string reservedWord)
            : base (reservedWord)
        {
        }

        #endregion

        #region AbstractCandidate Overrides

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.ReservedWord; }
        }

        #endregion
    }
}

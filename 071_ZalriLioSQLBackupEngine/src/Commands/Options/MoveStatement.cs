/*
 * Base for a move option: the target path is stored here and subclasses supply the source.
 * Equality needs a matching target, source and exact runtime type.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public abstract class MoveStatement
    {
        private readonly string m_to;

        public abstract string From { get; }
        public abstract bool IsKeywordMove { get; }

        protected MoveStatement(string to)
        {
            m_to = to;
        }

        public string To
        {
            get { return m_to; }
        }

        public override bool Equals(object o)
        {
            return o is MoveStatement && Equals(o as MoveStatement);
        }

        public bool Equals(MoveStatement m)
        {
            // The GetType check keeps different subclasses with the same paths unequal.
            return m != null && m.To == To && m.From == From && m.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            // Hashing only To stays consistent with Equals; a null To gives 0.
            if (m_to == null)
            {
                return 0;
            }
            else
            {
                return m_to.GetHashCode();
            }
        }
    }
}

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// A CLR user-defined type value: its serialized bytes and, when the reader had it, its text form.
    /// </summary>
    public class CLR : Blob
    {
        private readonly string m_Text;

        public CLR(byte[] bytes) : base(bytes)
        {
        }

        public CLR(byte[] bytes, string textual) : base(bytes)
        {
            m_Text = textual;
        }

        public bool HasText
        {
            get { return m_Text != null; }
        }

        public static explicit operator string(CLR clr)
        {
            return clr == null ? null : clr.ToString();
        }

        public override string ToString()
        {
            return HasText ? m_Text : base.ToString();
        }
    }
}

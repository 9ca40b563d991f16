/*
 * A mutable holder for one value of T, read and written through Value. The parameterless
 * constructor leaves it at default(T).
 */
namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public class Out<T>
    {
        public Out() { }
        public Out(T value)
        {
            Value = value;
        }

        private T val;
        public T Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }
    }
}

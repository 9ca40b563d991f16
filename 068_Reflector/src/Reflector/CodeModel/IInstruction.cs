/*
 * One IL instruction: its offset, an int Code, and an untyped Value object, all settable.
 */
namespace Reflector.CodeModel
{
    public interface IInstruction
    {
        int Offset
        {
            get;
            set;
        }
        int Code
        {
            get;
            set;
        }
        object Value
        {
            get;
            set;
        }
    }
}

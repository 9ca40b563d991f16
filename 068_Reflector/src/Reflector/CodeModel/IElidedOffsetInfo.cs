/*
 * Records IL offsets one at a time, returns them as an array, and copies them over from another
 * holder.
 */
namespace Reflector.CodeModel
{
    public interface IElidedOffsetInfo
    {
        void AddElidedOffset(int offset);
        int[] GetElidedOffsets();
        void CopyElidedOffsets(IElidedOffsetInfo from);
    }
}

/*
 * Reports whether an object exists on the source side and on the target side.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
   public interface IHasSourceTarget
    {
        bool HasSource { get; }

        bool HasTarget { get; }
    }
}

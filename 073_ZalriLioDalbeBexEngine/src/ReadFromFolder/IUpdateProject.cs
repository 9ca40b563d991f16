/*
 * Project update with two steps, Check and Execute; neither returns a value, so any outcome has to
 * surface through state or exceptions.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    public interface IUpdateProject
    {
        void Check();
        void Execute();
    }
}

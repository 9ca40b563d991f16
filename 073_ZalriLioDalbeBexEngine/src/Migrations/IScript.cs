/*
 * A script that yields an IExecutionBlock, copies from another IScript or to a path, and compares
 * by content.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IScript
    {
        IExecutionBlock GetExecutionBlock();

        void CopyFrom(IScript sourceScript);
        void CopyTo(string targetPath);

        bool ContentEquals(IScript other);
    }
}

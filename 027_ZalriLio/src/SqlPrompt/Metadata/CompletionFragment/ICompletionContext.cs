/*
 * Supplies the inputs a completer reads: connection properties, a tree node, a default database, a
 * start and end index, a filter string and a CompletionKey. It also offers text lookup by index
 * range.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ConnectionProperties = ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties;

namespace ZalriLio.SqlPrompt.Metadata.CompletionFragment
{
    public interface ICompletionContext
    {
        ConnectionProperties ConnectionProperties { get; }
        IBasicTreeNode Node { get; }
        IDatabaseCandidate DefaultDatabase { get;}
        int StartIndex { get; }
        int EndIndex { get; }
        string Filter { get; }
        CompletionKey CompletionKey { get;}
        IParameterCandidate TryGetParameterCandidate();
        IBasicTreeNode GetClosestExistingTreeNode();
        
        string GetText(int startIndex, int endIndex);
    }

}

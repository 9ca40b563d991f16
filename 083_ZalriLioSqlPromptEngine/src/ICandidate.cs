/*
 * Describes one completion candidate: its name, optional owner, text to insert, object type and
 * flags, and through both comparison interfaces an ordering against other candidates.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine
{
    public interface ICandidate : IComparable<ICandidate>, IComparable
    {
        string Name { get; }
        bool HasOwner { get; }
        string Owner { get; }
        string CompletionName { get; }
        string CompletionText { get; }
        SqlPromptObjectType ObjectType { get; }
        bool IsSystemObject { get; }
        bool IsScripted { get; }
        bool IsAlias { get; }
        bool IsUnresolved { get; }
    }
}

/*
 * Describes one module: its source language, location Uri, types and a Stream opener; name lookups
 * in three forms (name, full name and display name); index lookups for types and methods; its
 * source lines; and AddMethod, which attaches a method to a type.
 */
namespace Contracts
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;

    internal interface IModuleInfo
    {
        SourceLanguage Language { get; }
        Uri Location { get; }

        IEnumerable<ITypeInfo> Types { get; }
        Stream OpenStream();
        [SpecialName]
        ICollection<INamedItem> GetNameItems();
        [SpecialName]
        ICollection<INamedItem> GetFullNameItems();
        [SpecialName]
        ICollection<INamedItem> GetDisplayNameItems();
        int GetTypeIndex(ITypeInfo type);
        int GetMethodIndex(IMethodDebugInfo method);
        [SpecialName]
        ICollection<ILineInfo> GetSourceLines();
        void AddMethod(ITypeInfo type, IMethodDebugInfo method);
    }
}

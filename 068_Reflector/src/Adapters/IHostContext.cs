/*
 * Describes a host that exposes assembly, language and translator managers, can be disposed, and
 * answers service lookups through IServiceProvider.
 */
namespace Adapters
{
    using Reflector;
    using Reflector.CodeModel;
    using System;
    using System.Runtime.CompilerServices;

    internal interface IHostContext : IDisposable, IServiceProvider
    {
        IAssemblyManager AssemblyManager { get; }
        [SpecialName]
        ILanguageManager LanguageManager();
        [SpecialName]
        ITranslatorManager TranslatorManager();
    }
}

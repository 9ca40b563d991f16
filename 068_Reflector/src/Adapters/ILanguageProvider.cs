/*
 * Describes a provider of one language: its ILanguage, its name, a default language and a homepage
 * Uri, plus a factory for ITranslator instances.
 */
namespace Adapters
{
    using Reflector;
    using Reflector.CodeModel;
    using System;
    using System.Runtime.CompilerServices;

    internal interface ILanguageProvider
    {
        ILanguage Language { get; }
        [SpecialName]
        string LanguageName();
        [SpecialName]
        ILanguage DefaultLanguage();
        [SpecialName]
        Uri LanguageHomepage();
        ITranslator CreateTranslator();
    }
}

/*
 * Registers and unregisters languages, exposes them, and holds a settable active language with a
 * change event.
 */
using System;
using Reflector.CodeModel;

namespace Reflector
{
    public interface ILanguageManager
    {
        event EventHandler ActiveLanguageChanged;

        ILanguage ActiveLanguage { get; set; }

        ILanguageCollection Languages { get; }

        void RegisterLanguage(ILanguage language);
        void UnregisterLanguage(ILanguage language);
    }
}

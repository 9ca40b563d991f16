/*
 * Read-only indexed collection of languages.
 */
using System.Collections;
using Reflector.CodeModel;

namespace Reflector
{
    public interface ILanguageCollection : ICollection, IEnumerable
    {
        ILanguage this[int index] { get; }
    }
}

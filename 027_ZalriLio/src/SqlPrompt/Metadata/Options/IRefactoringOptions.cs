/*
 * Refactoring options held as object values under string keys, with two separate lookups and a key
 * check.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public interface IRefactoringOptions
    {
        object GetValueForKey(string key);
        object GetValue(string key);
        void SetValue(string key, object value);
        bool IsKeyEffective(string key);
        ICollection<string> GetKeys();
    }
}

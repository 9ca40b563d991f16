/*
 * Named string-property store with observable changes: test, read with or without a default, clear
 * one or all, and set with an optional default.
 */
#region Using directives

using System.ComponentModel;

#endregion

namespace Reflector
{
    public interface IConfiguration : INotifyPropertyChanged
    {
        void Clear();

        bool HasProperty(string name);
        string GetProperty(string name);
        string GetProperty(string name, string defaultValue);
        void ClearProperty(string name);
        void SetProperty(string name, string value);
        void SetProperty(string name, string value, string defaultValue);
    }
}

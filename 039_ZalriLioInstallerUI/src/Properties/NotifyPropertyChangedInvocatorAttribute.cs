using System;

namespace ZalriLio.Installer.UI.Properties
{
    /// <summary>
    ///   Marks the method that raises PropertyChanged; parameterName names its parameter that
    ///   takes the property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute() { }

        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }
}

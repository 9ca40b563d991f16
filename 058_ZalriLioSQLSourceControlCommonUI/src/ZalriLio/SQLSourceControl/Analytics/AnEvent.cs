using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Analytics
{
    /// <summary>
    /// One usage event: its name and its properties. WithProperty/WithProperties give a new event
    /// with the properties added; the event they are called on is left as it was.
    /// </summary>
    public sealed class AnEvent
    {
        private AnEvent(string name, IDictionary<string, object> properties)
        {
            Name = name;
            Properties = properties;
        }

        public string Name { get; }

        public IDictionary<string, object> Properties { get; }

        public static AnEvent Called(string name)
        {
            return new AnEvent(name, new Dictionary<string, object>());
        }

        public AnEvent WithProperty(string name, object value)
        {
            return WithProperties(new Dictionary<string, object> { { name, value } });
        }

        public AnEvent WithProperties(IDictionary<string, object> properties)
        {
            var all = new Dictionary<string, object>(Properties);
            foreach (var property in properties)
                all[property.Key] = property.Value;
            return new AnEvent(Name, all);
        }
    }
}

/*
 * Holds a fixed set of named settings in a dictionary. Subclasses register keys with Add, and
 * after that the indexer only updates registered keys, raising KeyValueChanged on each write.
 * GetValue, SetValue and IsKeyEffective also accept decorated names, checked in this order: a
 * trailing "On" reads or writes the base key as a bool, a trailing "Off" as its negation, and
 * trailing digits compare or store the base key as an int. Undecorated names go straight through
 * the indexer.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Rewriter {
    [Serializable]
    public abstract class KeyValue {
        private readonly Dictionary<string, object> m_KeyValueMappings;

        protected KeyValue() {
            m_KeyValueMappings = new Dictionary<string, object>();
        }

        protected KeyValue(IDictionary<string, object> src) {
            m_KeyValueMappings = new Dictionary<string, object>(src);
        }

        protected KeyValue(int capacity) {
            m_KeyValueMappings = new Dictionary<string, object>(capacity);
        }

        /// <summary>
        /// Reading a key that was never added yields null rather than throwing, but writing one
        /// throws, so the key set cannot grow after registration. Each successful write fires
        /// OnKeyValueChanged, even when the value is unchanged.
        /// </summary>
        protected virtual object this[string key] {
            get {
                object result;
                m_KeyValueMappings.TryGetValue(key, out result);
                return result;
            }
            set {
                if (m_KeyValueMappings.ContainsKey(key)) {
                    m_KeyValueMappings[key] = value;
                    OnKeyValueChanged(key, value);
                } else {
                    throw new ArgumentOutOfRangeException("Unknown key");
                }
            }
        }

        [Obsolete("Please use GetValue instead")]
        public object GetValueForKey(string key) {
            return GetValue(key);
        }

        public object GetValue(string key) {
            // Handle On and Off keys
            if (key.EndsWith("On"))
                return (bool) (this[key.Substring(0, key.Length - 2)]);
            
            if (key.EndsWith("Off"))
                return !(bool) (this[key.Substring(0, key.Length - 3)]);
            
            // Handle keys with integer suffix (VeryAggressive etc)
            if (Char.IsDigit(key[key.Length - 1])) {
                // For example, "VeryAggressive2" becomes key "VeryAggressive" with qty 2, and the
                // result is true only when the stored int equals 2.
                int qty = StripIntSuffix(ref key);
                return (int) (this[key]) == qty;
            }
            
            // Regular attribute
            return this[key];
        }

        public void SetValue(string key, object value) {
            if (key.EndsWith("On")) {
                this[key.Substring(0, key.Length - 2)] = (bool)value;
                return;
            }
            
            if (key.EndsWith("Off")) {
                this[key.Substring(0, key.Length - 3)] = !(bool)value;
                return;
            }
            
            if (Char.IsDigit(key[key.Length - 1])) {
                // Only support setting size suffixed values to true, since
                // there is no mechanism for un-setting a value, e.g. you cannot
                // set "VeryAggressive=SomeLessAggressive".
                if (!((bool) value))
                    return;
                // A true value stores the parsed number, so "VeryAggressive3" sets VeryAggressive
                // to 3.
                var qty = StripIntSuffix(ref key);
                this[key] = qty;
                return;
            }
            
            this[key] = value;
        }

        /// <summary>
        ///   Check to see if supplying this key will result in any observable
        ///   change to the state of the program
        /// </summary>
        /// <param name="key">The key to check</param>
        /// <returns>Whether the key will have an effect</returns>
        public bool IsKeyEffective(string key) {
            // Handle On and Off keys
            if (key.EndsWith("On"))
                return KeyHasEffect(key.Substring(0, key.Length - 2));

            if (key.EndsWith("Off"))
                return KeyHasEffect(key.Substring(0, key.Length - 3));

            // Handle keys with integer suffix (VeryAggressive etc)
            if (Char.IsDigit(key[key.Length - 1]))
            {
                // The parsed number is discarded; only the base key's effect is checked.
                StripIntSuffix(ref key);
                return KeyHasEffect(key);
            }

            return KeyHasEffect(key);
        }

        public virtual ICollection<string> GetKeys() {
            return m_KeyValueMappings.Keys;
        }

        /// <summary>
        /// Returns false and keeps the existing value when the key is already registered, so the
        /// first registration wins.
        /// </summary>
        protected bool Add(string key, object value) {
            if (m_KeyValueMappings.ContainsKey(key))
                return false;
            m_KeyValueMappings.Add(key, value);
            return true;
        }

        /// <summary>
        /// By default a key has an effect only if it was registered; overrides can change this
        /// rule.
        /// </summary>
        protected virtual bool KeyHasEffect(string key) {
            return m_KeyValueMappings.ContainsKey(key);
        }

        /// <summary>
        /// Walks back over the trailing digits, weighting each by a growing power of ten. For
        /// "Level12" it adds 2*1 then 1*10, returning 12 and leaving key as "Level".
        /// </summary>
        private static int StripIntSuffix(ref string key) {
            // Handle "VeryAggressive1" etc
            int graduatedValue = 0;
            int multiplier = 1;
            int lastDigit = key.Length - 1;
            while (Char.IsDigit(key[lastDigit])) {
                graduatedValue += (key[lastDigit] - '0') * multiplier;
                lastDigit--;
                multiplier *= 10;
            }
            key = key.Substring(0, lastDigit + 1);
            return graduatedValue;
        }

        public event KeyValueHasChanged KeyValueChanged;

        /// <summary>
        /// Passes this instance, the key and the new value to subscribers, and does nothing when
        /// none are attached.
        /// </summary>
        protected virtual void OnKeyValueChanged(string key, object newValue)
        {
            if (KeyValueChanged != null)
                KeyValueChanged(this, key, newValue);
        }
    }
}

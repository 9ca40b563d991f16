/*
 * Describes one setting from its XML element: a type attribute is mapped through a fixed name
 * table to a SettingValueType, and a default attribute is converted to a matching CLR value on
 * request. SettingValues calls HasDefaultValue and GetDefaultValue to supply settings that were
 * never set explicitly. Type lookup falls back to String when the name is unknown, while the
 * default conversion throws on text that does not parse.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using App.Resources;

namespace Configuration2
{
    internal sealed class SettingDefinition : ConfigElement
    {
        private static readonly ResourceManager resourceManager;
        private static readonly IDictionary<string, SettingValueType> typeNames;

        /// <summary>
        /// Builds the shared name-to-type table once for the type; lookups are case-sensitive
        /// because the dictionary uses the default string comparer.
        /// </summary>
        static SettingDefinition()
        {
            resourceManager = new ResourceManager(typeof(SettingDefinition));
            IDictionary<string, SettingValueType> dictionary = new Dictionary<string, SettingValueType>();
            dictionary[StringTable2.ReadFragment72452Len12()] = SettingValueType.String;
            dictionary[StringTable2.TextAt430Len8()] = SettingValueType.Name;
            dictionary[StringTable2.TextAt5646Len18()] = SettingValueType.Path;
            dictionary[StringTable2.ReadFragment106Len6()] = SettingValueType.Integer;
            dictionary[StringTable2.ReadFragment150666Len8()] = SettingValueType.Long;
            dictionary[StringTable2.ReadFragment118254Len10()] = SettingValueType.Float;
            dictionary[StringTable2.ReadFragment163680Len12()] = SettingValueType.Double;
            dictionary[StringTable2.TextAt256Len8()] = SettingValueType.Choice;
            dictionary[StringTable2.TextAt165856Len16()] = SettingValueType.Other;
            typeNames = dictionary;
        }

        /// <summary>
        /// Missing, empty or unrecognised type names all yield String, so a definition with no type
        /// attribute is treated as text.
        /// </summary>
        internal static SettingValueType ParseValueType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return SettingValueType.String;
            }
            SettingValueType valueType;
            if (!typeNames.TryGetValue(typeName, out valueType))
            {
                return SettingValueType.String;
            }
            return valueType;
        }

        
        /// <summary>
        /// Because GetAttribute trims, a default made only of spaces counts as absent.
        /// </summary>
        public bool HasDefaultValue()
        {
            return !string.IsNullOrEmpty(this.GetDefaultText());
        }

        private string GetDefaultText()
        {
            return this.GetAttribute(StringTable2.TextAt30986Len14());
        }

        public object GetDefaultValue()
        {
            string str = this.GetDefaultText();
            if (!string.IsNullOrEmpty(str))
            {
                // Numeric types parse with the current culture, so "12" under Integer gives a
                // boxed int 12 and malformed text throws; Other has no case here and yields null.
                switch (this.GetValueType())
                {
                    case SettingValueType.String:
                        return str;

                    case SettingValueType.Name:
                        return str;

                    case SettingValueType.Path:
                        return str;

                    case SettingValueType.Integer:
                        return int.Parse(str);

                    case SettingValueType.Long:
                        return long.Parse(str);

                    case SettingValueType.Float:
                        return float.Parse(str);

                    case SettingValueType.Double:
                        return double.Parse(str);

                    case SettingValueType.Choice:
                        return str;
                }
            }
            return null;
        }



        public SettingValueType GetValueType()
        {
            return ParseValueType(this.GetAttribute(StringTable2.TextAt4170Len8()));
        }


    }
}

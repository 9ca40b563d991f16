/*
 * Maps log4net level names to the Level objects that log4net exposes as public static fields, and
 * back again. The static constructor fills the shared map once, and both lookups read it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using log4net.Core;

namespace ZalriLio.SQLDataGenerator.Engine.Logging
{
    public class LoggingLevelConverter
    {
        private static readonly IDictionary<string, Level> _loggingLevelMap;
        static LoggingLevelConverter()
        {
            // Keys match without regard to case, so "debug" and "DEBUG" both find the same level.
            _loggingLevelMap = new Dictionary<string, Level>(StringComparer.Create(CultureInfo.InvariantCulture, true));

            Type levelType = typeof(Level);
            MemberInfo[] members = levelType.FindMembers(MemberTypes.Field, 
                BindingFlags.Static|
                BindingFlags.Public, (candidate, criteria) =>
                    {
                        FieldInfo field = candidate as FieldInfo;
                        if(field == null) return false;
                        // Only public static fields typed exactly as Level are kept.
                        return field.IsStatic && field.FieldType == typeof (Level);
                    }, null);

            foreach (MemberInfo member in members)
            {
                FieldInfo field = (FieldInfo) member;
                Level level = field.GetValue(null) as Level;
                if(level != null)
                {
                    // Add throws on a repeated key, so each Level name must be distinct.
                    _loggingLevelMap.Add(level.Name, level);    
                }
            }
            
        }
        /// <summary>
        /// Returns null for an unknown name; a null name throws from ContainsKey.
        /// </summary>
        public static Level ToLevel(string level)
        {
            if (_loggingLevelMap.ContainsKey(level))
            {
                return _loggingLevelMap[level];
            }
            return null;
        }
        /// <summary>
        /// Scans the map linearly and returns the stored name of the first matching value, or null
        /// when none matches.
        /// </summary>
        public static string ToString(Level level)
        {
            foreach (KeyValuePair<string, Level> keyValuePair in _loggingLevelMap)
            {
                if (level == keyValuePair.Value)
                {
                    return keyValuePair.Key;
                }
            }
            return null;
        }
    }
}

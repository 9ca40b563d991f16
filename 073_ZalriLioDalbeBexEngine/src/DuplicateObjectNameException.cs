/*
 * Exception for two definitions that share one name. It records the name, the object type as text,
 * and whether the two names differ only in case; that flag picks one of two default messages. The
 * static ThrowIf helpers test a name against a dictionary or an object and throw this exception on
 * a clash. The three recorded values are carried through serialization under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    [Serializable]
    public class DuplicateObjectNameException : DalbeBexException
    {
        public string ObjectName { get; }
        public string ObjectType { get; }
        public bool IsCaseInsensitiveCollision { get; }

        /// <summary>
        /// Passes a null name and the text "object", so the message names no object.
        /// </summary>
        public DuplicateObjectNameException()
            : this(null, false)
        {
        }

        public DuplicateObjectNameException(string objectName, bool isCaseInsensitiveCollision, string objectType = "object")
            :this(objectName, isCaseInsensitiveCollision, objectType, BuildDefaultMessage(objectName, isCaseInsensitiveCollision, objectType))
        {
        }

        public DuplicateObjectNameException(string objectName, bool isCaseInsensitiveCollision, string objectType, string message)
            :base(message)
        {
            ObjectName = objectName;
            ObjectType = objectType;
            IsCaseInsensitiveCollision = isCaseInsensitiveCollision;
        }

        /// <summary>
        /// Leaves ObjectName and ObjectType null and the case flag false.
        /// </summary>
        public DuplicateObjectNameException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Works like the message-building overload but also keeps an inner exception.
        /// </summary>
        public DuplicateObjectNameException(string objectName, bool isCaseInsensitiveCollision, string objectType, Exception inner)
            : base(BuildDefaultMessage(objectName, isCaseInsensitiveCollision, objectType), inner)
        {
            ObjectName = objectName;
            ObjectType = objectType;
            IsCaseInsensitiveCollision = isCaseInsensitiveCollision;
        }

        /// <summary>
        /// Example: object type table, name dbo.Orders and the flag false give "A duplicate
        /// definition was found for the table 'dbo.Orders'.", followed by the advice line.
        /// </summary>
        private static string BuildDefaultMessage(string objectName, bool isCaseInsensitiveCollision, string objectType)
        {
            return string.Format(
                isCaseInsensitiveCollision
                    ? "A duplicate definition was found for the {0} '{1}'. The duplicate names differ only in case.\r\nIf the SQL Server that you are registering is case sensitive you should set the 'use case-sensitive object definition' option.If the problem persists after this, contact Zalrilio support."
                    : "A duplicate definition was found for the {0} '{1}'.\r\nEnsure that case sensitivity options are set correctly and all object creation scripts are valid.If the problem persists, contact Zalrilio support.",
                objectType,
                objectName);
        }
        
        #region Serialization

        /// <summary>
        /// These key strings must match the ones written in GetObjectData, or deserialization
        /// fails.
        /// </summary>
        protected DuplicateObjectNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ObjectName = info.GetString("ObjectName");
            ObjectType = info.GetString("ObjectType");
            IsCaseInsensitiveCollision = info.GetBoolean("IsCaseInsensitiveCollision");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            info.AddValue("ObjectName", ObjectName, typeof(string));
            info.AddValue("ObjectType", ObjectType, typeof(string));
            info.AddValue("IsCaseInsensitiveCollision", IsCaseInsensitiveCollision, typeof(bool));
        }

        #endregion

        /// <summary>
        /// Turns the ObjectType into its lowercase text form and hands over to the string overload.
        /// </summary>
        public static void ThrowIfDuplicateName<T>(string key, Dictionary<string, T> existingObjects, ObjectType objectType, string objectNameForMessage = null)
        {
            ThrowIfDuplicateName(key, existingObjects, ObjectTypeHelper.GetLowercaseTextForObjectType(objectType, false), objectNameForMessage);
        }

        public static void ThrowIfDuplicateName<T>(string key, Dictionary<string, T> existingObjects, string objectType = "object", string objectNameForMessage = null)
        {
            // Whether the key is present is decided by the dictionary's own comparer, so a
            // case-insensitive dictionary also catches names that differ only in case.
            if(!existingObjects.ContainsKey(key))
            {
                return;
            }

            // The message shows objectNameForMessage when one is given, and the key otherwise.
            throw new DuplicateObjectNameException(objectNameForMessage ?? key, DetectCaseInsensitiveCollision(key, existingObjects), objectType);
        }

        public static void ThrowIfCaseInsensitiveClash(IDatabaseObject obj, string matchedname)
        {
            // Returns without error when the names are equal under Utils.GetStringComparer(true);
            // otherwise it throws with the case-collision flag set.
            if (Utils.GetStringComparer(true).Equals(obj.Name, matchedname))
                return;

            throw new DuplicateObjectNameException(matchedname, true, ObjectTypeHelper.GetLowercaseTextForObjectType(obj.ObjectType, false));
        }

        protected static bool DetectCaseInsensitiveCollision<T>(string key, Dictionary<string, T> existingObjects)
        {
            // Single finds the stored key that the dictionary matched. ThrowIfDuplicateName calls
            // this only after ContainsKey succeeds, so exactly one key matches. The flag is set
            // when that stored key differs from the new key under Utils.GetStringComparer(true).
            var existingKey = existingObjects.Keys.Single(k => existingObjects.Comparer.Equals(k, key));
            return !Utils.GetStringComparer(true).Equals(existingKey, key);
        }

    }
}

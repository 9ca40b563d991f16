using System;
using System.Text;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object
{
    public static class ObjectTypeUtils
    {
        /// <summary>
        /// The type's name in words, for headings: StoredProcedure gives "Stored procedure";
        /// the abbreviations stay in capitals (ClrStoredProcedure gives "CLR stored procedure").
        /// </summary>
        public static string GetSingularNameFor(this PresentableObjectType objectType)
        {
            switch (objectType)
            {
                case PresentableObjectType.ClrStoredProcedure:
                    return "CLR stored procedure";
                case PresentableObjectType.DdlTrigger:
                    return "DDL trigger";
                case PresentableObjectType.Udt:
                    return "User-defined type";
                case PresentableObjectType.XmlSchemaCollection:
                    return "XML schema collection";
            }
            var name = objectType.ToString();
            var words = new StringBuilder(name.Substring(0, 1));
            foreach (var c in name.Substring(1))
                words.Append(char.IsUpper(c) ? " " + char.ToLowerInvariant(c) : c.ToString());
            return words.ToString();
        }

        /// <summary>The singular name of an engine type, through its presentable type.</summary>
        public static string GetSingularNameFor(ObjectType objectType) => ConvertObjectType(objectType).GetSingularNameFor();

        /// <summary>
        /// Whether the item is a database object the schema comparison knows (not data, a script,
        /// a configuration or a folder).
        /// </summary>
        public static bool IsSchemaCompareObject(PresentableObjectType objectType)
        {
            return TryConvert(objectType, out _);
        }

        /// <summary>
        /// The comparison engine's type for a database object: the function kinds are Function,
        /// the user-defined type kinds UserDataType; the rest go by name.
        /// </summary>
        public static ObjectType ConvertObjectType(this PresentableObjectType objectType)
        {
            if (TryConvert(objectType, out var converted))
                return converted;
            throw new ArgumentOutOfRangeException(nameof(objectType), objectType, null);
        }

        /// <summary>
        /// The presentable type for an engine type, for its icon (written from the callers). Function
        /// and UserDataType each stand for several presentable types: they give the first of theirs
        /// (ScalarFunction, AliasDataType); the rest go by name, and a type with no presentable twin is
        /// Unknown.
        /// </summary>
        public static PresentableObjectType ConvertObjectType(ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Function:
                    return PresentableObjectType.ScalarFunction;
                case ObjectType.UserDataType:
                    return PresentableObjectType.AliasDataType;
            }
            return Enum.TryParse(objectType.ToString(), out PresentableObjectType converted) ? converted : PresentableObjectType.Unknown;
        }

        private static bool TryConvert(PresentableObjectType objectType, out ObjectType converted)
        {
            switch (objectType)
            {
                case PresentableObjectType.AggregateFunction:
                case PresentableObjectType.InlineTableValuedFunction:
                case PresentableObjectType.ScalarFunction:
                    converted = ObjectType.Function;
                    return true;
                case PresentableObjectType.AliasDataType:
                case PresentableObjectType.TableType:
                case PresentableObjectType.Udt:
                    converted = ObjectType.UserDataType;
                    return true;
                case PresentableObjectType.ClrStoredProcedure:
                    converted = ObjectType.StoredProcedure;
                    return true;
                case PresentableObjectType.Unknown:
                    converted = ObjectType.None;
                    return false;
            }
            return Enum.TryParse(objectType.ToString(), out converted);
        }
    }
}

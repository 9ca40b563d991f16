/*
 * Wraps one argument element of an XML command-line definition and reads its attributes on demand:
 * name, aliases, type, default, range, occurrence, value multiplicity, exclusions and
 * dependencies. Only the parent, the spec name and a compound sub-definition are kept in fields,
 * so every other property re-reads the element through the base class's attribute accessors on
 * each call. Numeric checks are layered: Min and Max parse bounds for the current Type,
 * CheckRangeComplain tests min against max and then the default against both, and
 * ConvertNumericValue with IsInRange backs CheckInRangeComplain for user-supplied values. Every
 * exception this class throws itself is preceded by setting ExitCode.Value, so the exit code
 * reflects the failure.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.Shared.Utils.CommandLine
{
	internal sealed class ArgumentMetaDefinition : AbstractMetaDefinition
	{
		//
		// Argument element attributes
		// 
		private const string ATTR_ALIAS = "alias";
		private const string ATTR_UNDOCUMENTED_ALIASES = "undocumentedaliases";

		private const string ATTR_DEFAULT = "default";
		private const string ATTR_DELIMITER = "delimiter";
		private const string ATTR_EXCLUDES = "excludes";
		private const string ATTR_DEPENDS = "depends";
		private const string ATTR_MAX = "max";
		private const string ATTR_MIN = "min";
		private const string ATTR_NAME = "name";
		private const string ATTR_OCCURRENCES = "occurrences";
		private const string ATTR_OVERRIDE = "override";
		private const string ATTR_REF = "ref";
		private const string ATTR_REQUIRED = "required";
		private const string ATTR_SUPPORTED = "supported";
		private const string ATTR_TYPE = "type";
		private const string ATTR_VALUENAME = "valueDisplayName";
		private const string ATTR_VALUES = "values";
		private const string ATTR_DEPRECATED = "deprecated";

		internal const string ELEMENT_SHORTDESCRIPTION = "shortDescription";
		internal const string ELEMENT_ADDITIONALTEXT = "additionalText";

		private const string ELEMENT_COMPOUNDDEFINITION = "compoundDefinition";

		/// <summary>
		/// Maps the text of the type attribute to ArgType. The dictionary uses the default string
		/// comparer, so lookups are case-sensitive and "Int" is not found.
		/// </summary>
		static ArgumentMetaDefinition()
		{
			TYPEMAP = new Dictionary<string, ArgType>();
			TYPEMAP["string"] = ArgType.String;
			TYPEMAP["file"] = ArgType.File;
			TYPEMAP["directory"] = ArgType.Directory;
			TYPEMAP["int"] = ArgType.Integer;
			TYPEMAP["long"] = ArgType.Long;
			TYPEMAP["float"] = ArgType.Float;
			TYPEMAP["double"] = ArgType.Double;
			TYPEMAP["enum"] = ArgType.Enum;
			TYPEMAP["compound"] = ArgType.Compound;
		}

		private static readonly IDictionary<string, ArgType> TYPEMAP;
		private readonly CommandLineMetaDefinition m_Parent;
		private readonly string m_CommandLineSpecName;
		private readonly CompoundTypeMetaDefinition m_CompoundDef;

		//
		// Helper methods
		// 
		internal static ArgType GetType(string representation)
		{
			if (string.IsNullOrEmpty(representation))
				return ArgType.String;
			ArgType result;
			if (!TYPEMAP.TryGetValue(representation, out result))
				return ArgType.String;
			return result;
		}

		//
		// Construction
		// 
		internal ArgumentMetaDefinition(CommandLineMetaDefinition parent, string cmdLineSpecName, XmlElement argSpec)
			: base(argSpec)
		{
			m_Parent = parent;
			m_CommandLineSpecName = cmdLineSpecName;

			// Only compound arguments build a sub-definition. For every other type m_CompoundDef
			// stays null, so CompoundDefinition returns null.
			if (ArgType.Compound == Type)
			{
				m_CompoundDef = new CompoundTypeMetaDefinition(Definition[ELEMENT_COMPOUNDDEFINITION]);
			}
		}

		//
		// Command-line properties
		// 
		public bool HasAlias
		{
			get { return !string.IsNullOrEmpty(Alias); }
		}
		public string Alias
		{
			get { return GetAttributeStringValue(ATTR_ALIAS); }
		}

		/// <summary>
		/// Gets all undocumented aliases, separated by semicolons or commas in the attribute. undocumentedaliases attribute is in lowercase for backwards compatibility.
		/// </summary>
		public string[] UndocumentedAliases
		{
			get
			{
				// Split keeps empty entries, so "a;;b" or a trailing separator adds an empty
				// string to the array.
				var aliases = GetAttributeStringValue(ATTR_UNDOCUMENTED_ALIASES);
				if (string.IsNullOrEmpty(aliases)) return new string[] {};
				return aliases.Split(';', ',');
			}
		}

		internal string CommandLineSpecName
		{
			get { return m_CommandLineSpecName; }
		}

		//
		// Default and Delimiter properties
		//
		public bool HasDefault
		{
			// An empty default attribute counts the same as having no default.
			get { return (!string.IsNullOrEmpty(DefaultRaw)); }
		}
		private string DefaultRaw
		{
			get { return GetAttributeStringValue(ATTR_DEFAULT); }
		}
		public object Default
		{
			get
			{
				// Numeric defaults are parsed again on every read, using the current culture. A
				// malformed or too-large value throws FormatException or OverflowException here,
				// which CheckDefaultInRangeComplain turns into a definition error. Compound has no
				// case, so it yields null even when a default is written.
				var result = DefaultRaw;
				if (!string.IsNullOrEmpty(result))
				{
					switch (Type)
					{
						case ArgType.String:
							return result;
						case ArgType.File:
							return result;
						case ArgType.Directory:
							return result;
						case ArgType.Integer:
							return int.Parse(result);
						case ArgType.Long:
							return long.Parse(result);
						case ArgType.Float:
							return float.Parse(result);
						case ArgType.Double:
							return double.Parse(result);
						case ArgType.Enum:
							return result;
					}
				}
				return null;
			}
		}
		public char Delimiter
		{
			get
			{
				// Only the first character of the attribute is used, so delimiter=";|" gives ';'.
				// A comma is used only when the accessor returns null.
				var result = GetAttributeStringValue(ATTR_DELIMITER);
				if (result != null) return result[ 0 ];
				return ',';
			}
		}

		//
		// Exclusion and dependency properties and methods
		// 
		private string[] GetAttributeValueArray(string attrName)
		{
			// Only a comma separates entries here, unlike the alias list. An absent or empty
			// attribute gives an empty array rather than null.
			var result = GetAttributeStringValue(attrName);
			if (string.IsNullOrEmpty(result))
				return new string[0];
			return result.Split(',');
		}
		public string[] Excludes
		{
			get { return GetAttributeValueArray(ATTR_EXCLUDES); }
		}
		public string[] Depends
		{
			get { return GetAttributeValueArray(ATTR_DEPENDS); }
		}

		public bool IsExcluded(string argName)
		{
			var testExcludes = Excludes;
			if (testExcludes == null)
				return false;
			// A "*" entry matches every name, so excludes="*" makes this argument exclude all
			// others. Other entries must match the name exactly, because Array.IndexOf uses
			// case-sensitive equality.
			return ((0 <= Array.IndexOf(testExcludes, argName))
					|| (0 <= Array.IndexOf(testExcludes, "*")));
		}
		public bool IsExcluded(ArgumentMetaDefinition arg)
		{
			return IsExcluded(arg.Name);
		}
		public bool IsDependency(string argName)
		{
			var testDepends = Depends;
			if (testDepends == null)
				return false;
			// Uses the same rules as IsExcluded: either an exact name match or a "*" entry, which
			// matches any argument.
			return ((0 <= Array.IndexOf(testDepends, argName))
					|| (0 <= Array.IndexOf(testDepends, "*")));
		}
		public bool IsDependency(ArgumentMetaDefinition arg)
		{
			return IsDependency(arg.Name);
		}

		//
		// Argument name

		public string Name
		{
			get { return GetAttributeStringValue(ATTR_NAME); }
		}

		//
		// Argument occurs storage
		//
		public ArgOccurs Occurrences
		{
			get
			{
				// Any value other than "multi", including a missing attribute, means Single.
				var occursValue = GetAttributeStringValue(ATTR_OCCURRENCES);
				switch (occursValue)
				{
					case "single":
						return ArgOccurs.Single;
					case "multi":
						return ArgOccurs.Multi;
					default:
						return ArgOccurs.Single;
				}
			}
		}

		//
		// Command-line-only properties
		// 
		internal bool IsOverride
		{
			get { return GetAttributeBooleanValue(ATTR_OVERRIDE, false); }
		}

		//
		// Common properties
		// 
		public bool IsRequired
		{
			get
			{
				// Only the exact lowercase text "true" makes the argument required; "True" or "1"
				// leave it optional.
				var result = GetAttributeStringValue(ATTR_REQUIRED);
				if ("true" == result)
					return true;
				return false;
			}
		}
		public bool IsSupported
		{
			get
			{
				// Arguments are supported by default, and only the exact text "false" turns that
				// off.
				var result = GetAttributeStringValue(ATTR_SUPPORTED);
				if ("false" == result)
					return false;
				return true;
			}
		}
		public bool IsDeprecated
		{
			get { return GetAttributeBooleanValue(ATTR_DEPRECATED, false); }
		}

		//
		// Value storage and conversion storage and convenience properties
		// 
		public ArgType Type
		{
			get { return GetType(GetAttributeStringValue(ATTR_TYPE)); }
		}

		public bool IsNumeric
		{
			get
			{
				switch (Type)
				{
					case ArgType.Integer:
					case ArgType.Long:
					case ArgType.Float:
					case ArgType.Double:
						return true;
					default:
						return false;
				}
			}
		}
		public System.ValueType Min
		{
			get
			{
				// A missing min attribute means the type's own minimum, for example int.MinValue
				// for Integer. The result is boxed in the concrete type, so callers must unbox it
				// with exactly that type, as CheckRangeComplain does with (int)min. Non-numeric
				// types throw.
				var minVal = GetAttributeStringValue(ATTR_MIN);
				switch (Type)
				{
					case ArgType.Double:
						return (null == minVal) ? double.MinValue : double.Parse(minVal);
					case ArgType.Float:
						return (null == minVal) ? float.MinValue : float.Parse(minVal);
					case ArgType.Integer:
						return (null == minVal) ? int.MinValue : int.Parse(minVal);
					case ArgType.Long:
						return (null == minVal) ? long.MinValue : long.Parse(minVal);
				}
				ExitCode.Value = ExitCodes.Software;
				throw new InvalidOperationException(string.Format(ArgDefinitionStrings.ERR_ILLEGALTYPE, Type, Name));
			}
		}
		private string MinRaw
		{
			get { return GetAttributeStringValue(ATTR_MIN); }
		}
		private bool HasExplicitMin
		{
			get
			{
				// Asking for an explicit bound on a non-numeric argument is treated as a
				// programming error, so it throws SystemException.
				if (!IsNumeric)
				{
					ExitCode.Value = ExitCodes.Software;
					throw new SystemException();
				}
				return (null != MinRaw);
			}
		}
		public System.ValueType Max
		{
			get
			{
				// Mirrors Min: a missing max attribute means the type's own maximum, for example
				// long.MaxValue for Long.
				var maxVal = GetAttributeStringValue(ATTR_MAX);
				switch (Type)
				{
					case ArgType.Double:
						return (null == maxVal) ? double.MaxValue : double.Parse(maxVal);
					case ArgType.Float:
						return (null == maxVal) ? float.MaxValue : float.Parse(maxVal);
					case ArgType.Integer:
						return (null == maxVal) ? int.MaxValue : int.Parse(maxVal);
					case ArgType.Long:
						return (null == maxVal) ? long.MaxValue : long.Parse(maxVal);
				}
				ExitCode.Value = ExitCodes.Software;
				throw new InvalidOperationException(string.Format(ArgDefinitionStrings.ERR_ILLEGALTYPE, Type, Name));
			}
		}
		private string MaxRaw
		{
			get
			{
				ExitCode.Value = ExitCodes.Software;
				return GetAttributeStringValue(ATTR_MAX);
			}
		}
		private bool HasExplicitMax
		{
			get
			{
				if (!IsNumeric)
				{
					ExitCode.Value = ExitCodes.Software;
					throw new SystemException();
				}
				return (null != MaxRaw);
			}
		}

		/// <summary>
		/// Runs at the end of CheckRangeComplain, after Min and Max have parsed successfully, so a
		/// FormatException or OverflowException caught here comes from parsing the default.
		/// Example: type int, min 1, max 10 and default 20 unbox test as 20, and 20 &gt; 10 raises
		/// the not-in-range error.
		/// </summary>
		private void CheckDefaultInRangeComplain()
		{
			if ((!IsNumeric) || (!HasDefault))
				return;
			System.ValueType test = null;
			try
			{
				if (HasDefault)
				{
					test = (System.ValueType)Default;
				}
				else
				{
					switch (Type)
					{
						case ArgType.Double:
							test = (System.ValueType)0.0;
							break;
						case ArgType.Float:
							test = (System.ValueType)0.0f;
							break;
						case ArgType.Integer:
							test = (System.ValueType)0;
							break;
						case ArgType.Long:
							test = (System.ValueType)0L;
							break;
					}
				}
			}
			catch (FormatException ex)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_DEFAULTFORMAT, Name, Type, DefaultRaw), ex);
			}
			catch (OverflowException ofe)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_DEFAULTOVERFLOW, Name, Type, DefaultRaw), ofe);
			}
			// Each case unboxes test with the same type that Default produced for that Type, so
			// the casts match the boxed value.
			switch (Type)
			{
				case ArgType.Double:
					if (((double)test < (double)Min) || ((double)test > (double)Max))
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_DEFAULTNOTINRANGE, Name, test));
					}
					break;
				case ArgType.Float:
					if (((float)test < (float)Min) || ((float)test > (float)Max))
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_DEFAULTNOTINRANGE, Name, test));
					}
					break;
				case ArgType.Integer:
					if (((int)test < (int)Min) || ((int)test > (int)Max))
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_DEFAULTNOTINRANGE, Name, test));
					}
					break;
				case ArgType.Long:
					if (((long)test < (long)Min) || ((long)test > (long)Max))
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_DEFAULTNOTINRANGE, Name, test));
					}
					break;
				default:
					ExitCode.Value = ExitCodes.Software;
					throw new SystemException();
			}
		}
		/// <summary>
		/// Min and Max are read in separate try blocks so that a parse failure names the bound that
		/// is wrong. With min 5 and max 3 on an int argument, the test 5 &gt; 3 raises
		/// ERR_MINGREATERTHANMAX. Non-numeric arguments return without any checks.
		/// </summary>
		internal void CheckRangeComplain()
		{
			if (!IsNumeric)
				return;

			System.ValueType min;
			System.ValueType max;
			try
			{
				min = Min;
			}
			catch (FormatException ex)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MINFORMAT, Name, Type, MinRaw), ex);
			}
			catch (OverflowException ofe)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MINOVERFLOW, Name, MinRaw, Type), ofe);
			}
			try
			{
				max = Max;
			}
			catch (FormatException ex)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MAXFORMAT, Name, Type, MaxRaw), ex);
			}
			catch (OverflowException ofe)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MAXOVERFLOW, Name, MaxRaw, Type), ofe);
			}

			switch (Type)
			{
				case ArgType.Double:
					if ((double)min > (double)max)
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MINGREATERTHANMAX, Name));
					}
					break;
				case ArgType.Float:
					if ((float)min > (float)max)
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MINGREATERTHANMAX, Name));
					}
					break;
				case ArgType.Integer:
					if ((int)min > (int)max)
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MINGREATERTHANMAX, Name));
					}
					break;
				case ArgType.Long:
					if ((long)min > (long)max)
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidRange;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_MINGREATERTHANMAX, Name));
					}
					break;
				default:
					ExitCode.Value = ExitCodes.Software;
					throw new SystemException();
			}

			// Runs last, so the default is only compared against bounds already known to parse and
			// to be ordered.
			CheckDefaultInRangeComplain();
		}

		/// <summary>
		/// The raw object is turned into text with ToString and parsed again for the argument's
		/// Type, so a boxed number of another type also works. For example, raw 2.5 on an Integer
		/// argument becomes "2.5", which int.Parse rejects with a FormatException. Parse exceptions
		/// propagate for CheckInRangeComplain(object) to translate.
		/// </summary>
		public System.ValueType ConvertNumericValue(object raw)
		{
			if (!IsNumeric)
			{
				ExitCode.Value = ExitCodes.Software;
				throw new InvalidOperationException(string.Format(ArgDefinitionStrings.ERR_ILLEGALTYPE, Type, Name));
			}
			var test = raw.ToString();
			switch (Type)
			{
				case ArgType.Double:
					return double.Parse(test);
				case ArgType.Float:
					return float.Parse(test);
				case ArgType.Integer:
					return int.Parse(test);
				case ArgType.Long:
					return long.Parse(test);
			}
			ExitCode.Value = ExitCodes.Software;
			throw new SystemException();
		}
		/// <summary>
		/// Bounds are inclusive, so with int min 1 and max 10 both 1 and 10 pass. check must be
		/// boxed in the argument's exact type, or the unboxing cast throws InvalidCastException.
		/// </summary>
		public bool IsInRange(System.ValueType check)
		{
			if (!IsNumeric)
			{
				ExitCode.Value = ExitCodes.Software;
				throw new InvalidOperationException(string.Format(ArgDefinitionStrings.ERR_ILLEGALTYPE, Type, Name));
			}
			switch (Type)
			{
				case ArgType.Double:
					return ((double)Min <= (double)check) && ((double)check <= (double)Max);
				case ArgType.Float:
					return ((float)Min <= (float)check) && ((float)check <= (float)Max);
				case ArgType.Integer:
					return ((int)Min <= (int)check) && ((int)check <= (int)Max);
				case ArgType.Long:
					return ((long)Min <= (long)check) && ((long)check <= (long)Max);
			}
			ExitCode.Value = ExitCodes.Software;
			throw new SystemException();
		}
		public void CheckInRangeComplain(System.ValueType check)
		{
			if (!IsInRange(check))
			{
				ExitCode.Value = ExitCodes.ZalriLio_ValueOutOfRange;
				throw new CommandLineException(string.Format(ArgDefinitionStrings.ERR_VALUENOTINRANGE, Name, check, Min, Max));
			}
		}
		public void CheckInRangeComplain(object raw)
		{
			try
			{
				// Conversion and the range test share one try block. Text that is not a number
				// surfaces as an invalid value, and a number beyond the type's limits surfaces as
				// an overflow. Both messages show Min and Max.
				CheckInRangeComplain(ConvertNumericValue(raw));
			}
			catch (FormatException ex)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
				throw new CommandLineException(string.Format(ArgDefinitionStrings.ERR_VALUENOTINRANGE, Name, raw, Min, Max), ex);
			}
			catch (OverflowException ofe)
			{
				ExitCode.Value = ExitCodes.ZalriLio_ValueOverflow;
				throw new CommandLineException(string.Format(ArgDefinitionStrings.ERR_VALUEOVERFLOW, Name, raw, Min, Max), ofe);
			}
		}

		/// <summary>
		/// Applies two sets of rules. An argument that takes values may carry min or max only if it
		/// is numeric. A value-less switch (values missing or "none") must keep the String type
		/// that GetType gives when no type is written, and may have no range or default, so
		/// type="int" on a switch is rejected.
		/// </summary>
		public void CheckAllowsValuesComplain()
		{
			if (ValueMultiplicity.None != Values)
			{
				if (!IsNumeric)
				{
					if ((HasAttribute(ATTR_MAX)) || (HasAttribute(ATTR_MIN)))
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidType;
						throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_NONNUMERICRANGE, Name));
					}
				}
				return;
			}
			if (ArgType.String != Type)
			{
				ExitCode.Value = ExitCodes.ZalriLio_DoesNotAcceptValue;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_CANNOTSPECIFYTYPE, Name));
			}
			if ((HasAttribute(ATTR_MAX)) || (HasAttribute(ATTR_MIN)))
			{
				ExitCode.Value = ExitCodes.ZalriLio_DoesNotAcceptValue;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_CANNOTSPECIFYRANGE, Name));
			}
			if (HasDefault)
			{
				ExitCode.Value = ExitCodes.ZalriLio_DoesNotAcceptValue;
				throw new CommandLineMetaDefinitionException(string.Format(ArgDefinitionStrings.ERR_CANNOTSPECIFYDEFAULT, Name));
			}
		}

		public CompoundTypeMetaDefinition CompoundDefinition
		{
			get { return m_CompoundDef; }
		}

		//
		// Multi-type value representation and enumeration accessor properties
		//
		public string ValueName
		{
			get
			{
				// Falls back to the argument name when no display name is set.
				var valName = GetAttributeStringValue(ATTR_VALUENAME);
				if (!string.IsNullOrEmpty(valName))
					return valName;
				return Name;
			}
		}
		public string Reference
		{
			get
			{
				var refVal = GetAttributeStringValue(ATTR_REF);
				if (!string.IsNullOrEmpty(refVal))
					return refVal;
				return null;
			}
		}
		public ValueMultiplicity Values
		{
			get
			{
				// A missing or unrecognised values attribute means the argument takes no value.
				var valuesVal = GetAttributeStringValue(ATTR_VALUES);
				switch (valuesVal)
				{
					case "none":
						return ValueMultiplicity.None;
					case "single":
						return ValueMultiplicity.Single;
					case "multi":
						return ValueMultiplicity.Multi;
				}
				return ValueMultiplicity.None;
			}
		}

		public EnumMetaDefinition Enumeration
		{
			// Resolved through the parent definition on every read, using Reference as the key.
			get { return m_Parent.GetEnumeration(Reference); }
		}

		//
		// Property methods
		// 
		private string GetSwitchString(string[] switches)
		{
			// Builds text like "/a, /b.": each name gets a leading slash, entries are joined with
			// a comma and a space, and a period is always appended, so an empty array gives ".".
			var result = new StringBuilder();
			foreach (var s in switches)
			{
				if (result.Length > 0)
				{
					result.Append(", ");
				}
				result.Append('/');
				result.Append(s);
			}
			result.Append('.');
			return result.ToString();
		}
	}
}

/*
 * Decides whether a database row satisfies a rule. The rule's first constraint is a regex tested
 * against the target name, and each later constraint names a field and is tested against that
 * field's value in the row. Matches drives the flow and keeps one MatcherCache per rule, which
 * remembers which target names and which regex-tested values matched or failed. Before a field
 * constraint is compared, _PostProcessConstraint rewrites its Value in place into the column's
 * .NET type, so later rows reuse the converted value. ConstraintMatchesPostProcessedValue settles
 * database nulls itself and hands every other value to ConstraintMatches, which casts both sides
 * to the column type and applies the comparison.
 */
using System;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Collections;
using ZalriLio.SQLDataCompare.Engine;
using System.Data;
using System.Resources;
using System.Text.RegularExpressions;
using System.Collections;

namespace ZalriLio.SQLDataCompare.CommandLine
{
	/// <summary>
	/// The cache size and regex case setting are fixed at construction. The rule cache gains one
	/// entry for each distinct Rule passed to Matches, and nothing in this class removes entries.
	/// </summary>
	public class DBRowRuleMatcher: IRuleMatcher
	{
		/// <summary>
		/// Positions within the target array passed to Matches: the name string, then the Fields,
		/// then the Row.
		/// </summary>
		public const int INDEX_TARGETOBJECTNAME=0;
		public const int INDEX_FIELDS=1;
		public const int INDEX_ROWVALUES=2;

		/// <summary>
		/// Supplies the error message formats used in every exception thrown below.
		/// </summary>
		private static readonly System.Resources.ResourceManager _resources=new ResourceManager(typeof(DBRowRuleMatcher));

		/// <summary>
		/// Capacity of each rule's two value caches; the two target-name caches use a fixed
		/// capacity of 10 instead.
		/// </summary>
		private int _cacheSize;
		/// <summary>
		/// When false, regexes built from string constraint values get RegexOptions.IgnoreCase; a
		/// constraint that already holds a Regex keeps that Regex's own options.
		/// </summary>
		private bool _caseSensitiveRegex;
		/// <summary>
		/// Maps each Rule to its MatcherCache. Hashtable lookup uses the rule's Equals and
		/// GetHashCode, so two rules share a cache only if those treat them as equal.
		/// </summary>
		private IDictionary _ruleCaches;

		/// <summary>
		/// Four bounded caches for one rule, each storing true against a key. A key counts as
		/// registered when the indexer yields a non-null value. Matched and not-matched outcomes
		/// live in separate dictionaries, so a key can be absent from both and must then be tested.
		/// </summary>
		internal class MatcherCache
		{
			private IDictionary _targetNameToMatchedRegex;
			private IDictionary _targetNameToNotMatchedRegex;

			private IDictionary _matchingValueToMatchedRegex;
			private IDictionary _matchingValueToNotMatchedRegex;

			internal MatcherCache(int cacheSize)
			{
				// The target-name caches hold 10 entries regardless of cacheSize; only the value
				// caches follow the constructor argument.
				_targetNameToMatchedRegex=new LRUDictionary(10);
				_targetNameToNotMatchedRegex=new LRUDictionary(10);
				_matchingValueToMatchedRegex=new LRUDictionary(cacheSize);
				_matchingValueToNotMatchedRegex=new LRUDictionary(cacheSize);
			}

			/// <summary>
			/// Matches passes the target name as a string, so this overload is chosen for names.
			/// Row values are typed object there, so the object overloads below are chosen for
			/// them, and the same text used as a name and as a value lands in different
			/// dictionaries.
			/// </summary>
			public bool IsRegistered(string targetName)
			{
				return _targetNameToMatchedRegex[targetName]!=null;
			}

			public void RegisterTargetMatched(string targetName)
			{
				_targetNameToMatchedRegex[targetName]=true;
			}

			public bool IsNotRegistered(string targetName)
			{
				return _targetNameToNotMatchedRegex[targetName]!=null;
			}

			public void RegisterTargetNotMatched(string targetName)
			{
				_targetNameToNotMatchedRegex[targetName]=true;
			}

			public bool IsRegistered(object value)
			{
				return _matchingValueToMatchedRegex[value]!=null;
			}

			public void RegisterValueMatched(object value)
			{
				_matchingValueToMatchedRegex[value]=true;
			}

			public bool IsNotRegistered(object value)
			{
				return _matchingValueToNotMatchedRegex[value]!=null;
			}

			public void RegisterValueNotMatched(object value)
			{
				_matchingValueToNotMatchedRegex[value]=true;
			}
		}

		/// <summary>
		/// cacheSize goes to every per-rule MatcherCache created later. caseSensitive only affects
		/// regexes that Matches builds from strings.
		/// </summary>
		public DBRowRuleMatcher(int cacheSize, bool caseSensitive)
		{
			_cacheSize=cacheSize;
			_caseSensitiveRegex=caseSensitive;
			_ruleCaches=new Hashtable();
		}


		/// <summary>
		/// True when the value is already boxed as the .NET type used for the given column type.
		/// </summary>
		private static bool _IsOfFieldType(object value, FieldType type)
		{
			// _PostProcessConstraint uses this to decide whether an already converted value can be
			// reused. Any type without a case here, such as Binary, Empty or Object, returns
			// false.
			switch(type)
			{
				case FieldType.Boolean : return value is bool;
				case FieldType.Byte : return value is byte;
				case FieldType.DateTime : return value is DateTime;
				case FieldType.Decimal : return value is decimal;
				case FieldType.Double : return value is double;
				case FieldType.Int16 : return value is short;
				case FieldType.Int32 : return value is int;
				case FieldType.Int64 : return value is long;
				case FieldType.SByte : return value is sbyte;
				case FieldType.Single : return value is float;
				case FieldType.String : return value is string;
				case FieldType.UInt16 : return value is ushort;
				case FieldType.UInt32 : return value is uint;
				case FieldType.UInt64 : return value is ulong;
				default : return false;
			}
		}

		/// <summary>
		/// Post process the constraint values so that their type matches the types of the columns they are being matched
		/// against. For example if the DB column is a SQL float/double, this converts the string number into 
		/// a double. If the column is a DateTime, this converts the string into a DateTime. If the value is NULL (case 
		/// insensitive string) this converts it into DBNull.Value and so on.
		/// </summary>
		private void _PostProcessConstraint(string targetName, RuleConstraint constraint, Field field)
		{
			// Don't do any post processing as its already been done.
			if(constraint.PostProcessStatus==RuleConstraint.POSTPROCESSSTATE.SUCCESS &&
				(constraint.Type==RuleConstraintType.Regex || constraint.Type==RuleConstraintType.NotRegex ||
				constraint.Value==DBNull.Value || _IsOfFieldType(constraint.Value, field.BaseType)))
			{
				// A constraint is converted once and reused while the column type matches. A parse that throws leaves the
				// status unset, so the next call tries again and fails again.
				return;
			}
			
			// Do the post processing
			if(constraint.Type!=RuleConstraintType.Regex && constraint.Type!=RuleConstraintType.NotRegex )
			{
				// The literal null, in any letter case and with surrounding whitespace, becomes
				// DBNull.Value. For example, " NULL " lowers to " null ", trims to "null" and
				// matches. This test runs before the type switch, so it applies to string columns
				// too.
				if(constraint.Value is string && ((string)constraint.Value).ToLower().Trim()=="null")
				{
					constraint.Value=DBNull.Value;
				}
				else if(constraint.Value!=null && constraint.Value!=DBNull.Value)
				{
					// Every conversion goes through ToString, so a value converted earlier for
					// another column type is parsed again. For example, an int 5 reprocessed for
					// an Int64 column becomes "5" and then 5L. Unreadable text such as "abc" for
					// Int32 throws, and so does out-of-range text such as "300" for Byte.
					switch(field.BaseType)
					{
						// Binary and Object columns have no conversion and stop the run with
						// InvalidConstraints, while Empty throws ArgumentException with
						// BadCommandLine. All three throw before the status is set, so the
						// constraint stays unprocessed.
						case FieldType.Binary :
							ExitCode.Value=ExitCodes.InvalidConstraints;
							throw new FatalExecutionException(string.Format(_resources.GetString("ERR_BINARYUNSUPPORTED"), field.Name, targetName));
						case FieldType.Boolean :
							// bool.Parse accepts "true" or "false" in any letter case, but text
							// such as "1" or "yes" throws FormatException.
							constraint.Value=bool.Parse(constraint.Value.ToString());
							break;
						case FieldType.Byte :
							constraint.Value=byte.Parse(constraint.Value.ToString());
							break;
						case FieldType.DateTime :
							// DateTime.Parse and the numeric parses here take no format provider,
							// so they use the current culture: date order and decimal separators
							// follow the machine's settings.
							constraint.Value=DateTime.Parse(constraint.Value.ToString());
							break;
						case FieldType.Decimal :
							constraint.Value=decimal.Parse(constraint.Value.ToString());
							break;
						case FieldType.Double :
							constraint.Value=double.Parse(constraint.Value.ToString());
							break;
						case FieldType.Empty :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException(string.Format(_resources.GetString("ERR_EMPTYUNSUPPORTED"), field.Name, targetName));
						case FieldType.Int16 :
							constraint.Value=short.Parse(constraint.Value.ToString());
							break;
						case FieldType.Int32 :
							constraint.Value=int.Parse(constraint.Value.ToString());
							break;
						case FieldType.Int64 :
							constraint.Value=long.Parse(constraint.Value.ToString());
							break;
						case FieldType.SByte :
							constraint.Value=sbyte.Parse(constraint.Value.ToString());
							break;
						case FieldType.Object :
							ExitCode.Value=ExitCodes.InvalidConstraints;
							throw new FatalExecutionException(string.Format(_resources.GetString("ERR_OBJECTUNSUPPORTED"), field.Name, targetName));
						case FieldType.Single :
							constraint.Value=float.Parse(constraint.Value.ToString());
							break;
						case FieldType.String :
							// On string columns any non-null value is kept as its ToString text,
							// so a numeric constraint is later compared as text.
							constraint.Value=constraint.Value.ToString();
							break;
						case FieldType.UInt16 :
							constraint.Value=ushort.Parse(constraint.Value.ToString());
							break;
						case FieldType.UInt32 :
							constraint.Value=uint.Parse(constraint.Value.ToString());
							break;
						case FieldType.UInt64 :
							constraint.Value=ulong.Parse(constraint.Value.ToString());
							break;
					}
				}
				else
				{
					// Reached when Value is null or already DBNull. A null is normalised to
					// DBNull.Value so the comparison step only has one null form to test.
					if(constraint.Value==null)
					{
						constraint.Value=DBNull.Value;
					}
				}
			}

			// Our constraint is now post processed
			constraint.PostProcessStatus=RuleConstraint.POSTPROCESSSTATE.SUCCESS;
		}

		/// <summary>
		/// The function that does the raw value comparison of the constraint with the target value.
		/// </summary>
		private bool ConstraintMatches(string targetName, Field field, RuleConstraint constraint, object valueToMatch)
		{
			// Assumes neither side is DBNull and both are boxed as the column's .NET type.
			// Unboxing requires the exact type, so a boxed int cast to long throws
			// InvalidCastException.
			bool match=false;
			switch(field.BaseType)
			{
				case FieldType.Boolean :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(bool)valueToMatch==(bool)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(bool)valueToMatch!=(bool)constraint.Value;
							break;

						// Boolean columns allow only Equal and NotEqual. Any ordering comparison
						// throws FatalExecutionException with InvalidConstraints, whereas the
						// other types throw a bare ArgumentException.
						default :
							ExitCode.Value=ExitCodes.InvalidConstraints;
							throw new FatalExecutionException(string.Format(_resources.GetString("ERR_COMPARISONNOTSUPPORTED"), constraint.Type.ToString(), field.BaseType.ToString(), field.Name, targetName));
					}
					break;

				case FieldType.Byte :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(byte)valueToMatch==(byte)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(byte)valueToMatch>(byte)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(byte)valueToMatch>=(byte)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(byte)valueToMatch<(byte)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(byte)valueToMatch<=(byte)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(byte)valueToMatch!=(byte)constraint.Value;
							break;
						// Any comparison type other than the six listed throws after setting
						// BadCommandLine; the same pattern repeats for every numeric and date type
						// below.
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.DateTime :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(DateTime)valueToMatch==(DateTime)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(DateTime)valueToMatch>(DateTime)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(DateTime)valueToMatch>=(DateTime)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(DateTime)valueToMatch<(DateTime)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(DateTime)valueToMatch<=(DateTime)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(DateTime)valueToMatch!=(DateTime)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.Decimal :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(decimal)valueToMatch==(decimal)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(decimal)valueToMatch>(decimal)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(decimal)valueToMatch>=(decimal)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(decimal)valueToMatch<(decimal)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(decimal)valueToMatch<=(decimal)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(decimal)valueToMatch!=(decimal)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;
		
				case FieldType.Double :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(double)valueToMatch==(double)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(double)valueToMatch>(double)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(double)valueToMatch>=(double)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(double)valueToMatch<(double)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(double)valueToMatch<=(double)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(double)valueToMatch!=(double)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				// An Empty column type is rejected here as well as in the two other methods that
				// switch on the column type.
				case FieldType.Empty :
					ExitCode.Value=ExitCodes.BadCommandLine;
					throw new ArgumentException(string.Format(_resources.GetString("ERR_EMPTYUNSUPPORTED"), field.Name, targetName));

				case FieldType.Int16 :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(short)valueToMatch==(short)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(short)valueToMatch>(short)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(short)valueToMatch>=(short)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(short)valueToMatch<(short)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(short)valueToMatch<=(short)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(short)valueToMatch!=(short)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.Int32 :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(int)valueToMatch==(int)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(int)valueToMatch>(int)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(int)valueToMatch>=(int)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(int)valueToMatch<(int)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(int)valueToMatch<=(int)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(int)valueToMatch!=(int)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.Int64 :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(long)valueToMatch==(long)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(long)valueToMatch>(long)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(long)valueToMatch>=(long)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(long)valueToMatch<(long)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(long)valueToMatch<=(long)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(long)valueToMatch!=(long)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.SByte :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(sbyte)valueToMatch==(sbyte)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(sbyte)valueToMatch>(sbyte)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(sbyte)valueToMatch>=(sbyte)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(sbyte)valueToMatch<(sbyte)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(sbyte)valueToMatch<=(sbyte)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(sbyte)valueToMatch!=(sbyte)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.Single :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(float)valueToMatch==(float)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(float)valueToMatch>(float)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(float)valueToMatch>=(float)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(float)valueToMatch<(float)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(float)valueToMatch<=(float)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(float)valueToMatch!=(float)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.String :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(string)valueToMatch==(string)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							// Ordering uses string.CompareTo, a culture-sensitive comparison,
							// while Equal and NotEqual use == with ordinal equality. For example,
							// "b".CompareTo("a") is positive, so a row value "b" passes
							// GreaterThan "a".
							match=((string)valueToMatch).CompareTo(constraint.Value)>0;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=((string)valueToMatch).CompareTo(constraint.Value)>=0;
							break;
						case RuleConstraintType.LessThan :
							match=((string)valueToMatch).CompareTo(constraint.Value)<0;
							break;
						case RuleConstraintType.LessThanEqual :
							match=((string)valueToMatch).CompareTo(constraint.Value)<=0;
							break;
						case RuleConstraintType.NotEqual :
							match=(string)valueToMatch!=(string)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.UInt16 :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(ushort)valueToMatch==(ushort)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(ushort)valueToMatch>(ushort)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(ushort)valueToMatch>=(ushort)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(ushort)valueToMatch<(ushort)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(ushort)valueToMatch<=(ushort)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(ushort)valueToMatch!=(ushort)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.UInt32 :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(uint)valueToMatch==(uint)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(uint)valueToMatch>(uint)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(uint)valueToMatch>=(uint)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(uint)valueToMatch<(uint)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(uint)valueToMatch<=(uint)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(uint)valueToMatch!=(uint)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				case FieldType.UInt64 :
					switch(constraint.Type)
					{
						case RuleConstraintType.Equal :
							match=(ulong)valueToMatch==(ulong)constraint.Value;
							break;
						case RuleConstraintType.GreaterThan :
							match=(ulong)valueToMatch>(ulong)constraint.Value;
							break;
						case RuleConstraintType.GreaterThanEqual :
							match=(ulong)valueToMatch>=(ulong)constraint.Value;
							break;
						case RuleConstraintType.LessThan :
							match=(ulong)valueToMatch<(ulong)constraint.Value;
							break;
						case RuleConstraintType.LessThanEqual :
							match=(ulong)valueToMatch<=(ulong)constraint.Value;
							break;
						case RuleConstraintType.NotEqual :
							match=(ulong)valueToMatch!=(ulong)constraint.Value;
							break;
						default :
							ExitCode.Value=ExitCodes.BadCommandLine;
							throw new ArgumentException();
					}
					break;

				// Binary and Object columns stop the run with InvalidConstraints rather than
				// BadCommandLine.
				case FieldType.Binary :
					ExitCode.Value=ExitCodes.InvalidConstraints;
					throw new FatalExecutionException(string.Format(_resources.GetString("ERR_BINARYUNSUPPORTED"), field.Name, targetName));

				case FieldType.Object :
					ExitCode.Value=ExitCodes.InvalidConstraints;
					throw new FatalExecutionException(string.Format(_resources.GetString("ERR_OBJECTUNSUPPORTED"), field.Name, targetName));

				// Catches any FieldType value without its own case.
				default :
					ExitCode.Value=ExitCodes.BadCommandLine;
					throw new ArgumentException();
			}

			// Only the inner switches assign match; every other path has thrown by this point.
			return match;
		}

		/// <summary>
		/// Works out if a constraint matched or not. Null values on either side are compared by their null bit,
		/// everything else is passed to ConstraintMatches().
		/// </summary>
		private bool ConstraintMatchesPostProcessedValue(string targetName, Field field, RuleConstraint constraint, object value1)
		{
			bool match;
			// If either side is DBNull, the type casts are skipped, since unboxing DBNull would
			// fail. Only Equal and NotEqual give a result here, so an ordering comparison is
			// false: LessThan 5 on a null cell yields false.
			if(value1==DBNull.Value || constraint.Value==DBNull.Value)
			{
				switch(constraint.Type)
				{
					case RuleConstraintType.Equal :
						// Equal holds only when both sides are DBNull; a null cell never equals a
						// real constraint value.
						match=value1==DBNull.Value && constraint.Value==DBNull.Value;
						break;
					case RuleConstraintType.NotEqual :
						// Reference inequality works because DBNull.Value is a single instance. If
						// both sides are DBNull the result is false; if exactly one is, the
						// references differ and the result is true.
						match=value1!=constraint.Value;
						break;

					default :
						match=false;
						break;
				}
			}
			else
			{
				// Binary, Empty and Object are rejected before any cast. Every other listed type
				// is delegated unchanged to ConstraintMatches.
				switch(field.BaseType)
				{
					case FieldType.Binary :
						ExitCode.Value=ExitCodes.InvalidConstraints;
						throw new FatalExecutionException(string.Format(_resources.GetString("ERR_BINARYUNSUPPORTED"), field.Name, targetName));
		
					case FieldType.Boolean :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Byte :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.DateTime :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Decimal :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Double :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Empty :
						ExitCode.Value=ExitCodes.BadCommandLine;
						throw new ArgumentException(string.Format(_resources.GetString("ERR_EMPTYUNSUPPORTED"), field.Name, targetName));

					case FieldType.Int16 :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Int32 :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Int64 :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.SByte :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.Object :
						ExitCode.Value=ExitCodes.InvalidConstraints;
						throw new FatalExecutionException(string.Format(_resources.GetString("ERR_OBJECTUNSUPPORTED"), field.Name, targetName));

					case FieldType.Single :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.String :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.UInt16 :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.UInt32 :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					case FieldType.UInt64 :
						match=ConstraintMatches(targetName, field, constraint, value1);
						break;

					default :
						ExitCode.Value=ExitCodes.BadCommandLine;
						throw new ArgumentException();
				}
			}
			return match;
		}

		/// <summary>
		/// Test to see if a rule matches them. The 3rd argument target should be an array of 3 arguments and be:
		/// target[0]=targetName
		/// target[1]=Fields object descriping the field names in the same ordinal column as the field value objects below
		/// target[2]=Row object containing the field values, these objects should be able to be passed directly to a cast as
		/// the appropriate .NET framework object type.
		/// </summary>
		public RuleMatchResult Matches(Rule rule, string targetName, params object[] target)
		{
			// A rule's cache is created the first time that rule is seen and lives as long as this
			// matcher.
			MatcherCache cache=(MatcherCache)_ruleCaches[rule];
			if(cache==null)
			{
				cache=new MatcherCache(_cacheSize);
				_ruleCaches[rule]=cache;
			}					

			// Check the target name contsraint
			RuleConstraint constraint;
			// The name that is tested, cached and reported in errors comes from the target array's
			// first slot.
			string targetNameFromRules=(string)target[INDEX_TARGETOBJECTNAME];

			// A cached failure for this name ends the check before any row data is read. After the
			// first row, a rule whose name pattern doesn't fit costs one lookup per row.
			if(cache.IsNotRegistered(targetNameFromRules))
			{
				return RuleMatchResult.NotMatched;
			}

			// On a cached success for this name, the regex is not run again and control goes
			// straight to the field constraints.
			if(!cache.IsRegistered(targetNameFromRules))
			{
				// Nope not registered so work it out.
				constraint=rule[0];
				// rule[0] must be a Regex constraint; a NotRegex or comparison constraint in that
				// slot is rejected with BadCommandLine.
				if(constraint.Type!=RuleConstraintType.Regex)
				{
					ExitCode.Value=ExitCodes.BadCommandLine;
					throw new ArgumentException(string.Format(_resources.GetString("ERR_INVALIDCONSTRAINT"), constraint));
				}

				object valueObject=constraint.Value;
				Regex x;
				// A string pattern is compiled into a new Regex each time a name misses the cache,
				// and that Regex is not stored back into the constraint.
				if(valueObject is Regex)
				{
					x=(Regex)valueObject;
				}
				else if(valueObject is string)
				{
					x = _caseSensitiveRegex ?  new Regex((string)valueObject) : new Regex((string)valueObject, RegexOptions.IgnoreCase);
				}
				else
				{
					ExitCode.Value=ExitCodes.BadCommandLine;
					throw new ArgumentException(string.Format(_resources.GetString("ERR_INVALIDCONSTRAINTVALUE"), valueObject));
				}

				// IsMatch finds the pattern anywhere in the name unless the pattern anchors
				// itself. For example, "Order" matches "dbo.Orders".
				if(x.IsMatch(targetNameFromRules))
				{
					// Ok so its matches so register it
					cache.RegisterTargetMatched(targetNameFromRules);
				}
				else
				{
					cache.RegisterTargetNotMatched(targetNameFromRules);
					return RuleMatchResult.NotMatched;
				}
			}


			// These casts rely on the caller following the INDEX_ layout; objects of other types
			// fail the cast.
			Fields fields=(Fields)target[INDEX_FIELDS];
			Row row=(Row)target[INDEX_ROWVALUES];

			// Constraints from index 1 onward are field constraints, and all of them must hold. A
			// rule that has only the name constraint returns Matched as soon as the name passes.
			for(int i=1;i<rule.ConstraintCount;i++)
			{
				constraint=rule[i];
	
				// SubTarget must carry the field name; a SubTarget that is not a string is a fatal
				// error.
				string fieldName=constraint.SubTarget as string;
				if(fieldName==null)
				{
					// Only field name constraints are supported
					ExitCode.Value=ExitCodes.InvalidConstraints;
					throw new FatalExecutionException(string.Format(_resources.GetString("ERR_NOFIELDNAMESPECIFIED"), constraint));
				}
				// Fields is looked up by name. A name that isn't in the result set yields null and
				// ends the run with InvalidConstraints.
				Field field=fields[fieldName];
				if(field==null)
				{
					// No such field
					ExitCode.Value=ExitCodes.InvalidConstraints;
					throw new FatalExecutionException(string.Format(_resources.GetString("ERR_NOSUCHFIELD"), fieldName, targetNameFromRules));
				}

				// Post process the constraint based on the field type to make its type match the fields
				_PostProcessConstraint(targetNameFromRules, constraint, field);

				// A non-negative OrdinalInResults means one column holds the value, so value0 and
				// value1 are the same object. A negative one means the field has two columns, and
				// the constraint is tried on each. For example, OrdinalInResults1 = 3 and
				// OrdinalInResults2 = 7 read Values[3] and Values[7].
				int fieldOrdinal0=field.OrdinalInResults;
				int fieldOrdinal1;
				if(fieldOrdinal0<0)
				{
					fieldOrdinal0=field.OrdinalInResults1;
					fieldOrdinal1=field.OrdinalInResults2;
				}
				else
				{
					fieldOrdinal1=fieldOrdinal0;
				}
				object value0=row.Values[fieldOrdinal0];
				// Reusing value0 when the ordinals are equal lets the later value0==value1
				// reference checks detect the single-column case.
				object value1=(fieldOrdinal0==fieldOrdinal1) ? value0 : row.Values[fieldOrdinal1];

				// Regex field constraints use the rule's value caches, which are keyed by value
				// alone and shared by all regex field constraints of this rule. A match in either
				// column gives Matched. Every path in this block returns, so constraints after a
				// regex field constraint are not evaluated.
				if(RuleConstraintType.Regex==constraint.Type)
				{
					// value0 is already known to fail, so the result depends on value1 alone,
					// which is either found in the cache or tested and then cached.
					if(cache.IsNotRegistered(value0))
					{
						if(value0==value1)
						{
							// No need to test again just pass through
							return RuleMatchResult.MatchedButNotEquivalent;
						}
						else if(cache.IsNotRegistered(value1))
						{
							// No need to test again just pass through
							return RuleMatchResult.MatchedButNotEquivalent;
						}
						else if(!cache.IsRegistered(value1))
						{
							// Post-processing leaves regex constraints as they are, so Value must
							// already hold a Regex object here. A row value that is not a string,
							// such as a database null, does not match.
							Regex regex=(Regex)constraint.Value;
							if(value1 is string && regex.IsMatch((string)value1))
							{
								cache.RegisterValueMatched(value1);
								return RuleMatchResult.Matched;
							}
							cache.RegisterValueNotMatched(value1);
							return RuleMatchResult.MatchedButNotEquivalent;
						}
						else
						{					
							return RuleMatchResult.Matched;
						}
					}

					// value0 is not cached yet. It is tested and its outcome cached, and value1 is
					// consulted only if value0 fails.
					if(!cache.IsRegistered(value0))
					{
						Regex regex=(Regex)constraint.Value;
						if(value0 is string && regex.IsMatch((string)value0))
						{
							cache.RegisterValueMatched(value0);
							return RuleMatchResult.Matched;
						}
						// Non-string values, such as DBNull.Value, are also cached as not matched,
						// so the next row holding the same object short-circuits.
						cache.RegisterValueNotMatched(value0);
						
						if(value0==value1)
						{
							// No need to test again pass through
							return RuleMatchResult.MatchedButNotEquivalent;
						}
						else if(cache.IsNotRegistered(value1))
						{
							// No need to test again just pass through
							return RuleMatchResult.MatchedButNotEquivalent;
						}
						else if(!cache.IsRegistered(value1))
						{
							regex=(Regex)constraint.Value;
							if(value1 is string && regex.IsMatch((string)value1))
							{
								cache.RegisterValueMatched(value1);
								return RuleMatchResult.Matched;
							}
							cache.RegisterValueNotMatched(value1);
							return RuleMatchResult.MatchedButNotEquivalent;
						}
						else
						{					
							return RuleMatchResult.Matched;
						}
					}
					else
					{
						// Already known to match
						return RuleMatchResult.Matched;
					}
				}

				// A non-regex constraint passes if it holds for value0 or, failing that, for
				// value1. For example, Int32 GreaterThan 10 with values 4 and 12 fails on 4 and
				// passes on 12.
				if(!ConstraintMatchesPostProcessedValue(targetNameFromRules, field, constraint, value0))
				{
					if(value0==value1)
					{
						// No need to test again just pass the result through and break
						return RuleMatchResult.MatchedButNotEquivalent;
					}

					// Both values failed, so the rule yields MatchedButNotEquivalent and the
					// remaining constraints are skipped.
					if(!ConstraintMatchesPostProcessedValue(targetNameFromRules, field, constraint, value1))
					{
						return RuleMatchResult.MatchedButNotEquivalent;
					}		
				}
			}

			// Reached only when the name matched and every field constraint held for at least one
			// of its values.
			return RuleMatchResult.Matched;

		}

	}
}

/*
 * Decides how a completion candidate's name is cased when it is inserted. The first overload
 * returns the candidate's CompletionName untouched unless it is a built-in function, global
 * variable, reserved word, SqlCmdLine or built-in data type. For those it picks an
 * AutoCasingBehaviour from the shared layout options and hands it to the second overload, which
 * applies it. For None, the second overload keeps the user's typed text and cases the rest of the
 * name to match the last typed character.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
	public static class AutoCasedNameProvider
	{
		public static string GetAutoCasedCandidateName(ICandidate candidate, string filter, ISharedLayoutOptions sharedLayoutOptions)
		{
			string candidateName = candidate.CompletionName;

			if (!CanAdjustCase(candidate))
			{
				return candidateName;
			}
			else
			{
				var behaviour = GetCasingBehaviorForCandidate(candidate, sharedLayoutOptions);
				return GetAutoCasedCandidateName(candidate, filter, candidateName, behaviour);
			}
		}
		
		public static string GetAutoCasedCandidateName(ICandidate candidate, string filter, string raw, AutoCasingBehaviour behavior)
		{
			switch (behavior)
			{
				case AutoCasingBehaviour.None:
					// With nothing typed yet, a keyword is upper-cased; GetUnCasedString then
					// returns it unchanged because the filter is empty.
					if (filter.Length == 0 && candidate is IKeywordCandidate)
					{
						return GetUnCasedString(raw.ToUpperInvariant(), filter); // it's good for the keyword to be upper cased
					}
					return GetUnCasedString(raw, filter);

				case AutoCasingBehaviour.ForceUpperCase:
					return raw.ToUpperInvariant();

				case AutoCasingBehaviour.ForceLowerCase:
					return raw.ToLowerInvariant();

				case AutoCasingBehaviour.ForceUpperCamelCase:
					// A non-null candidate keeps its CompletionName exactly and raw is ignored;
					// only a null candidate has raw capitalised, e.g. "getdate" becomes "Getdate".
					if (candidate != null)
						return candidate.CompletionName;

					return raw.Substring(0, 1).ToUpperInvariant() + raw.Substring(1).ToLowerInvariant();

				case AutoCasingBehaviour.ForceLowerCamelCase:
					if (candidate != null)
					{
						var completionName = candidate.CompletionName;
						// For "@@" names the first three characters are lower-cased, so the letter
						// after the prefix changes, e.g. "@@Version" becomes "@@version";
						// otherwise "GetDate" becomes "getDate".
						if (completionName.StartsWith("@@"))
							return completionName.Substring(0, 3).ToLowerInvariant() + completionName.Substring(3); // skip the @@

						return completionName.Substring(0, 1).ToLowerInvariant() + completionName.Substring(1);
					}
					return raw.ToLowerInvariant();
			}
			// Reached only for a behaviour value outside the five cases above.
			throw new ArgumentOutOfRangeException();
		}

		private static string GetUnCasedString(string raw, string filter)
		{
			if (filter.Length == 0)
				return raw;

			// If the name doesn't start with the typed text, ignoring case, no case adjustment is
			// made.
			if (!raw.StartsWith(filter, StringComparison.InvariantCultureIgnoreCase))
				return raw;

			// The typed text is kept as typed and the rest follows the case of its last character:
			// raw "SELECT" with filter "seL" gives "seLECT", with filter "sel" gives "select".
			bool isUpperCase = char.IsUpper(filter[filter.Length - 1]);

			var suffix = raw.Substring(filter.Length);
			var suffixCased = isUpperCase ? suffix.ToUpperInvariant() : suffix.ToLowerInvariant();
			return filter + suffixCased;
		}
		
		private static bool CanAdjustCase(ICandidate potential)
		{
			if (potential is IBuiltInFunctionCandidate)
				return true;
			if (potential is IGlobalVariableCandidate)
				return true;

			switch (potential.ObjectType)
			{
				case SqlPromptObjectType.ReservedWord:
				case SqlPromptObjectType.SqlCmdLine:
					return true;

				case SqlPromptObjectType.DataType:
				case SqlPromptObjectType.ClrDataType:
					return DataTypeHelpers.IsBuiltInDataType(potential);
			}

			return false;
		}
		
		private static AutoCasingBehaviour GetCasingBehaviorForCandidate(ICandidate candidate, ISharedLayoutOptions sharedLayoutOptions)
		{
			if (candidate is IBuiltInFunctionCandidate)
			{
				if (candidate.ObjectType == SqlPromptObjectType.ClrInstanceMethod ||
				    candidate.ObjectType == SqlPromptObjectType.ClrStaticMethod ||
				    candidate.ObjectType == SqlPromptObjectType.ClrProperty)
				{
					return AutoCasingBehaviour.ForceUpperCamelCase; // built in CLR types are in UpperCamelCase
				}
				return sharedLayoutOptions.BuiltInFunctionCasing;
			}

			if (candidate is IGlobalVariableCandidate)
			{
				// When this option is None, global variables get upper case, so they never reach
				// the uncased None path.
				return sharedLayoutOptions.GlobalVariableCasing == AutoCasingBehaviour.None
							? AutoCasingBehaviour.ForceUpperCase
							: sharedLayoutOptions.GlobalVariableCasing;
			}

			switch (candidate.ObjectType)
			{
				case SqlPromptObjectType.ReservedWord:
				case SqlPromptObjectType.SqlCmdLine:
					return sharedLayoutOptions.ReservedWordsCasing;

				case SqlPromptObjectType.DataType:
				case SqlPromptObjectType.ClrDataType:
					return DataTypeHelpers.IsBuiltInDataType(candidate)
					           ? sharedLayoutOptions.BuiltInDataTypeCasing
					           : AutoCasingBehaviour.None;
			}

			return AutoCasingBehaviour.None;
		}
	}
}

/*
 * Translates between one editable filter row (field, operator, text) and an engine Condition. The
 * second constructor reads a stored Condition and undoes doubled quotes. It maps EQ and NEQ
 * straight to operators. It shows LIKE or NLIKE as begins, ends or contains when the only
 * wildcards are percent signs at the ends; otherwise it keeps the raw pattern as Like or NotLike.
 * CreateFilterCondition goes the other way, escaping the text and adding percent signs, so reading
 * back a Condition it produced gives the same operator and text.
 */
using System;
using System.Text.RegularExpressions;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	public class ConditionFilterNodeViewModel : FilterNodeViewModel
	{
		private ConditionOperator m_ConditionOperator;
		private string m_Expression;
		private FilterOn m_FilterOn;

		public ConditionFilterNodeViewModel(FilterNodeViewModel parent)
			: base(parent)
		{
			// These are exactly the three values IsDefault checks, so a new row starts out
			// default.
			m_FilterOn = FilterOn.Name;
			ConditionOperator = ConditionOperator.BeginsWith;
			Expression = "";
		}

		public ConditionFilterNodeViewModel(FilterNodeViewModel parent, Condition conditionFilter)
			: base(parent)
		{
			m_FilterOn = conditionFilter.FilterOn;

			var sqlLikeSpecialCharacterEscaper = new SqlLikeSpecialCharacterEscaper();
			string filterExpression = conditionFilter.FilterExpression;
			filterExpression = sqlLikeSpecialCharacterEscaper.UnEscapeQuotes(filterExpression);
			switch (conditionFilter.FilterType)
			{
				case FilterType.EQ:
					ConditionOperator = ConditionOperator.Equals;
					Expression = filterExpression;
					break;
				case FilterType.NEQ:
					ConditionOperator = ConditionOperator.DoesNotEqual;
					Expression = filterExpression;
					break;
				case FilterType.LIKE:
				case FilterType.NLIKE:
					bool not = conditionFilter.FilterType == FilterType.NLIKE;

					// Only a pattern with a percent at one end, whose inner brackets, percents and
					// underscores are all escaped, becomes a plain operator; "%" or "%%" alone
					// stays a raw Like, since no text would remain.
					if (sqlLikeSpecialCharacterEscaper.AreAllSpecialCharactersEscaped(filterExpression) && sqlLikeSpecialCharacterEscaper.StartsOrEndsWithPercentage(filterExpression) &&
						!sqlLikeSpecialCharacterEscaper.IsOnlyPercentages(filterExpression))
					{
						// Attempt to interpret a LIKE expression as an operator
						Match onePercent = Regex.Match(filterExpression, "^%(.*)?%$");
						// The both-ends test must run first: "%abc%" also matches this pattern,
						// with group "abc%", which would give EndsWith with a stray percent.
						Match leadingPercent = Regex.Match(filterExpression, "^%(.*)?(?!%)$");
						Match trailingPercent = Regex.Match(filterExpression, "^(?!%)(.*)?%$");

						if (onePercent.Success)
						{
							// UnEscape turns bracket escapes back into literal characters; for
							// example, "%a[%]b%" gives text "a%b" with Contains.
							Expression = sqlLikeSpecialCharacterEscaper.UnEscape(onePercent.Groups[1].Captures[0].Value);
							ConditionOperator = not ? ConditionOperator.DoesNotContain : ConditionOperator.Contains;
						}
						else if (leadingPercent.Success)
						{
							Expression = sqlLikeSpecialCharacterEscaper.UnEscape(leadingPercent.Groups[1].Captures[0].Value);
							ConditionOperator = not ? ConditionOperator.DoesNotEndWith : ConditionOperator.EndsWith;
						}
						else if (trailingPercent.Success)
						{
							Expression = sqlLikeSpecialCharacterEscaper.UnEscape(trailingPercent.Groups[1].Captures[0].Value);
							ConditionOperator = not ? ConditionOperator.DoesNotBeginWith : ConditionOperator.BeginsWith;
						}
						else
						{
							throw new ArgumentException("Unable to match " + filterExpression + " to a filter operator");
						}
					}
					else
					{
						// An unescaped wildcard inside, or no percent at either end, keeps the
						// stored pattern as it is; for example, "a%b" becomes Like "a%b".
						Expression = filterExpression;
						ConditionOperator = not ? ConditionOperator.NotLike : ConditionOperator.Like;
					}
					break;
				default:
					throw new ArgumentException(string.Format("Unknown filter type for filter: {0}", conditionFilter.FilterType));
			}
		}

		/// <summary>
		/// A condition row has no node label, unlike the "OR" of OrFilterNodeViewModel.
		/// </summary>
		public override string NodeType { get { return null; } }

		public FilterOn FilterOn
		{
			get { return m_FilterOn; }
			set
			{
				if (value == m_FilterOn)
					return;

				m_FilterOn = value;
				OnPropertyChanged("FilterOn");
				OnPropertyChanged("IsDefault");
			}
		}

		public ConditionOperator ConditionOperator
		{
			get { return m_ConditionOperator; }
			set
			{
				if (value == m_ConditionOperator)
					return;

				m_ConditionOperator = value;
				OnPropertyChanged("ConditionOperator");
				OnPropertyChanged("IsDefault");
			}
		}

		public string Expression
		{
			get { return m_Expression; }
			set
			{
				if (value == m_Expression)
					return;

				m_Expression = value;
				OnPropertyChanged("Expression");
				// Only the text decides IsValid, so this is the one setter that raises it.
				OnPropertyChanged("IsValid");
				OnPropertyChanged("IsDefault");
			}
		}

		public override bool IsValid => !String.IsNullOrEmpty(m_Expression);

		public override bool IsDefault => String.IsNullOrEmpty(m_Expression) && FilterOn == FilterOn.Name && ConditionOperator == ConditionOperator.BeginsWith;

		public override bool Matches(bool caseSensitive, IFilterCondition<FilterableObjectId> filterCondition)
		{
			var condition = filterCondition as Condition;
			if (condition == null)
				return false;

			// The comparison uses the Condition this row would produce, so field, type and escaped
			// pattern must all be equal; case sensitivity is not compared.
			var other = (Condition)CreateFilterCondition(caseSensitive);
			return condition.FilterOn == other.FilterOn && condition.FilterType == other.FilterType && condition.FilterExpression == other.FilterExpression;
		}

		public override IFilterCondition<FilterableObjectId> CreateFilterCondition(bool caseSensitive)
		{
			var sqlLikeSpecialCharacterEscaper = new SqlLikeSpecialCharacterEscaper();

			string filterExpression = Expression;
			FilterType filterType;

			switch (ConditionOperator)
			{
				case ConditionOperator.BeginsWith:
					// Escaping keeps the user's own wildcards literal: BeginsWith "a_b" becomes
					// LIKE "a[_]b%".
					filterExpression = sqlLikeSpecialCharacterEscaper.Escape(filterExpression) + "%";
					filterType = FilterType.LIKE;
					break;
				case ConditionOperator.DoesNotBeginWith:
					filterExpression = sqlLikeSpecialCharacterEscaper.Escape(filterExpression) + "%";
					filterType = FilterType.NLIKE;
					break;
				case ConditionOperator.Contains:
					filterExpression = "%" + sqlLikeSpecialCharacterEscaper.Escape(filterExpression) + "%";
					filterType = FilterType.LIKE;
					break;
				case ConditionOperator.DoesNotContain:
					filterExpression = "%" + sqlLikeSpecialCharacterEscaper.Escape(filterExpression) + "%";
					filterType = FilterType.NLIKE;
					break;
				case ConditionOperator.EndsWith:
					filterExpression = "%" + sqlLikeSpecialCharacterEscaper.Escape(filterExpression);
					filterType = FilterType.LIKE;
					break;
				case ConditionOperator.DoesNotEndWith:
					filterExpression = "%" + sqlLikeSpecialCharacterEscaper.Escape(filterExpression);
					filterType = FilterType.NLIKE;
					break;
				// Equals and the Like operators pass the text unchanged, so a percent or
				// underscore in a Like row acts as a wildcard.
				case ConditionOperator.Equals:
					filterType = FilterType.EQ;
					break;
				case ConditionOperator.DoesNotEqual:
					filterType = FilterType.NEQ;
					break;
				case ConditionOperator.Like:
					filterType = FilterType.LIKE;
					break;
				case ConditionOperator.NotLike:
					filterType = FilterType.NLIKE;
					break;
				default:
					throw new ArgumentException($"Unknown ConditionOperator {ConditionOperator}");
			}

			return new Condition(caseSensitive, FilterOn, filterType, filterExpression);
		}
	}
}

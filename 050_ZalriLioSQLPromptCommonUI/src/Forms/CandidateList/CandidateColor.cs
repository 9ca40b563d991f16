/*
 * Chooses the text and background colors for entries in a candidate list, and uses Windows system
 * colors instead whenever high-contrast mode is on. GetColorForCandidate maps an object type and a
 * highlight state to a foreground and background pair. The nested helpers build pairs for
 * secondary text parts, drawn on a background the caller supplies. SystemInformation.HighContrast
 * is read on every call and nothing is cached, so a mode change takes effect on the next lookup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList
{
	internal sealed class CandidateColor
	{
		internal Color Foreground { get; }

		internal Color Background { get; }

		/// <summary>
		/// Each read allocates a new SolidBrush, so the caller owns it and should dispose it after
		/// painting.
		/// </summary>
		internal Brush BackgroundBrush => new SolidBrush(Background);

		/// <summary>
		/// Private, so instances come only from GetColorForCandidate or the nested helpers.
		/// </summary>
		private CandidateColor(Color foreground, Color background)
		{
			Foreground = foreground;
			Background = background;
		}

		/// <summary>
		/// Background for a highlighted row: a fixed RGB value normally, or SystemColors.Highlight
		/// in high-contrast mode, which is why GetColorForCandidate may swap the foreground to
		/// HighlightText.
		/// </summary>
		private static Color HighlightColor()
		{
			if (!SystemInformation.HighContrast)
			{
				return Color.FromArgb(174, 225, 255);
			}

			return SystemColors.Highlight;
		}
		
		internal static CandidateColor GetColorForCandidate(SqlPromptObjectType candidate, bool highlighted)
		{
			Color foregroundColour;
			// Picks the normal-mode foreground by type. In high contrast most listed types fall
			// back to WindowText, and WithHint and HistoryTable fall back to GrayText. Types not
			// listed use WindowText in both modes.
			switch (candidate)
			{
				case SqlPromptObjectType.ScalarValuedFunction:
				case SqlPromptObjectType.TableValuedFunction:
					foregroundColour = SystemInformation.HighContrast ? SystemColors.WindowText : Color.Magenta;
					break;
				case SqlPromptObjectType.ReservedWord:
				case SqlPromptObjectType.Schema:
				case SqlPromptObjectType.DataType:
				case SqlPromptObjectType.Unknown:
				case SqlPromptObjectType.Parameter:
					foregroundColour = SystemInformation.HighContrast ? SystemColors.WindowText : Color.Blue;
					break;
				case SqlPromptObjectType.Snippet:
					foregroundColour = SystemInformation.HighContrast ? SystemColors.WindowText : Color.FromArgb(255, 52, 0);
					break;
				case SqlPromptObjectType.WithHint:
					foregroundColour = SystemInformation.HighContrast ? SystemColors.GrayText : Color.Gray;
					break;
				case SqlPromptObjectType.Synonym:
					foregroundColour = SystemInformation.HighContrast ? SystemColors.WindowText : Color.Blue;
					break;
				case SqlPromptObjectType.HistoryTable:
					foregroundColour = SystemInformation.HighContrast ? SystemColors.GrayText : Color.Gray;
					break;
				default:
					foregroundColour = SystemColors.WindowText;
					break;
			}

			var foreground = foregroundColour;
			// In high contrast a highlighted row is painted on SystemColors.Highlight, so
			// WindowText is replaced by HighlightText to stay readable. For example, a highlighted
			// ReservedWord becomes HighlightText on Highlight, while a highlighted WithHint keeps
			// GrayText.
			if (SystemInformation.HighContrast && highlighted && foreground == SystemColors.WindowText)
			{
				foreground = SystemColors.HighlightText;
			}

			var background = highlighted ? HighlightColor() : SystemColors.Window;
			return new CandidateColor(foreground, background);
		}

		/// <summary>
		/// Foregrounds for secondary parts of an entry, drawn over whatever background the caller
		/// passes. Type and ReservedWord use blue (WindowText in high contrast), and the rest use
		/// gray (GrayText in high contrast). Unlike GetColorForCandidate, none of these switch to
		/// HighlightText.
		/// </summary>
		internal static class SpecialForegroundCandidateColors
		{
			internal static CandidateColor Type(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Blue, background);
				}

				return new CandidateColor(SystemColors.WindowText, background);
			}

			internal static CandidateColor Null(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Gray, background);
				}

				return new CandidateColor(SystemColors.GrayText, background);
			}

			internal static CandidateColor Alias(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Gray, background);
				}

				return new CandidateColor(SystemColors.GrayText, background);
			}

			internal static CandidateColor Owner(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Gray, background);
				}

				return new CandidateColor(SystemColors.GrayText, background);
			}

			internal static CandidateColor SynonymBaseName(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Gray, background);
				}

				return new CandidateColor(SystemColors.GrayText, background);
			}

			internal static CandidateColor Description(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Gray, background);
				}

				return new CandidateColor(SystemColors.GrayText, background);
			}

			internal static CandidateColor Operator(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Gray, background);
				}

				return new CandidateColor(SystemColors.GrayText, background);
			}

			internal static CandidateColor ReservedWord(Color background)
			{
				if (!SystemInformation.HighContrast)
				{
					return new CandidateColor(Color.Blue, background);
				}

				return new CandidateColor(SystemColors.WindowText, background);
			}
		}
	}
}

/*
 * A single immutable log entry with a category, severity, short text, optional details and an
 * optional exception, stamped with local time when created. Every constructor leads into the
 * five-argument one. That constructor rejects a null short text and the None and All categories,
 * so a message always carries a concrete category or a combination of flags.
 */
using System;
using System.Globalization;

namespace ZalriLio.DependencyViewer.Engine;

[Serializable]
public class Message
{
	private readonly DateTime createdTime;

	private readonly MessageCategory messageCategory;

	private readonly MessageSeverity messageSeverity;

	private readonly string text;

	private readonly string additionalText;

	private readonly Exception innerException;

	public DateTime Time => createdTime;

	public MessageCategory Category => messageCategory;

	public MessageSeverity Severity => messageSeverity;

	public string SeverityString => Dependencies.SeverityText.GetSeverityName(Severity);

	public string SeverityVerboseDescription => Dependencies.SeverityText.GetSeverityDescription(Severity);

	public string ShortText => text;

	public string AdditionalInformation => additionalText;

	public Exception Exception => innerException;

	public Message(MessageCategory category, MessageSeverity severity, string shortText)
		: this(category, severity, shortText, (string)null)
	{
	}

	public Message(MessageCategory category, MessageSeverity severity, string shortText, string additionalInformation)
		: this(category, severity, shortText, additionalInformation, (Exception)null)
	{
	}

	public Message(MessageCategory category, MessageSeverity severity, string shortText, string additionalInformation, Exception exception)
	{
		if (shortText == null)
		{
			throw new ArgumentNullException("shortText");
		}
		if (MessageCategory.None == category || MessageCategory.All == category)
		{
			throw new ArgumentOutOfRangeException("category");
		}
		createdTime = DateTime.Now;
		messageCategory = category;
		messageSeverity = severity;
		text = shortText;
		additionalText = additionalInformation;
		innerException = exception;
	}

	/// <summary>
	/// The exception's Message becomes the short text; a null exception fails while that Message is
	/// read, before the constructor body runs.
	/// </summary>
	public Message(MessageCategory category, MessageSeverity severity, Exception exception)
		: this(category, severity, exception.Message, (string)null, exception)
	{
	}

	/// <summary>
	/// All matches every message and None matches none. Otherwise every bit of the asked-for
	/// category must be set in this message's category. For example, a message filed under
	/// ObjectLoading and DiagramRefresh includes either flag alone and both together.
	/// </summary>
	public bool Includes(MessageCategory category)
	{
		if (MessageCategory.All != category)
		{
			if (MessageCategory.None != category)
			{
				return (Category & category) == category;
			}
			return false;
		}
		return true;
	}

	public override string ToString()
	{
		// The output reads as time (severity): text, and when additional information is present it
		// is appended in parentheses, as in text (details).
		return string.Format(CultureInfo.CurrentCulture, "{0} ({1}): {2}", Time.ToString(CultureInfo.CurrentUICulture.DateTimeFormat), Dependencies.SeverityText.GetSeverityName(Severity), (AdditionalInformation == null) ? ShortText : string.Format(CultureInfo.CurrentCulture, "{0} ({1})", ShortText, AdditionalInformation));
	}
}

/*
 * Turns a MessageCategory flags value into localized display text. Each Is method tests one flag
 * with a mask, so it is true whenever that flag is set, even alongside others, while IsNone and
 * IsAll need an exact match. GetDisplayNames collects one resource string per set flag, and
 * ToDisplayString joins those names into a single line. Both methods have overloads that leave the
 * custom categories out by default.
 */
using System;
using System.Collections;
using System.Resources;
using System.Text;
using ZalriLio.DependencyViewer.Engine;

namespace Dependencies;

internal class MessageCategoryHelper
{
	private const string DelimiterKey = "DELIMITER";

	private const string NoneKey = "CATEGORY_NONE";

	private const string ObjectLoadingKey = "CATEGORY_OBJECTLOADING";

	private const string StandardDependencyResolutionKey = "CATEGORY_STANDARDDEPENDENCYRESOLUTION";

	private const string ParsedDependencyResolutionKey = "CATEGORY_PARSEDDEPENDENCYRESOLUTION";

	private const string DiagramRefreshKey = "CATEGORY_DIAGRAMREFRESH";

	private const string ResolveExternalReferencesKey = "CATEGORY_RESOLVEEXTERNALREFERENCES";

	private const string Custom1Key = "CATEGORY_CUSTOM1";

	private const string Custom2Key = "CATEGORY_CUSTOM2";

	private const string Custom3Key = "CATEGORY_CUSTOM3";

	private const string AllKey = "CATEGORY_ALL";

	private static readonly ResourceManager resourceManager;

	private MessageCategoryHelper()
	{
	}

	static MessageCategoryHelper()
	{
		resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(MessageCategoryHelper));
	}

	public static bool IsNone(MessageCategory category)
	{
		return category == MessageCategory.None;
	}

	public static bool IsAll(MessageCategory category)
	{
		return MessageCategory.All == category;
	}

	public static bool IsObjectLoading(MessageCategory category)
	{
		// For example, a category holding both ObjectLoading and DiagramRefresh passes this test
		// and also IsDiagramRefresh.
		return MessageCategory.ObjectLoading == (MessageCategory.ObjectLoading & category);
	}

	public static bool IsStandardDependencyResolution(MessageCategory category)
	{
		return MessageCategory.StandardDependencyResolution == (MessageCategory.StandardDependencyResolution & category);
	}

	public static bool IsParsedDependencyResolution(MessageCategory category)
	{
		return MessageCategory.ParsedDependencyResolution == (MessageCategory.ParsedDependencyResolution & category);
	}

	public static bool IsDiagramRefresh(MessageCategory category)
	{
		return MessageCategory.DiagramRefresh == (MessageCategory.DiagramRefresh & category);
	}

	public static bool IsResolveExternalReferences(MessageCategory category)
	{
		return MessageCategory.ResolveExternalReferences == (MessageCategory.ResolveExternalReferences & category);
	}

	public static bool IsCustom1(MessageCategory category)
	{
		return MessageCategory.Custom1 == (MessageCategory.Custom1 & category);
	}

	public static bool IsCustom2(MessageCategory category)
	{
		return MessageCategory.Custom2 == (MessageCategory.Custom2 & category);
	}

	public static bool IsCustom3(MessageCategory category)
	{
		return MessageCategory.Custom3 == (MessageCategory.Custom3 & category);
	}

	public static string ToDisplayString(MessageCategory category)
	{
		return ToDisplayString(category, includeCustom: false);
	}

	public static string ToDisplayString(MessageCategory category, bool includeCustom)
	{
		// The names arrive already sorted, so the text follows display-name order, not flag order.
		string[] names = GetDisplayNames(category, includeCustom);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string name in names)
		{
			// The delimiter and a space go before every name except the first, so names A and B
			// give A, the delimiter, a space, then B; an empty name list gives an empty string.
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(resourceManager.GetString("DELIMITER"));
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(name);
		}
		return stringBuilder.ToString();
	}

	public static string[] GetDisplayNames(MessageCategory category)
	{
		return GetDisplayNames(category, includeCustom: false);
	}

	public static string[] GetDisplayNames(MessageCategory category, bool includeCustom)
	{
		ArrayList arrayList = new ArrayList();
		// None and All each yield exactly one name and skip the per-flag checks, so All never
		// expands into its parts.
		if (IsNone(category))
		{
			arrayList.Add(resourceManager.GetString("CATEGORY_NONE"));
		}
		else if (IsAll(category))
		{
			arrayList.Add(resourceManager.GetString("CATEGORY_ALL"));
		}
		else
		{
			if (IsObjectLoading(category))
			{
				arrayList.Add(resourceManager.GetString("CATEGORY_OBJECTLOADING"));
			}
			if (IsStandardDependencyResolution(category))
			{
				arrayList.Add(resourceManager.GetString("CATEGORY_STANDARDDEPENDENCYRESOLUTION"));
			}
			if (IsParsedDependencyResolution(category))
			{
				arrayList.Add(resourceManager.GetString("CATEGORY_PARSEDDEPENDENCYRESOLUTION"));
			}
			if (IsDiagramRefresh(category))
			{
				arrayList.Add(resourceManager.GetString("CATEGORY_DIAGRAMREFRESH"));
			}
			if (IsResolveExternalReferences(category))
			{
				arrayList.Add(resourceManager.GetString("CATEGORY_RESOLVEEXTERNALREFERENCES"));
			}
			// Custom flags count only when asked for, so a category holding only custom flags
			// gives an empty array when includeCustom is false.
			if (includeCustom)
			{
				if (IsCustom1(category))
				{
					arrayList.Add(resourceManager.GetString("CATEGORY_CUSTOM1"));
				}
				if (IsCustom2(category))
				{
					arrayList.Add(resourceManager.GetString("CATEGORY_CUSTOM2"));
				}
				if (IsCustom3(category))
				{
					arrayList.Add(resourceManager.GetString("CATEGORY_CUSTOM3"));
				}
			}
			// The default comparer sorts the localized strings, so the order can change with the
			// resource language. The None and All branches hold one entry and need no sort.
			arrayList.Sort();
		}
		// ToArray with typeof(string) builds a string array, so the as cast yields that array.
		return arrayList.ToArray(typeof(string)) as string[];
	}
}

using System;
using System.Text;
using System.Drawing;
using ZalriLio.DalbeBex.Engine;
using System.Collections.Generic;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Synchronization;

/// <summary>
/// A SummaryGroup that are used to group messages that relates to one database object.
/// </summary>
internal sealed class DatabaseObjectSummaryGroup : SummaryGroup
{
	private readonly IDatabaseObject m_DatabaseObject_t;

	public DatabaseObjectSummaryGroup(IDatabaseObject dbObject)
	{
		m_DatabaseObject_t = dbObject;
	}

	/// <summary>
	/// Gets whether the group relates to a database object.
	/// </summary>
	public new bool GetRegularFont()
	{
		// A group built with a null object is the catch-all for messages with no database object.
		return (m_DatabaseObject_t!=null);
	}

	/// <summary>
	/// Gets the group's title.
	/// </summary>
	public override string GroupTitle
	{
		get
		{
			StringBuilder myTitle = new StringBuilder();
			myTitle.Append(m_DatabaseObject_t != null ? m_DatabaseObject_t.FullyQualifiedName : "No object");
			// A left-to-right mark keeps the count suffix after the name when the name ends in
			// right-to-left characters.
			myTitle.Append('\x200E');
			// Singular and plural wording differ, so a count of one is special-cased; zero reads
			// "(0 items)".
			if (Count == 1)
			{
				myTitle.Append(" (1 item)");
			}
			else
			{
				myTitle.AppendFormat(" ({0} items)", Count);
			}
			return myTitle.ToString();
		}
	}

    /// <summary>
    /// Gets the image to display as the group's icon, typecast to an Image.
    /// </summary>
	public override Image Image
	{
		get
		{
			// The catch-all group has no icon; callers must handle a null image.
			if (m_DatabaseObject_t == null)
			{
				return null;
			}
			return ZalriLio.SQLToolsUI.Common.ObjectTypeHelper.GetImageForObjectType(m_DatabaseObject_t.ObjectType);
		}
	}
}

/// <summary>
/// A SummaryGroup that are used to group messages that relates to a modification ID.
/// </summary>
internal sealed class ModificationSummaryGroup : SummaryGroup
{
	private readonly string m_ModificationID;

	public ModificationSummaryGroup(string modificationID)
	{
		m_ModificationID = modificationID;
	}

	/// <summary>
	/// Gets the group's modification ID.
	/// </summary>
	public new string GetRegularFont()
	{
		return m_ModificationID;
	}

	/// <summary>
	/// Gets the group's title.
	/// </summary>
	public override string GroupTitle
	{
		get
		{
			return ActionPlanDisplay.LocalizeWithCount(m_ModificationID, Count);
		}
	}

	/// <summary>
	/// Gets the image to display as the group's icon, typecast to an Image.
	/// </summary>
	public override Image Image
	{
		get
		{
			return ActionPlanDisplay.FindImage(m_ModificationID);
		}
	}

}

/// <summary>
/// A collection of SummaryGroups
/// </summary>
internal sealed class SummaryGroupList : List<SummaryGroup>
{
	private readonly SummaryGroupBy m_GroupBy;


	/// <summary>
	/// Initializes a new instance of the SummaryGroupList class.
	/// </summary>
	/// <param name="messages">Messages to base the groups on.</param>
	/// <param name="groupBy">The grouping to use.</param>
	public SummaryGroupList(ICollection<Message> messages, SummaryGroupBy groupBy)
	{
		m_GroupBy = groupBy;
		switch (groupBy)
		{
			case SummaryGroupBy.Object: {
				// Messages without a database object all go to this single group, which is listed
				// first and only when it holds at least one message.
				DatabaseObjectSummaryGroup unknownDbObjectGroup = new DatabaseObjectSummaryGroup(null);
				// Object groups come out ordered by the shared database object comparer, so
				// objects it treats as equal share a group.
				var groups = new SortedDictionary<IDatabaseObject, DatabaseObjectSummaryGroup>(new UsefulFunctions.DatabaseObjectComparer());

				foreach (Message message in messages)
				{
					DatabaseObjectSummaryGroup group;
					if (message.DatabaseObject == null)
					{
						group = unknownDbObjectGroup;
					}
					else if (!groups.TryGetValue(message.DatabaseObject, out group))
					{
						group = new DatabaseObjectSummaryGroup(message.DatabaseObject);
						groups.Add(message.DatabaseObject, group);
					}
					group.Add(message);
				}
				if (unknownDbObjectGroup.Count > 0)
				{
					Add(unknownDbObjectGroup);
				}
				Capacity = Count + groups.Count;
				foreach (DatabaseObjectSummaryGroup group in groups.Values)
				{
					Add(group);
				}
				break;
				}

			case SummaryGroupBy.Modification: {
				// Now sort the messages into groups.
				var groups = new SortedDictionary<string, ModificationSummaryGroup>(StringComparer.CurrentCulture);
				foreach (Message message in messages)
				{
					string key = ActionPlanDisplay.Localize(message.MessageTypeID);
					ModificationSummaryGroup group;
					if (!groups.TryGetValue(key, out group))
					{
						group = new ModificationSummaryGroup(message.MessageTypeID);
						groups.Add(key, group);
					}
					group.Add(message);
				}
				Capacity = groups.Count;
				foreach (ModificationSummaryGroup group in groups.Values)
				{
					Add(group);
				}
				break;
			}

			case SummaryGroupBy.ModificationInOrder: {
				ModificationSummaryGroup currentGroup = null;
				// Upper bound: at most one group per message.
				Capacity = messages.Count;
				foreach (Message message in messages)
				{
					// Only consecutive runs with the same ID form a group, so one ID can appear in
					// several groups and message order is kept. For example, A, A, B, A gives
					// three groups: A(2), B(1), A(1).
					if (currentGroup == null || message.MessageTypeID != currentGroup.GetRegularFont())
					{
						if (currentGroup != null)
						{
							Add(currentGroup);
						}
						currentGroup = new ModificationSummaryGroup(message.MessageTypeID);
					}
					currentGroup.Add(message);
				}
				// The last run is still open after the loop and has to be added here; empty input
				// produces no groups.
				if (currentGroup != null && currentGroup.Count > 0)
				{
					Add(currentGroup);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Gets the title to use for this collection of SummaryGroups.
	/// </summary>
	/// <returns>The title.</returns>
	public string GetTitle()
	{
		var myTitle = new StringBuilder();
		switch (m_GroupBy)
		{
			case SummaryGroupBy.Object:
				myTitle.Append("All Objects");
				break;
			case SummaryGroupBy.Modification:
			case SummaryGroupBy.ModificationInOrder:
				myTitle.Append("All Modifications");
				break;
		}

		// The total is summed from the groups, so in Object mode it includes the catch-all group.
		var messageCount = 0;
		foreach (SummaryGroup group in this)
		{
			messageCount += group.Count;
		}

		if (messageCount == 1)
		{
			myTitle.Append(" (1 item)");
		}
		else
		{
			myTitle.AppendFormat(" ({0} items)", messageCount);
		}
		return myTitle.ToString();
	}
}

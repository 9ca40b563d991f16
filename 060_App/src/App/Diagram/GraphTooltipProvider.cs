using System;
using System.Drawing;
using System.Resources;
using App.Graph;

namespace App.Diagram
{
	/// <summary>
	/// Builds node and edge tooltip text from resource format strings.
	/// </summary>
	class GraphTooltipProvider : App.Graph.GraphTooltipProvider
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(GraphTooltipProvider));

		private const string Key_Tooltip_Node = "TOOLTIP_NODE";

		private const string Key_Tooltip_NodeUnresolved = "TOOLTIP_NODEUNRESOLVED";

		private const string Key_Tooltip_Dependency = "TOOLTIP_DEPENDENCY";

		private const string Key_Tooltip_DependencyTargetUnresolved = "TOOLTIP_DEPENDENCYTARGETUNRESOLVED";

		private const string Key_Tooltip_HiddenDependencies = "TOOLTIP_HIDDEN_DEPENDENCIES";

		public override string GetNodeTooltip(INode node, Point screenPoint, Point graphPoint)
		{
			// A node that is not an ObjectNode has no object text; null lets the panel's default
			// tooltip show instead.
			ObjectNode dep = node as ObjectNode;
			if (dep == null)
				return null;
			string label = String.Format(resourceManager.GetString(Key_Tooltip_Node), dep.TypeName, dep.QualifiedObjectName, dep.QualifiedDatabaseName);
			if (dep.HasHiddenDependencies)
			{
				// The node text is wrapped by the hidden-dependency format, which takes it as its
				// first argument.
				label = String.Format(resourceManager.GetString(Key_Tooltip_HiddenDependencies), label, dep.HiddenDependencyOtherObjectNames);
			}
			return label;
		}

		public override string GetEdgeTooltip(IEdge edge, int chainCount)
		{
			ObjectNode node1 = edge.SourceNode as ObjectNode;
			ObjectNode node2 = edge.TargetNode as ObjectNode;
			// A target that is not an ObjectNode has no object text, so the edge shows no hint.
			if (node2 == null)
				return null;
			// The dependency format takes six arguments: type, object name and database for the
			// source, then the same for the target.
			return String.Format(
					resourceManager.GetString(Key_Tooltip_Dependency),
					node1.ObjectType, node1.QualifiedObjectName, node1.QualifiedDatabaseName,
					node2.ObjectType, node2.QualifiedObjectName, node2.QualifiedDatabaseName);
		}

		public override string GetEmptySpaceTooltip(Point point)
		{
			return base.GetEmptySpaceTooltip(point);
		}
	}
}

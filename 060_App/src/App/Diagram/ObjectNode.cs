/*
 * Wraps a dependency-graph object, held in the node's Tag, as a diagram node. It derives what the
 * diagram shows for that object: display names qualified by server, database and owner, colors,
 * image, column lists, the SQL script and importance metrics. Most getters read through Object
 * without a null check, so Tag must hold an IDependencyObject. Name qualification and opaque
 * images are static switches, so changing one affects every node at once. CalculateImportance must
 * run before SetMaxImportance, and UpdateHiddenDependencies compares the object's dependencies
 * with the node's current edges.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZalriLio.DependencyViewer.Engine;
using App.Core;
using App.Dependencies;
using App.Graph;
using Dependencies;

namespace App.Diagram
{
	internal class ObjectNode : GraphNode
	{
		/// <summary>
		/// Custom colors start as the NoColorArgb marker, and BackgroundColor uses this value only
		/// once HasCustomBackgroundColor finds it differs from that marker.
		/// </summary>
		[Persister]
		public Color CustomBackgroundColor
		{
			get
			{
				return this.customBackgroundColor;
			}
			set
			{
				this.customBackgroundColor = value;
				this.MarkDirty();
			}
		}

		[Persister]
		public Color CustomForegroundColor
		{
			get
			{
				return this.customForegroundColor;
			}
			set
			{
				this.customForegroundColor = value;
				this.MarkDirty();
			}
		}

		[Persister]
		public Color SelectedBackgroundColor
		{
			get
			{
				return this.selectedBackgroundColor;
			}
			set
			{
				this.selectedBackgroundColor = value;
				this.MarkDirty();
			}
		}

		[Persister]
		public Color SelectedForegroundColor
		{
			get
			{
				return this.selectedForegroundColor;
			}
			set
			{
				this.selectedForegroundColor = value;
				this.MarkDirty();
			}
		}

		/// <summary>
		/// An external or unresolved node gets its type label from resources and the neutral gray
		/// instead of its database color.
		/// </summary>
		public bool IsExternal
		{
			get
			{
				return this.isExternal;
			}
			set
			{
				this.isExternal = value;
			}
		}

		public bool IsUnresolved
		{
			get
			{
				return this.isUnresolved;
			}
			set
			{
				this.isUnresolved = value;
			}
		}

		public object RenderInfo
		{
			get
			{
				return this.renderInfo;
			}
			set
			{
				this.renderInfo = value;
			}
		}

		public IDependencyObject Object
		{
			get { return Tag as IDependencyObject; }
		}

		/// <summary>
		/// Static, so switching it changes DatabaseName for every node, not just this one.
		/// </summary>
		public static bool QualifyDatabaseName
		{
			get
			{
				return ObjectNode.qualifyDatabaseName;
			}
			set
			{
				ObjectNode.qualifyDatabaseName = value;
			}
		}

		public static bool QualifyObjectName
		{
			get
			{
				return ObjectNode.qualifyObjectName;
			}
			set
			{
				ObjectNode.qualifyObjectName = value;
			}
		}

		public static bool NonTransparentImages
		{
			get
			{
				return ObjectNode.nonTransparentImages;
			}
			set
			{
				ObjectNode.nonTransparentImages = value;
			}
		}

		public string ServerName
		{
			get
			{
				if (Object.ServerName != null)
				{
					return Object.ServerName;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Joins server and database with a dot only when both are present: server "srv" and
		/// database "db" give "srv.db", a null server gives "db", and a null database gives "srv".
		/// </summary>
		public string QualifiedDatabaseName
		{
			get
			{
				string text = string.Empty;
				if (Object.ServerName != null)
				{
					text += Object.ServerName;
					if (Object.DatabaseName != null && text.Length > 0)
					{
						text += ".";
					}
				}
				if (Object.DatabaseName != null)
				{
					text += Object.DatabaseName;
				}
				return text;
			}
		}

		public string DatabaseName
		{
			get
			{
				if (ObjectNode.QualifyDatabaseName)
				{
					return QualifiedDatabaseName;
				}
				if (Object.DatabaseName != null)
				{
					return Object.DatabaseName;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Owner and short name are joined the same way as in QualifiedDatabaseName, so "dbo" and
		/// "Orders" give "dbo.Orders". Owner is read only when HasOwner is true.
		/// </summary>
		public string QualifiedObjectName
		{
			get
			{
				string text = string.Empty;
				if (Object.HasOwner)
				{
					text += Object.Owner;
					if (Object.ShortName != null && text.Length > 0)
					{
						text += ".";
					}
				}
				if (Object.ShortName != null)
				{
					text += Object.ShortName;
				}
				return text;
			}
		}

		/// <summary>
		/// Unlike FullyQualifiedName, this always inserts the dot, so an empty DatabaseName yields
		/// a name that starts with ".".
		/// </summary>
		public string QualifiedObjectNameWithDatabase
		{
			get
			{
				return DatabaseName + "." + QualifiedObjectName;
			}
		}

		public IServer Server
		{
			get
			{
				if (Object.Database == null)
				{
					return null;
				}
				return Object.Database.Server;
			}
		}

		public IDatabase Database
		{
			get
			{
				return Object.Database;
			}
		}

		public string ObjectName
		{
			get
			{
				if (ObjectNode.QualifyObjectName)
				{
					return QualifiedObjectName;
				}
				if (Object.ShortName != null)
				{
					return Object.ShortName;
				}
				return string.Empty;
			}
		}

		public string UnqualifiedObjectName
		{
			get
			{
				if (Object.ShortName != null)
				{
					return Object.ShortName;
				}
				return string.Empty;
			}
		}

		public string UnqualifiedDatabaseName
		{
			get
			{
				if (Object.DatabaseName != null)
				{
					return Object.DatabaseName;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Falls back to None when Object.Object is null, so TypeName and UpdateColumnInfo still
		/// get a value.
		/// </summary>
		public DependencyViewerObjectType ObjectType
		{
			get
			{
				if (Object.Object != null)
				{
					return Object.ObjectType;
				}
				return DependencyViewerObjectType.None;
			}
		}

		/// <summary>
		/// External takes precedence over unresolved, and only nodes that are neither get a label
		/// from their object type.
		/// </summary>
		public string TypeName
		{
			get
			{
				if (IsExternal)
				{
					return ExternalTypeName;
				}
				if (IsUnresolved)
				{
					return UnresolvedTypeName;
				}
				return ObjectTypeLabels.GetDependencyViewerLabel(ObjectType);
			}
		}

		public static string ExternalTypeName
		{
			get
			{
				return ObjectNode.Strings["External"];
			}
		}

		public static string ExternalTypeNamePlural
		{
			get
			{
				return ObjectNode.Strings["ExternalPlural"];
			}
		}

		public static string UnresolvedTypeName
		{
			get
			{
				return ObjectNode.Strings["Unresolved"];
			}
		}

		/// <summary>
		/// Joins the database part and the object part with a dot only when both are non-empty, so
		/// "srv.db" and "dbo.T" give "srv.db.dbo.T".
		/// </summary>
		public string FullyQualifiedName
		{
			get
			{
				string text = string.Empty;
				text += QualifiedDatabaseName;
				if (text.Length > 0 && QualifiedObjectName.Length > 0)
				{
					text += ".";
				}
				text += QualifiedObjectName;
				return text;
			}
		}

		public bool HasOwner
		{
			get
			{
				return Object.HasOwner;
			}
		}

		public string OwnerName
		{
			get
			{
				string empty = string.Empty;
				if (Object.HasOwner && Object.Owner != null)
				{
					empty = Object.Owner;
				}
				return empty;
			}
		}

		/// <summary>
		/// The color lives in the controller's ColorMap keyed by database, so every node of the
		/// same database shares it. Reading falls back to gray (200,200,200) when there is no
		/// project or database, or when the node is external or unresolved.
		/// </summary>
		public Color DatabaseColor
		{
			get
			{
				if (AppHost.Project != null && Database != null && !IsExternal && !IsUnresolved)
				{
					return AppHost.Project.Diagram.Controller.ColorMap[Database];
				}
				return Color.FromArgb(200, 200, 200);
			}
			// Setting the color on an external node throws. Without a project or database the
			// value is dropped silently, and an unresolved node with a database still writes its
			// database's entry.
			set
			{
				if (IsExternal)
				{
					throw new InvalidOperationException(ObjectNode.Strings["ErrorSettingDBColorOnExternalReference"]);
				}
				if (AppHost.Project != null && Database != null)
				{
					AppHost.Project.Diagram.Controller.ColorMap[Database] = value;
				}
			}
		}

		public Color DatabaseForegroundColor
		{
			get
			{
				return Color.Black;
			}
		}

		/// <summary>
		/// Setting true stores Magenta as a first custom color, because the flag is derived from
		/// the color itself. Setting false restores the marker.
		/// </summary>
		public bool HasCustomBackgroundColor
		{
			get
			{
				return this.customBackgroundColor.ToArgb() != ObjectNode.NoColorArgb;
			}
			set
			{
				if (value)
				{
					this.customBackgroundColor = Color.Magenta;
				}
				else
				{
					this.customBackgroundColor = Color.FromArgb(ObjectNode.NoColorArgb);
				}
				this.MarkDirty();
			}
		}

		public bool HasCustomForegroundColor
		{
			get
			{
				return this.customForegroundColor.ToArgb() != ObjectNode.NoColorArgb;
			}
			set
			{
				if (value)
				{
					this.customForegroundColor = Color.Magenta;
				}
				else
				{
					this.customForegroundColor = Color.FromArgb(ObjectNode.NoColorArgb);
				}
				this.MarkDirty();
			}
		}

		/// <summary>
		/// A custom color takes precedence over the shared database color.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				if (HasCustomBackgroundColor)
				{
					return CustomBackgroundColor;
				}
				return DatabaseColor;
			}
		}

		public Color ForegroundColor
		{
			get
			{
				if (HasCustomForegroundColor)
				{
					return CustomForegroundColor;
				}
				return DatabaseForegroundColor;
			}
		}

		/// <summary>
		/// With NonTransparentImages set, the node image is passed through WhiteOutTransparent
		/// before it is returned.
		/// </summary>
		public Image Image
		{
			get
			{
				if (ObjectNode.NonTransparentImages)
				{
					return ImageFilters.WhiteOutTransparent(null, DatabaseObjectImages.GetNodeImage(this));
				}
				return DatabaseObjectImages.GetNodeImage(this);
			}
		}

		public static bool IsGraphAnimating
		{
			get
			{
				return ObjectNode.isGraphAnimating;
			}
			set
			{
				ObjectNode.isGraphAnimating = value;
			}
		}

		public bool HasHiddenDependencies
		{
			get
			{
				return this.hasHiddenDependencies;
			}
			private set
			{
				this.hasHiddenDependencies = value;
			}
		}

		/// <summary>
		/// Folds short names through the ListFormat resource: the first name stands alone, and each
		/// later one is formatted with the text so far. Names A, B and C give
		/// ListFormat(ListFormat(A, B), C).
		/// </summary>
		public string HiddenDependencyOtherObjectNames
		{
			get
			{
				string text = string.Empty;
				foreach (object current in this.hiddenDependencyObjects)
				{
					IDependencyObject dependencyObject = (IDependencyObject)current;
					string shortName = dependencyObject.ShortName;
					if (text != string.Empty)
					{
						text = string.Format(ObjectNode.Strings["ListFormat"], text, shortName);
					}
					else
					{
						text = shortName;
					}
				}
				return text;
			}
		}

		/// <summary>
		/// Zero until CalculateImportance has built the metrics.
		/// </summary>
		public int Importance
		{
			get
			{
				if (this.metrics == null)
				{
					return 0;
				}
				return this.metrics.MarginSize;
			}
		}

		/// <summary>
		/// Stays zero after CalculateImportance until SetMaxImportance stores a value.
		/// </summary>
		public int MaxImportance
		{
			get
			{
				if (this.metrics == null)
				{
					return 0;
				}
				return this.metrics.ThicknessSize;
			}
		}

		public string ColumnNames
		{
			get
			{
				return this.columnNames;
			}
			private set
			{
				this.columnNames = value;
			}
		}

		public string ColumnTypes
		{
			get
			{
				return this.columnTypes;
			}
			private set
			{
				this.columnTypes = value;
			}
		}

		public string ColumnNamesAndTypes
		{
			get
			{
				return this.columnNamesAndTypes;
			}
			private set
			{
				this.columnNamesAndTypes = value;
			}
		}

		/// <summary>
		/// The first read of SqlScript, SqlScriptStatus or SqlScriptException loads the script
		/// through the current project's engine, so AppHost.Project must be set at that point. A
		/// null script reads as an empty string.
		/// </summary>
		public string SqlScript
		{
			get
			{
				if (!this.scriptLoaded)
				{
					this.LoadSqlScript(AppHost.Project.Diagram.Engine);
				}
				if (this.sqlScript == null)
				{
					return string.Empty;
				}
				return this.sqlScript;
			}
		}

		/// <summary>
		/// Maps the load result to a mode: a caught exception gives Extended, no script gives
		/// Alternate, and anything else gives Default.
		/// </summary>
		public GroupMode SqlScriptStatus
		{
			get
			{
				if (!this.scriptLoaded)
				{
					this.LoadSqlScript(AppHost.Project.Diagram.Engine);
				}
				if (this.sqlScriptException != null)
				{
					return GroupMode.Extended;
				}
				if (this.sqlScript == null)
				{
					return GroupMode.Alternate;
				}
				return GroupMode.Default;
			}
		}

		public Exception SqlScriptException
		{
			get
			{
				if (!this.scriptLoaded)
				{
					this.LoadSqlScript(AppHost.Project.Diagram.Engine);
				}
				return this.sqlScriptException;
			}
		}

		/// <summary>
		/// Holds the objects at the far end of hidden dependencies. UpdateHiddenDependencies
		/// refills it and HiddenDependencyOtherObjectNames reads it.
		/// </summary>
		private readonly ArrayList hiddenDependencyObjects = new ArrayList();

		private Color customBackgroundColor = Color.FromArgb(ObjectNode.NoColorArgb);

		private Color customForegroundColor = Color.FromArgb(ObjectNode.NoColorArgb);

		private Color selectedBackgroundColor = Color.DarkBlue;

		private Color selectedForegroundColor = Color.White;

		/// <summary>
		/// Marker ARGB meaning no custom color; a custom color whose ARGB equals it counts as
		/// unset.
		/// </summary>
		private static readonly int NoColorArgb = Color.FromArgb(1, 2, 3, 4).ToArgb();

		public static readonly Color BlackColor = Color.Black;

		private static readonly ResourceStrings Strings = AppHost.CreateResourceStrings("Diagram.ObjectNode");

		/// <summary>
		/// Set before the load is attempted, so the lazy getters do not retry a failed load.
		/// </summary>
		private bool scriptLoaded;

		private NodeMetrics metrics;

		private string sqlScript;

		private Exception sqlScriptException;

		private bool isExternal;

		private bool isUnresolved;

		private object renderInfo;

		private static bool qualifyDatabaseName = false;

		private static bool qualifyObjectName = false;

		private static bool nonTransparentImages = false;

		private static bool isGraphAnimating;

		private bool hasHiddenDependencies;

		private string columnNames = string.Empty;

		private string columnTypes = string.Empty;

		private string columnNamesAndTypes = string.Empty;

		/// <summary>
		/// Counts incoming dependencies that pass the filter and have no edge on this node, or,
		/// with visibleEdgesOnly, only an invisible edge. A null filter accepts every dependency.
		/// The source is added to collected only when both exist, but a dependency with a null
		/// source still counts.
		/// </summary>
		public int CollectIncomingDependencies(DependencyFilter filter, bool visibleEdgesOnly, IList collected)
		{
			int num = 0;
			foreach (IDependency current in Object.IncomingDependencies)
			{
				if (!this.IsShownAsEdge(current, false, visibleEdgesOnly) && (filter == null || filter(current)))
				{
					if (collected != null && current.Source != null)
					{
						collected.Add(current.Source);
					}
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Mirrors CollectIncomingDependencies for outgoing dependencies, collecting their targets
		/// instead of sources.
		/// </summary>
		public int CollectOutgoingDependencies(DependencyFilter filter, bool visibleEdgesOnly, IList collected)
		{
			int num = 0;
			foreach (IDependency current in Object.OutgoingDependencies)
			{
				if (!this.IsShownAsEdge(current, true, visibleEdgesOnly) && (filter == null || filter(current)))
				{
					if (collected != null && current.Target != null)
					{
						collected.Add(current.Target);
					}
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Both directions append to the same collected list, incoming objects first.
		/// </summary>
		private int CountHiddenDependencies(DependencyFilter filter, bool visibleEdgesOnly, out int incomingCount, out int outgoingCount, IList collected)
		{
			incomingCount = CollectIncomingDependencies(filter, visibleEdgesOnly, collected);
			outgoingCount = CollectOutgoingDependencies(filter, visibleEdgesOnly, collected);
			return incomingCount + outgoingCount;
		}

		/// <summary>
		/// Passing visibleEdgesOnly as true means a dependency whose edge exists but is invisible
		/// still counts as hidden.
		/// </summary>
		public void UpdateHiddenDependencies(DependencyFilter filter)
		{
			hiddenDependencyObjects.Clear();
			int incomingCount;
			int outgoingCount;
			int hiddenCount = CountHiddenDependencies(filter, true, out incomingCount, out outgoingCount, hiddenDependencyObjects);
			HasHiddenDependencies = (hiddenCount > 0);
		}

		/// <summary>
		/// Scans both the incoming and outgoing edge lists for an edge whose Tag is this exact
		/// dependency. With visibleEdgesOnly, a matching edge that is invisible does not count.
		/// </summary>
		private bool IsShownAsEdge(IDependency dependency, bool outgoing, bool visibleEdgesOnly)
		{
			IEnumerator enumerator = IncomingEdges.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IEdge edge = (IEdge)enumerator.Current;
					if (edge.Tag as IDependency == dependency && (!visibleEdgesOnly || edge.IsVisible))
					{
						return true;
					}
				}
			}
			finally
			{
				// Each enumerator is disposed even when a match returns early.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			enumerator = OutgoingEdges.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IEdge edge = (IEdge)enumerator.Current;
					if (edge.Tag as IDependency == dependency && (!visibleEdgesOnly || edge.IsVisible))
					{
						return true;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds three parallel texts with one CRLF-separated line per field, for tables, views
		/// and user-defined types (through the type's TypeTable). Any other object type, or a
		/// missing field source, leaves all three empty.
		/// </summary>
		public void UpdateColumnInfo()
		{
			string columnNames = string.Empty;
			string columnTypes = string.Empty;
			string columnNamesAndTypes = string.Empty;
			if (this.ObjectType == DependencyViewerObjectType.Table || this.ObjectType == DependencyViewerObjectType.View || this.ObjectType == DependencyViewerObjectType.UserDefinedType)
			{
				ZalriLio.DalbeBex.Engine.ViewTableSuperClass viewTableSuperClass = null;
				if (this.ObjectType == DependencyViewerObjectType.Table)
				{
					viewTableSuperClass = (this.Object.Object.Wrapped as ZalriLio.DalbeBex.Engine.ViewTableSuperClass);
				}
				else
				{
					if (this.ObjectType == DependencyViewerObjectType.View)
					{
						viewTableSuperClass = (this.Object.Object.Wrapped as ZalriLio.DalbeBex.Engine.ViewTableSuperClass);
					}
					else
					{
						if (this.ObjectType == DependencyViewerObjectType.UserDefinedType)
						{
							ZalriLio.DalbeBex.Engine.UserDefinedType userDefinedType = this.Object.Object.Wrapped as ZalriLio.DalbeBex.Engine.UserDefinedType;
							if (userDefinedType != null)
							{
								viewTableSuperClass = userDefinedType.TypeTable;
							}
						}
					}
				}
				if (viewTableSuperClass != null)
				{
					foreach (ZalriLio.DalbeBex.Engine.Field field in viewTableSuperClass.Fields)
					{
						string name = field.Name;
						string typeText;
						// Fields whose SqlType passes HasArrayLength show a length. Because
						// GetElementSize returns 1, a field with DefinedSize 50 shows as
						// ColumnTypeArray(type, 50).
						if (field.DefinedSize > 1 && this.HasArrayLength(field))
						{
							typeText = string.Format(ObjectNode.Strings["ColumnTypeArray"], field.TypeName, field.DefinedSize / this.GetElementSize(field));
						}
						else
						{
							typeText = field.TypeName;
						}
						// The separator goes before every field except the one that is Fields[0],
						// so the texts never begin or end with a line break.
						if ((object)field != viewTableSuperClass.Fields[0])
						{
							columnNames += "\r\n";
							columnTypes += "\r\n";
							columnNamesAndTypes += "\r\n";
						}
						columnNames += name;
						columnTypes += typeText;
						columnNamesAndTypes += string.Format(ObjectNode.Strings["ColumnNameAndType"], name, typeText);
					}
				}
			}
			this.ColumnNames = columnNames;
			this.ColumnTypes = columnTypes;
			this.ColumnNamesAndTypes = columnNamesAndTypes;
		}

		/// <summary>
		/// Compares the numeric SqlType with fixed values and ranges; only fields that match get an
		/// array length.
		/// </summary>
		private bool HasArrayLength(ZalriLio.DalbeBex.Engine.Field field)
		{
			int sqlType = (int)field.SqlType;
			return sqlType == 2 || (sqlType >= 4 && sqlType <= 6) || (sqlType >= 23 && sqlType <= 24);
		}

		private int GetElementSize(ZalriLio.DalbeBex.Engine.Field field)
		{
			return 1;
		}

		/// <summary>
		/// Order matters: column info and the script are refreshed first, then the metrics are
		/// rebuilt from scratch, which resets ThicknessSize to 0 until SetMaxImportance. Spacing
		/// and Limit hold direct counts, while Inset and Step hold transitive ones.
		/// </summary>
		public void CalculateImportance(DependencyViewerEngine engine)
		{
			this.UpdateColumnInfo();
			this.LoadSqlScript(engine);
			this.metrics = new NodeMetrics();
			this.metrics.SpacingSize = this.Object.IncomingDependencies.Count;
			this.metrics.LimitSize = this.Object.OutgoingDependencies.Count;
			ArrayList arrayList = new ArrayList();
			this.metrics.InsetSize = this.CountReachableDependencies(this.Object, true, arrayList);
			// Clears the visited list so the outgoing walk is not cut short by objects already
			// seen in the incoming walk.
			arrayList.Clear();
			this.metrics.StepSize = this.CountReachableDependencies(this.Object, false, arrayList);
			this.metrics.ThicknessSize = 0;
			// Importance is floor(log2(InsetSize)) raised to at least 1, plus 1. InsetSize 8 gives
			// 3 and then 4, and InsetSize 3 gives 1 and then 2.
			this.metrics.MarginSize = Math.Max(1, (int)Math.Log((double)this.metrics.InsetSize, 2.0));
			this.metrics.MarginSize++;
		}

		/// <summary>
		/// Walks depth-first in one direction and sums the dependency count of each object reached,
		/// with visited guarding against cycles. It counts entries, not distinct objects: if A has
		/// incoming dependencies from B and C, and B has one from C, the total from A is 2 + 1 + 0
		/// = 3.
		/// </summary>
		private int CountReachableDependencies(IDependencyObject dependencyObject, bool incoming, IList visited)
		{
			if (visited.Contains(dependencyObject))
			{
				return 0;
			}
			visited.Add(dependencyObject);
			DependencyCollection dependencies;
			if (incoming)
			{
				dependencies = dependencyObject.IncomingDependencies;
			}
			else
			{
				dependencies = dependencyObject.OutgoingDependencies;
			}
			int num = 0;
			num += dependencies.Count;
			foreach (IDependency dependency in dependencies)
			{
				IDependencyObject other;
				if (incoming)
				{
					other = dependency.Source;
				}
				else
				{
					other = dependency.Target;
				}
				if (other != null && !visited.Contains(other))
				{
					num += this.CountReachableDependencies(other, incoming, visited);
				}
			}
			return num;
		}

		/// <summary>
		/// Throws if CalculateImportance has not yet created the metrics.
		/// </summary>
		public void SetMaxImportance(int maxImportance)
		{
			if (this.metrics == null)
			{
				throw new InvalidOperationException();
			}
			this.metrics.ThicknessSize = maxImportance;
		}

		/// <summary>
		/// Only ObjectEncryptedException is captured. A null engine leaves sqlScript as it was.
		/// </summary>
		private void LoadSqlScript(DependencyViewerEngine engine)
		{
			this.scriptLoaded = true;
			this.sqlScriptException = null;
			try
			{
				if (engine != null)
				{
					this.sqlScript = engine.ScriptFactory.FormatName(this.Object);
				}
			}
			catch (ObjectEncryptedException exception)
			{
				this.sqlScriptException = exception;
				this.sqlScript = null;
			}
		}

		/// <summary>
		/// Writes a header line followed by the proxy's debug info. Any failure, including Object
		/// not being a DatabaseObjectProxy, is written as an error line instead, and a failure
		/// while writing that line is swallowed.
		/// </summary>
		internal void DumpDetails(StringBuilder builder)
		{
			try
			{
				builder.AppendFormat("{0} {1}\r\n", GetType().Name, this.FullyQualifiedName);
				((DatabaseObjectProxy)this.Object).AppendDebugInfo(builder);
			}
			catch (Exception ex)
			{
				try
				{
					builder.AppendFormat("*** Error dumping object ***\r\n\r\n{0}\r\n\r\n", ex.Message);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Called by every color setter; it does nothing when no project is open.
		/// </summary>
		private void MarkDirty()
		{
			if (AppHost.Project != null)
			{
				AppHost.Project.Diagram.Controller.IsDirty = true;
			}
		}
	}
}

/*
 * Models one edge of the dependency graph between a source and a target object. An edge can start
 * out knowing only system object ids or a target name, and becomes resolved when SetSource or
 * SetTarget attach objects. Each side can be attached only once; attaching adds the edge to that
 * object's outgoing or incoming list and raises SourceResolved or TargetResolved. Name and id
 * properties prefer the attached objects and fall back to stored values. Flags accumulate where
 * the edge was found, and WriteXml and the XmlReader constructor round-trip the stored state in
 * one fixed element order.
 */
using System;
using System.Xml;
using ZalriLio.DependencyViewer.Engine;

namespace Dependencies
{
    /// <summary>
    /// Ordering and identity are separate: CompareTo orders by names, while IsSameDependency
    /// compares attached objects or system object ids.
    /// </summary>
    internal class Dependency : IComparable<IDependency>, IComparable, IHasDependencyId, Compression.IXmlExportable, IDependency
    {
        /// <summary>
        /// Graph-wide id of this edge, drawn from ObjectIdSequence at construction or read back
        /// from XML.
        /// </summary>
        public long DependencyViewerID
        {
            get
            {
                return this.dependencyViewerId;
            }
        }

        /// <summary>
        /// Subscribers live in this instance's synchronized EventHandlerSet under a static key that
        /// only names the event.
        /// </summary>
        public event EventHandler SourceResolved
        {
            add
            {
                this.eventHandlers.AddHandler(Dependency.SourceResolvedKey, value);
            }
            remove
            {
                this.eventHandlers.RemoveHandler(Dependency.SourceResolvedKey, value);
            }
        }

        public event EventHandler TargetResolved
        {
            add
            {
                this.eventHandlers.AddHandler(Dependency.TargetResolvedKey, value);
            }
            remove
            {
                this.eventHandlers.RemoveHandler(Dependency.TargetResolvedKey, value);
            }
        }

        public DependencyFlags Flags
        {
            get
            {
                return this.flags;
            }
            private set
            {
                this.flags = value;
            }
        }

        /// <summary>
        /// The attached object's qualified name wins; otherwise the name read from XML, which only
        /// the XmlReader constructor assigns.
        /// </summary>
        public ObjectName SourceName
        {
            get
            {
                if (Source != null)
                {
                    return Source.QualifiedName;
                }
                return this.sourceName;
            }
        }

        /// <summary>
        /// Falls back to the name given to the constructor or read from XML when no target is
        /// attached.
        /// </summary>
        public ObjectName TargetName
        {
            get
            {
                if (Target != null)
                {
                    return Target.QualifiedName;
                }
                return this.targetName;
            }
        }

        public bool HasSourceSysObjectID
        {
            get
            {
                return this.hasSourceSysObjectId;
            }
        }

        public bool HasTargetSysObjectID
        {
            get
            {
                return this.hasTargetSysObjectId;
            }
        }

        public int SourceSysObjectID
        {
            get
            {
                return this.sourceSysObjectId;
            }
        }

        public int TargetSysObjectID
        {
            get
            {
                return this.targetSysObjectId;
            }
        }

        /// <summary>
        /// An attached UnresolvedReference still counts as unresolved, so Source can be non-null
        /// while this is false.
        /// </summary>
        public bool IsSourceResolved
        {
            get
            {
                return Source != null && !(Source is UnresolvedReference);
            }
        }

        public bool IsTargetResolved
        {
            get
            {
                return Target != null && !(Target is UnresolvedReference);
            }
        }

        public bool IsCompletelyUnresolved
        {
            get
            {
                return !IsSourceResolved && !IsTargetResolved;
            }
        }

        /// <summary>
        /// True when exactly one side is resolved.
        /// </summary>
        public bool IsPartiallyResolved
        {
            get
            {
                return (IsSourceResolved && !IsTargetResolved) || (!IsSourceResolved && IsTargetResolved);
            }
        }

        public bool IsFullyResolved
        {
            get
            {
                return IsSourceResolved && IsTargetResolved;
            }
        }

        /// <summary>
        /// Requires the same server and, after ObjectName.QualifyWith combines the target name with
        /// the source name, database names equal ignoring case. Exactly one of
        /// IsInternalDependency, IsInterDatabaseDependency and IsInterServerDependency is true for
        /// any edge.
        /// </summary>
        public bool IsInternalDependency
        {
            get
            {
                ObjectName target = ObjectName.QualifyWith(SourceName, TargetName);
                return !IsInterServerDependency && string.Equals(SourceName.Database, target.Database, StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsInterDatabaseDependency
        {
            get
            {
                return !IsInterServerDependency && !IsInternalDependency;
            }
        }

        public bool IsInterServerDependency
        {
            get
            {
                ObjectName target = ObjectName.QualifyWith(SourceName, TargetName);
                return !string.Equals(SourceName.Server, target.Server, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// An attached source always supplies an id; without one, only an id loaded from XML
        /// counts.
        /// </summary>
        public bool HasSourceDependencyViewerID
        {
            get
            {
                return Source != null || this.hasSourceDependencyViewerId;
            }
        }

        public long SourceDependencyViewerID
        {
            get
            {
                if (Source != null)
                {
                    return Source.DependencyViewerID;
                }
                return this.sourceDependencyViewerId;
            }
        }

        public bool HasTargetDependencyViewerID
        {
            get
            {
                return Target != null || this.hasTargetDependencyViewerId;
            }
        }

        public long TargetDependencyViewerID
        {
            get
            {
                if (Target != null)
                {
                    return Target.DependencyViewerID;
                }
                return this.targetDependencyViewerId;
            }
        }

        public IDependencyObject Source
        {
            get
            {
                return this.source;
            }
            private set
            {
                this.source = value;
            }
        }

        public IDependencyObject Target
        {
            get
            {
                return this.target;
            }
            private set
            {
                this.target = value;
            }
        }

        /// <summary>
        /// Every constructor except the XML one chains here to draw a fresh id; the database
        /// argument is not stored.
        /// </summary>
        private Dependency(IDatabase database)
        {
            dependencyViewerId = ObjectIdSequence.Next();
        }

        /// <summary>
        /// Neither side is attached; SetSource and SetTarget resolve the edge later.
        /// </summary>
        internal Dependency(IDatabase database, int sourceId, ObjectName targetName) : this(database)
        {
            sourceSysObjectId = sourceId;
            hasSourceSysObjectId = true;
            this.targetName = targetName;
        }

        internal Dependency(IDatabase database, int sourceId, int targetId) : this(database)
        {
            sourceSysObjectId = sourceId;
            targetSysObjectId = targetId;
            hasSourceSysObjectId = true;
            hasTargetSysObjectId = true;
        }

        /// <summary>
        /// Attaches both sides at once, so the edge enters their dependency lists; the resolved
        /// events fire, but no handler can be subscribed yet. A null argument leaves that side open
        /// for a later SetSource or SetTarget. System object ids are copied from wrapped objects
        /// implementing ISysobjectIdentifiable.
        /// </summary>
        internal Dependency(IDatabase database, IDependencyObject source, IDependencyObject target) : this(database)
        {
            SetSource(source);
            SetTarget(target);
            if (source != null && source.Object != null && source.Object.Wrapped != null)
            {
                ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable sysobjectIdentifiable = source.Object.Wrapped as ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable;
                if (sysobjectIdentifiable != null)
                {
                    sourceSysObjectId = sysobjectIdentifiable.SysobjectID;
                    hasSourceSysObjectId = true;
                }
            }
            if (target != null && target.Object != null && target.Object.Wrapped != null)
            {
                ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable sysobjectIdentifiable2 = target.Object.Wrapped as ZalriLio.DalbeBex.Engine.ISysobjectIdentifiable;
                if (sysobjectIdentifiable2 != null)
                {
                    targetSysObjectId = sysobjectIdentifiable2.SysobjectID;
                    hasTargetSysObjectId = true;
                }
            }
        }

        /// <summary>
        /// Reads elements in exactly the order WriteXml writes them, because ReadElementString
        /// consumes them in sequence; reordering either side breaks loading. The id comes from the
        /// XML rather than the sequence, and EnsureAtLeast is told about it. Source and Target stay
        /// null, so the loaded names and ids answer until objects are attached.
        /// </summary>
        internal Dependency(IDatabase database, XmlReader reader)
        {
            reader.ReadStartElement("Dependency");
            this.dependencyViewerId = Int64.Parse(reader.ReadElementString("DependencyViewerID"));
            ObjectIdSequence.EnsureAtLeast(DependencyViewerID);
            // Enum.Parse reads back whatever text Flags.ToString wrote.
            this.Flags = (DependencyFlags)Enum.Parse(typeof(DependencyFlags), reader.ReadElementString("Flags"));
            if (Boolean.Parse(reader.ReadElementString("HasSourceName")))
            {
                reader.ReadStartElement("SourceName");
                this.sourceName = new ObjectName(reader);
                reader.ReadEndElement();
            }
            if (Boolean.Parse(reader.ReadElementString("HasTargetName")))
            {
                reader.ReadStartElement("TargetName");
                this.targetName = new ObjectName(reader);
                reader.ReadEndElement();
            }
            this.hasSourceSysObjectId = Boolean.Parse(reader.ReadElementString("HasSourceSysObjectID"));
            if (HasSourceSysObjectID)
            {
                this.sourceSysObjectId = int.Parse(reader.ReadElementString("SourceSysObjectID"));
            }
            this.hasTargetSysObjectId = Boolean.Parse(reader.ReadElementString("HasTargetSysObjectID"));
            if (HasTargetSysObjectID)
            {
                this.targetSysObjectId = int.Parse(reader.ReadElementString("TargetSysObjectID"));
            }
            this.hasSourceDependencyViewerId = Boolean.Parse(reader.ReadElementString("HasSourceDependencyViewerID"));
            if (this.hasSourceDependencyViewerId)
            {
                this.sourceDependencyViewerId = Int64.Parse(reader.ReadElementString("SourceDependencyViewerID"));
            }
            this.hasTargetDependencyViewerId = Boolean.Parse(reader.ReadElementString("HasTargetDependencyViewerID"));
            if (this.hasTargetDependencyViewerId)
            {
                this.targetDependencyViewerId = Int64.Parse(reader.ReadElementString("TargetDependencyViewerID"));
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the stored name fields, not names of attached objects. The source and target
        /// ids come from the properties, so an attached side's object id is saved and survives a
        /// reload without the object.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Dependency");
            writer.WriteElementString("DependencyViewerID", DependencyViewerID.ToString());
            writer.WriteElementString("Flags", Flags.ToString());
            writer.WriteElementString("HasSourceName", (sourceName != null).ToString());
            if (sourceName != null)
            {
                writer.WriteStartElement("SourceName");
                ((Compression.IXmlExportable)sourceName).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteElementString("HasTargetName", (targetName != null).ToString());
            if (targetName != null)
            {
                writer.WriteStartElement("TargetName");
                ((Compression.IXmlExportable)targetName).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteElementString("HasSourceSysObjectID", HasSourceSysObjectID.ToString());
            if (HasSourceSysObjectID)
            {
                writer.WriteElementString("SourceSysObjectID", SourceSysObjectID.ToString());
            }
            writer.WriteElementString("HasTargetSysObjectID", HasTargetSysObjectID.ToString());
            if (HasTargetSysObjectID)
            {
                writer.WriteElementString("TargetSysObjectID", TargetSysObjectID.ToString());
            }
            writer.WriteElementString("HasSourceDependencyViewerID", HasSourceDependencyViewerID.ToString());
            if (HasSourceDependencyViewerID)
            {
                writer.WriteElementString("SourceDependencyViewerID", SourceDependencyViewerID.ToString());
            }
            writer.WriteElementString("HasTargetDependencyViewerID", HasTargetDependencyViewerID.ToString());
            if (HasTargetDependencyViewerID)
            {
                writer.WriteElementString("TargetDependencyViewerID", TargetDependencyViewerID.ToString());
            }
            writer.WriteEndElement();
        }

        public string ToText()
        {
            return Compression.KeyFormatter.SerializeToString(this);
        }

        /// <summary>
        /// Orders by the source and target Name values joined into one string and compared
        /// culture-sensitively; a missing name counts as empty. Joined strings can tie: source "A"
        /// with target "BC" equals source "AB" with target "C".
        /// </summary>
        public int CompareTo(IDependency other)
        {
            return (Dependency.GetNameOrEmpty(SourceName) + Dependency.GetNameOrEmpty(TargetName)).CompareTo(Dependency.GetNameOrEmpty(other.SourceName) + Dependency.GetNameOrEmpty(other.TargetName));
        }

        /// <summary>
        /// Anything that is not an IDependency is passed on as null.
        /// </summary>
        public int CompareTo(Object o)
        {
            IDependency dependency = o as IDependency;
            return CompareTo(dependency);
        }

        /// <summary>
        /// Each side must be attached on both edges or on neither. With all four attached, sides
        /// compare by reference. Otherwise an attached side compares by reference and an open side
        /// by system object id, so two edges with no objects and source/target ids 5/7 match.
        /// </summary>
        public bool IsSameDependency(Dependency other)
        {
            if (other == null)
            {
                return false;
            }
            IDependencyObject source = Source;
            IDependencyObject source2 = other.Source;
            IDependencyObject target = Target;
            IDependencyObject target2 = other.Target;
            if ((source == null && source2 != null) || (source != null && source2 == null) || (target == null && target2 != null) || (target != null && target2 == null))
            {
                return false;
            }
            if (source != null && source2 != null && target != null && target2 != null)
            {
                return source == source2 && target == target2;
            }
            return (source != null ? source == source2 : SourceSysObjectID == other.SourceSysObjectID) && (target != null ? target == target2 : TargetSysObjectID == other.TargetSysObjectID);
        }

        public override string ToString()
        {
            if (Source != null && Target != null && Source.ServerQualifiedName != null && Target.ServerQualifiedName != null)
            {
                return string.Format("{0} -> {1}", Source.ServerQualifiedName, Target.ServerQualifiedName);
            }
            return base.ToString();
        }

        /// <summary>
        /// The first report from sysdepends sets ExistsInSysDepends; when
        /// DependencyFlagChecks.HasFlagOne is true for the current flags,
        /// AppearsDuplicatedInSysDepends is set instead.
        /// </summary>
        internal void MarkExistsInSysDepends()
        {
            if (DependencyFlagChecks.HasFlagOne(Flags))
            {
                Flags |= DependencyFlags.AppearsDuplicatedInSysDepends;
                return;
            }
            Flags |= DependencyFlags.ExistsInSysDepends;
        }

        internal void MarkExistsInOtherSystemTable()
        {
            Flags |= DependencyFlags.ExistsInOtherSystemTable;
        }

        internal void MarkFoundByParser()
        {
            Flags |= DependencyFlags.FoundByParser;
        }

        /// <summary>
        /// The first non-null source wins and later calls are ignored, while a null argument leaves
        /// the side open. The edge enters the source's outgoing dependencies before SourceResolved
        /// fires, so handlers already find it there.
        /// </summary>
        internal void SetSource(IDependencyObject dependencyObject)
        {
            if (Source != null)
            {
                return;
            }
            Source = dependencyObject;
            if (Source != null)
            {
                Source.OutgoingDependencies.AddChecked(this);
                RaiseSourceResolved();
            }
        }

        /// <summary>
        /// Same once-only rule as SetSource, registering in the target's incoming dependencies
        /// before TargetResolved fires.
        /// </summary>
        internal void SetTarget(IDependencyObject dependencyObject)
        {
            if (Target != null)
            {
                return;
            }
            Target = dependencyObject;
            if (Target != null)
            {
                Target.IncomingDependencies.AddChecked(this);
                RaiseTargetResolved();
            }
        }

        private static string GetNameOrEmpty(ObjectName name)
        {
            if (name != null)
            {
                return name.Name;
            }
            return string.Empty;
        }

        private void RaiseSourceResolved()
        {
            eventHandlers.Fire(Dependency.SourceResolvedKey, this, EventArgs.Empty);
        }

        private void RaiseTargetResolved()
        {
            eventHandlers.Fire(Dependency.TargetResolvedKey, this, EventArgs.Empty);
        }

        /// <summary>
        /// Element names of the XML form, matching the literals used by WriteXml and the XmlReader
        /// constructor.
        /// </summary>
        private const string DependencyElement = "Dependency";

        private const string DependencyViewerIdElement = "DependencyViewerID";

        private const string FlagsElement = "Flags";

        private const string HasSourceNameElement = "HasSourceName";

        private const string SourceNameElement = "SourceName";

        private const string HasTargetNameElement = "HasTargetName";

        private const string TargetNameElement = "TargetName";

        private const string HasSourceSysObjectIdElement = "HasSourceSysObjectID";

        private const string SourceSysObjectIdElement = "SourceSysObjectID";

        private const string HasTargetSysObjectIdElement = "HasTargetSysObjectID";

        private const string TargetSysObjectIdElement = "TargetSysObjectID";

        private const string HasSourceDependencyViewerIdElement = "HasSourceDependencyViewerID";

        private const string SourceDependencyViewerIdElement = "SourceDependencyViewerID";

        private const string HasTargetDependencyViewerIdElement = "HasTargetDependencyViewerID";

        private const string TargetDependencyViewerIdElement = "TargetDependencyViewerID";

        /// <summary>
        /// One key object per event, shared by all instances, to look up handlers in eventHandlers.
        /// </summary>
        protected static readonly object SourceResolvedKey = new object();

        protected static readonly object TargetResolvedKey = new object();

        private readonly ZalriLio.Util.EventHandlerSet eventHandlers = ZalriLio.Util.EventHandlerSet.Synchronized(new ZalriLio.Util.EventHandlerSet());

        /// <summary>
        /// Values loaded from XML, used only while the matching side has no attached object.
        /// </summary>
        private readonly bool hasSourceDependencyViewerId;

        private readonly bool hasTargetDependencyViewerId;

        private readonly long sourceDependencyViewerId;

        private readonly ObjectName sourceName;

        private readonly long targetDependencyViewerId;

        private readonly ObjectName targetName;

        private readonly long dependencyViewerId;

        /// <summary>
        /// Changed only by the XML constructor and by the Mark methods, which only OR flags in, so
        /// no flag is ever cleared.
        /// </summary>
        private DependencyFlags flags;

        /// <summary>
        /// The Has fields say whether the matching system object id holds a real value, since an
        /// unset id also reads as zero.
        /// </summary>
        private readonly bool hasSourceSysObjectId;

        private readonly bool hasTargetSysObjectId;

        private readonly int sourceSysObjectId;

        private readonly int targetSysObjectId;

        /// <summary>
        /// Each is assigned at most once, through SetSource or SetTarget.
        /// </summary>
        private IDependencyObject source;

        private IDependencyObject target;
    }
}

/*
 * Models a view: its query text, validity, constraints, object-view details and edition flags. The
 * text is not held on the view; QueryID indexes the database's ViewTextStore, and Query fetches
 * the text on each read. String properties read null as empty, and the nullable flags fall back to
 * fixed defaults, so every property returns a value. MakeReadOnly freezes the index, foreign key
 * and check constraints.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class View : TableObjectWithPrivileges, IView
    {
        private string m_Comment;
        private string m_ObjectIdentifier;
        private string m_Type;
        private string m_TypeOwner;
        private string m_SuperViewName;
        private ViewBequeathMode? m_Bequeath;
        private bool? m_Editionable;
        private bool? m_Editioning;

                internal View(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        { }

                /// <summary>
                /// Callers can only set this; the private getter lets only Query read the id.
                /// </summary>
                internal int QueryID { private get; set; }

                public string Query { get { return Database.ViewTextStore.GetText(QueryID); } }
        public bool Valid { get; internal set; }

                /// <summary>
                /// Index and foreign key constraints are unordered DatabaseObjectCollections
                /// exposed as KeyedCollection, while check constraints keep an ordered collection
                /// as on Table.
                /// </summary>
                private readonly DatabaseObjectCollection<IIndexConstraint> m_IndexConstraints =
            new DatabaseObjectCollection<IIndexConstraint>();

        public KeyedCollection<IIndexConstraint> IndexConstraints
        {
            get { return m_IndexConstraints; }
        }

        private readonly DatabaseObjectCollection<IForeignKeyConstraint> m_FkConstraints =
            new DatabaseObjectCollection<IForeignKeyConstraint>();

        public KeyedCollection<IForeignKeyConstraint> ForeignKeyConstraints
        {
            get { return m_FkConstraints; }
        }

        private readonly OrderedDatabaseObjectCollection<ICheckConstraint> m_CheckConstraints =
            new OrderedDatabaseObjectCollection<ICheckConstraint>();

        public OrderedDatabaseObjectCollection<ICheckConstraint> CheckConstraints
        {
            get { return m_CheckConstraints; }
        }

        /// <summary>
        /// Null until set internally.
        /// </summary>
        public IViewConstraint SubQueryRestriction { get; internal set; }

        IKeyedCollection<IIndexConstraint> IHasConstraints.IndexConstraints
        {
            get { return this.IndexConstraints; }
        }

        IKeyedCollection<IForeignKeyConstraint> IHasConstraints.ForeignKeyConstraints
        {
            get { return this.ForeignKeyConstraints; }
        }

        IKeyedCollection<ICheckConstraint> IHasConstraints.CheckConstraints
        {
            get { return this.CheckConstraints; }
        }

        public string Comment
        {
            get
            {
                // Null reads as empty, as with the other string properties below.
                return m_Comment ?? string.Empty;
            }
            set
            {
                m_Comment = value;
            }
        }

        public string ObjectIdentifier
        {
            get { return m_ObjectIdentifier ?? string.Empty; }
            set { m_ObjectIdentifier = value; }
        }

        public string Type
        {
            get { return m_Type ?? string.Empty; }
            set { m_Type = value; }
        }

        public string TypeOwner
        {
            get { return m_TypeOwner ?? string.Empty; }
            set { m_TypeOwner = value; }
        }

        public string SuperViewName
        {
            get { return m_SuperViewName ?? string.Empty; }
            set { m_SuperViewName = value; }
        }

        public ViewBequeathMode Bequeath
        {
            // If never set, reads as the enum's zero value through GetValueOrDefault.
            get { return m_Bequeath.GetValueOrDefault(); }
            set {m_Bequeath = value;}
        }

        public bool Editionable
        {
            // An unset Editionable reads true, and an unset Editioning reads false.
            get { return m_Editionable ?? true; }
            set {m_Editionable = value;}
        }

        public bool Editioning {
            get { return m_Editioning ?? false; }
            set {m_Editioning = value;}
        }

        /// <summary>
        /// Not an override, since View derives from TableObjectWithPrivileges and has no storage,
        /// so only the constraints are frozen. Each element is cast to its concrete constraint
        /// class, so any other implementation in these collections throws InvalidCastException.
        /// </summary>
        internal void MakeReadOnly()
        {
            foreach (IndexConstraint index in this.IndexConstraints)
                index.MakeReadOnly();
            foreach (ForeignKeyConstraint fk in this.ForeignKeyConstraints)
                fk.MakeReadOnly();
            foreach (CheckConstraint check in this.CheckConstraints)
                check.MakeReadOnly();
        }
    }
}

/*
 * Models an operator and its bindings. A loader fills Bindings and each binding's argument and
 * primary-operator lists, and MakeReadOnly then wraps all of them in ReadOnlyCollection. Binding
 * keeps its function, implementation type and return type in readonly fields set once by its
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Operator : SchemaObject, IHasComment
    {
        [Flags]
        public enum BindingContext
        {
            /// <summary>
            /// ComputeAncillaryData is 3, so it also carries the IndexContext bit, and a
            /// HasFlag(IndexContext) test is true for it; ColumnContext is 4 and shares no bit.
            /// </summary>
            None = 0,
            IndexContext = 1,
            ComputeAncillaryData = IndexContext | 2, ColumnContext = 4
        }

        internal Operator(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
        }

        /// <summary>
        /// Obtain the bindings.
        /// </summary>
        public IList<Binding> Bindings { get; internal set; }

        public string Comment { get; set; }

        /// <summary>
        /// Needs Bindings to be set, since foreach over null throws. The wrappers are views over
        /// the existing lists, and the outer list is wrapped last, after each binding's inner
        /// lists.
        /// </summary>
        internal void MakeReadOnly()
        {
            foreach (var binding in this.Bindings)
            {
                binding.ArgumentTypes = new ReadOnlyCollection<OracleType>(binding.ArgumentTypes);
                binding.PrimaryOpBindings = new ReadOnlyCollection<Tuple<Operator, int>>(binding.PrimaryOpBindings);
            }
            this.Bindings = new ReadOnlyCollection<Binding>(this.Bindings);
        }

        internal sealed class Binding
        {
            private readonly string m_Function;
            private readonly string m_ImplementationTypeSchema;
            private readonly string m_ImplementationTypeName;
            private readonly OracleType m_ReturnType;

            internal Binding(string function, string implTypeSchema, string implTypeName, OracleType returnType)
            {
                this.m_Function = function;
                // Only the schema goes through StringUtils.Intern; the other strings are stored as
                // given.
                this.m_ImplementationTypeSchema = StringUtils.Intern(implTypeSchema);
                this.m_ImplementationTypeName = implTypeName;
                this.m_ReturnType = returnType;

                // Both lists start empty and writable so the loader can add to them before
                // MakeReadOnly replaces them with wrappers.
                this.ArgumentTypes = new List<OracleType>();
                this.PrimaryOpBindings = new List<Tuple<Operator, int>>();
            }
            public string Function
            {
                get
                {
                    return this.m_Function;
                }
            }

            public string ImplementationTypeSchema
            {
                get
                {
                    return this.m_ImplementationTypeSchema;
                }
            }

            public string ImplementationTypeName
            {
                get
                {
                    return this.m_ImplementationTypeName;
                }
            }

            public OracleType ReturnType
            {
                get
                {
                    return this.m_ReturnType;
                }
            }

            public IList<OracleType> ArgumentTypes { get; internal set; }

            public IList<Tuple<Operator, int>> PrimaryOpBindings { get; internal set; }

            public BindingContext Context { get; internal set; }
        }
    }
}

/*
 * An immutable two-value struct with member-wise value equality and custom XML serialization. Each
 * member is written inside an element named after its type's Name. PairComparer offers the same
 * member-wise equality and XOR hashing, but with caller-supplied comparers for each member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Xml;
using System.Xml.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    [Serializable]
    public struct Pair<S, T> : IEquatable<Pair<S, T>>, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// The fields are set only by the constructor and by ReadXml.
        /// </summary>
        private S first;
        public S First
        {
            [DebuggerStepThrough]
            get { return first; }
        }

        private T second;
        public T Second
        {
            [DebuggerStepThrough]
            get { return second; }
        }

        public Pair(S first, T second)
        {
            this.first = first;
            this.second = second;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Any request for a schema gets NotSupportedException.
        /// </summary>
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Expects the layout that WriteXml produces, inside one enclosing element. Read steps past
        /// the enclosing start tag, MoveToContent skips whitespace before each member's end tag,
        /// and the final ReadEndElement consumes the enclosing end tag. The fields are assigned
        /// only after both values are read.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer ss = new XmlSerializer(typeof(S));
            XmlSerializer st = new XmlSerializer(typeof(T));

            reader.Read();
            reader.ReadStartElement(typeof(S).Name);
            S first = (S)ss.Deserialize(reader);
            reader.MoveToContent();
            reader.ReadEndElement();

            reader.ReadStartElement(typeof(T).Name);
            T second = (T)st.Deserialize(reader);
            reader.MoveToContent();
            reader.ReadEndElement();
            reader.ReadEndElement();

            this.first = first;
            this.second = second;
        }

        /// <summary>
        /// Writes only the two member elements, S first and then T. The enclosing element is not
        /// written here, but ReadXml expects it. If S and T are the same type, both elements share
        /// a name and only their order tells them apart.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer ss = new XmlSerializer(typeof(S));
            XmlSerializer st = new XmlSerializer(typeof(T));

            writer.WriteStartElement(typeof(S).Name);
            ss.Serialize(writer, first);
            writer.WriteEndElement();

            writer.WriteStartElement(typeof(T).Name);
            st.Serialize(writer, second);
            writer.WriteEndElement();
        }

        #endregion

        #region IEquatable<Pair<S,T>> Members

        public bool Equals(Pair<S, T> other)
        {
            // EqualityComparer<X>.Default handles nulls and uses IEquatable where the member type
            // provides it.
            return EqualityComparer<S>.Default.Equals(first, other.first) && EqualityComparer<T>.Default.Equals(second, other.second);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Pair<S, T>))
                return false;
            return Equals((Pair<S, T>)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the member hashes. With hashes 6 and 3 the result is 5, and swapping the
            // members gives the same value. Equal member hashes give 0.
            return EqualityComparer<S>.Default.GetHashCode(first) ^ EqualityComparer<T>.Default.GetHashCode(second);
        }

        #endregion
    }

    /// <summary>
    /// Both comparers must be non-null. Neither is checked, and the first use of a null one throws
    /// NullReferenceException.
    /// </summary>
    [Serializable]
    public class PairComparer<S, T> : IEqualityComparer<Pair<S, T>>
    {
        private readonly IEqualityComparer<S> firstComparer;
        public IEqualityComparer<S> FirstComparer
        {
            [DebuggerStepThrough]
            get { return firstComparer; }
        }

        private readonly IEqualityComparer<T> secondComparer;
        public IEqualityComparer<T> SecondComparer
        {
            [DebuggerStepThrough]
            get { return secondComparer; }
        }
        public PairComparer(IEqualityComparer<S> firstComparer, IEqualityComparer<T> secondComparer)
        {
            this.firstComparer = firstComparer;
            this.secondComparer = secondComparer;
        }

        #region IEqualityComparer<Pair<S,T>> Members

        public bool Equals(Pair<S, T> x, Pair<S, T> y)
        {
            return firstComparer.Equals(x.First, y.First) && secondComparer.Equals(x.Second, y.Second);
        }

        public int GetHashCode(Pair<S, T> obj)
        {
            // The same XOR combination as Pair.GetHashCode, so it is order-insensitive between
            // members in the same way.
            return firstComparer.GetHashCode(obj.First) ^ secondComparer.GetHashCode(obj.Second);
        }

        #endregion
    }
}

/*
 * Lets a generic dictionary round-trip through XmlSerializer. WriteXml writes one item element per
 * entry, and each item wraps a key element and a value element holding the XmlSerializer output
 * for TKey and TValue. ReadXml walks the same shape back and adds each pair. The enclosing element
 * is opened and closed by the serializer, not by these methods. DictionaryEx adds the Serializable
 * attribute and a ToString that lists the keys, and both classes pass every constructor straight
 * to Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace PriviTro
{
    /// <summary>
    /// Serializable generic version of Dictionary.
    /// </summary>
    /// <remarks>
    /// SerializableDictionary class possesses all needed components to be serialized and deserialized
    /// by Microsoft's XML serializer. Serialization of objects is accomplished through:  ReadXml(), 
    /// WriteXml(),  GetSchema()
    /// </remarks>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
      : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary()
        {

        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {

        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
            : base(dictionary, comparer)
        {

        }

        public SerializableDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {

        }

        public SerializableDictionary(int capacity)
            : base(capacity)
        {

        }

        public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        {

        }

        /// <summary>
        /// Deserialization constructor for Dictionary's ISerializable support; the base rebuilds
        /// the entries from info.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // No schema is supplied, so the XML shape is defined only by ReadXml and WriteXml.
            return null;
        }

        public void ReadXml(XmlReader XmlReader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Captured before Read, because once the reader moves past a self-closing dictionary
            // element the flag describes the next node. An empty element has no end tag, so the
            // final ReadEndElement must be skipped.
            bool wasEmpty = XmlReader.IsEmptyElement;
            XmlReader.Read();

            if (wasEmpty)
                return;

            // Each pass consumes exactly one item element, and the loop stops at the closing tag
            // of the outer element.
            while (XmlReader.NodeType != XmlNodeType.EndElement)
            {
                XmlReader.ReadStartElement("item");

                XmlReader.ReadStartElement("key");
                // The key serializer reads the element it writes for TKey, for example a string
                // element inside key.
                TKey key = (TKey)keySerializer.Deserialize(XmlReader);
                XmlReader.ReadEndElement();

                XmlReader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(XmlReader);
                XmlReader.ReadEndElement();

                // Add throws if the key already exists, whether it came from an earlier item or
                // was present before ReadXml was called. Existing entries are not cleared first.
                this.Add(key, value);

                XmlReader.ReadEndElement();
                // Skips whitespace and comments so the loop test sees the next item or the outer
                // end tag.
                XmlReader.MoveToContent();
            }

            // Consumes the outer end tag, which leaves the reader just past this dictionary.
            XmlReader.ReadEndElement();
        }

        public void WriteXml(XmlWriter XmlWriter)
        {
            // One serializer per type is built on each call and reused for every entry.
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Entries are written in Keys order, inside the enclosing element that the caller has
            // already opened.
            foreach (TKey key in this.Keys)
            {
                XmlWriter.WriteStartElement("item");

                XmlWriter.WriteStartElement("key");
                keySerializer.Serialize(XmlWriter, key);
                XmlWriter.WriteEndElement();

                XmlWriter.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(XmlWriter, value);
                XmlWriter.WriteEndElement();

                XmlWriter.WriteEndElement();
            }
        }

        #endregion
    }

    /// <summary>
    /// Serializable Dictionary whose string form lists its keys.
    /// </summary>
    [Serializable()]
    public class DictionaryEx<TKey, TValue> : SerializableDictionary<TKey, TValue>
    {
        public DictionaryEx()
        {

        }

        public DictionaryEx(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {

        }

        public DictionaryEx(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
            : base(dictionary, comparer)
        {

        }

        public DictionaryEx(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {

        }

        public DictionaryEx(int capacity)
            : base(capacity)
        {

        }

        public DictionaryEx(int capacity, IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        {

        }

        protected DictionaryEx(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public override string ToString()
        {
            // Joins the keys with a comma and a space, so keys a and b give "a, b". An empty
            // dictionary gives an empty string.
            return string.Join(", ", Keys);
        }
    }
}

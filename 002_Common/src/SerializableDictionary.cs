namespace Common {
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Xml;


	/// <summary>
	/// <para>Represents a dictionary that is XML serializable.</para>
	/// <para>This class cannot be inherited.</para>
	/// </summary>
	/// <typeparam name="TKey">The type of the keys in the <see cref="SerializableDictionary{TKey, TValue}"/></typeparam>
	/// <typeparam name="TValue">The type of the values in the <see cref="SerializableDictionary{TKey, TValue}"/></typeparam>
	[Serializable]
	[XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue>
		: Dictionary<TKey, TValue>, IXmlSerializable {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableDictionary{TKey, TValue}"/> class.
		/// </summary>
		public SerializableDictionary() {
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// This method is reserved and should not be used. 
		/// When implementing the IXmlSerializable interface, 
		/// you should return null (Nothing in Visual Basic) from this method, 
		/// and instead, 
		/// if specifying a custom schema is required, 
		/// apply the <see cref="XmlSchemaProviderAttribute"/> to the class.
		/// </summary>
		/// <returns></returns>
		public XmlSchema GetSchema() { return null; }

		/// <summary>
		/// Generates a <see cref="SerializableDictionary{TKey, TValue}"/> object from its XML representation.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> stream from which the object is deserialized.</param>
		public void ReadXml(XmlReader reader)  {
			// Serializers are built per call for the key and value types, so any type that
			// XmlSerializer rejects fails here before anything is read.
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
			// IsEmptyElement must be checked before Read, because after Read the reader has left
			// the wrapper element; a self-closing wrapper has no end tag to consume.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if(wasEmpty) return;

			// Each pass consumes one item, key and value in that order; any other element order or
			// name throws from ReadStartElement.
			while(reader.NodeType != XmlNodeType.EndElement) {
				reader.ReadStartElement("item");

				reader.ReadStartElement("key");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("value");
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();
				// Add throws on a duplicate key, so XML holding the same key twice fails part way,
				// leaving earlier items added.
				base.Add(key, value);

				reader.ReadEndElement();
				// Skips whitespace so the loop test sees the next item or the wrapper's end tag.
				reader.MoveToContent();
			}

			// Consumes the wrapper's end tag so the caller's reader sits after this dictionary.
			reader.ReadEndElement();
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> stream to which the object is serialized.</param>
		public void WriteXml(XmlWriter writer) {
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			// Writes only item elements; the wrapper element is written by the caller, matching
			// ReadXml which expects to start on it.
			foreach (var item in Keys) {
				writer.WriteStartElement("item");

				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, item);
				writer.WriteEndElement();

				writer.WriteStartElement("value");
				var value = this[item];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();
				
				writer.WriteEndElement();
			}
		}

		#endregion
	}
}

/*
 * Writes XML by moving a cursor through an existing XmlDocument, or a new one, and reusing
 * matching child elements, so persisted data that is not rewritten survives. Each start call must
 * be paired with an end call, which moves the cursor back to the parent. Attributes and text go to
 * the element under the cursor. Inside a list begun by WriteListStartElement, plain start calls
 * append new siblings instead of reusing existing ones.
 */
using System;
using System.Text;
using System.Xml;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class DataPreservingXmlStringBuilder
	{
		private readonly XmlDocument m_NewXml;

		private XmlNode m_CurrentNode;

		private XmlElement m_CurrentElement;

		private bool m_InList;

		public DataPreservingXmlStringBuilder(XmlDocument persistedXml = null)
		{
			m_NewXml = persistedXml ?? new XmlDocument();
			m_CurrentNode = m_NewXml;
		}

		public void WriteStartElement(string nodeName)
		{
			WriteStartElementInner(nodeName, !m_InList);
		}

		protected void WriteStartElementInner(string nodeName, bool replaceExistingData = true, bool removeExistingData = false)
		{
			XmlElement xmlElement;
			// With removeExistingData, the loop removes every child named nodeName, so the element
			// is rebuilt from empty. Otherwise it runs once and finds the first match, or null.
			while (true)
			{
				xmlElement = m_CurrentNode[nodeName];
				if (!removeExistingData || xmlElement == null)
				{
					break;
				}
				m_CurrentNode.RemoveChild(xmlElement);
			}
			if (xmlElement != null && replaceExistingData)
			{
				m_CurrentElement = xmlElement;
			}
			else
			{
				m_CurrentElement = (XmlElement)m_CurrentNode.AppendChild(m_NewXml.CreateElement(nodeName));
			}
			m_CurrentNode = m_CurrentElement;
		}

		public void WriteListStartElement(string nodeName)
		{
			// Old list entries are all dropped, so only the items written now remain.
			WriteStartElementInner(nodeName, replaceExistingData: true, removeExistingData: true);
			m_InList = true;
		}

		public void WriteListEndElement()
		{
			WriteEndElement();
			m_InList = false;
		}

		public void WriteEndElement()
		{
			m_CurrentNode = m_CurrentNode.ParentNode;
			m_CurrentElement = m_CurrentNode as XmlElement;
		}

		public void WriteAttributeString(string attributeName, string attributeValue)
		{
			if (m_CurrentElement != null)
			{
				m_CurrentElement.SetAttribute(attributeName, attributeValue);
			}
		}

		public void WriteAttributeString(string attributeName, string attributeValue, Func<string, string, string> valueToUse)
		{
			string text = attributeValue;
			if (m_CurrentElement != null)
			{
				string attribute = m_CurrentElement.GetAttribute(attributeName);
				if (!string.IsNullOrEmpty(attribute))
				{
					// valueToUse receives the existing non-empty value first and the new value
					// second, and returns the merged result.
					text = valueToUse(attribute, text);
				}
			}
			WriteAttributeString(attributeName, text);
		}

		public void WriteValue(object stringValue)
		{
			m_CurrentElement.InnerText = stringValue.ToString();
		}

		public override string ToString()
		{
			return m_NewXml.OuterXml;
		}

		public void SaveTo(XmlWriter writer)
		{
			m_NewXml.Save(writer);
		}

		public string GetXmlString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			using (StringWriterWithEncoding output = new StringWriterWithEncoding(stringBuilder, Encoding.UTF8))
			{
				using XmlTextWriter writer = new XmlTextWriter(output)
				{
					Formatting = Formatting.Indented
				};
				SaveTo(writer);
				return stringBuilder.ToString();
			}
		}
	}
}

/*
 * Declares a contract for types that fill themselves from an XML node.
 */
using System.Xml;

public interface IXMLDeserializable
{
	void DeserializeXML(XmlNode data);
}

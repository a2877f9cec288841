// Stands in for SmartFoxClientAPI.Util.XmlUtil: XPath helpers over System.Xml that the game uses to read its configs
// and the back end's answers.
using System.Globalization;
using System.Xml;

namespace SmartFoxClientAPI.Util
{
	public class XmlUtil
	{
		public static XmlNode GetSingleNode(XmlNode node, string xpath)
		{
			return node == null ? null : node.SelectSingleNode(xpath);
		}

		public static XmlNodeList GetNodeList(XmlNode node, string xpath)
		{
			return node == null ? new XmlDocument().SelectNodes("/none") : node.SelectNodes(xpath);
		}

		public static string GetString(XmlNode node, string xpath)
		{
			XmlNode found = GetSingleNode(node, xpath);
			return found == null ? string.Empty : found.InnerText;
		}

		public static int GetInt(XmlNode node, string xpath)
		{
			return int.Parse(GetString(node, xpath).Trim(), CultureInfo.InvariantCulture);
		}
	}
}

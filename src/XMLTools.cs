using System.Xml;

/// <summary>
/// Reads attributes of an XML node; a missing attribute gives the default.
/// </summary>
public static class XMLTools
{
	public static string GetAttributeString(XmlNode node, string name, string def = "")
	{
		XmlAttribute attribute = node.Attributes[name];
		return attribute != null ? attribute.Value : def;
	}

	public static int GetAttributeInt(XmlNode node, string name, int def = 0)
	{
		XmlAttribute attribute = node.Attributes[name];
		return attribute != null ? int.Parse(attribute.Value) : def;
	}

	public static bool GetAttributeBool(XmlNode node, string name, bool def = false)
	{
		XmlAttribute attribute = node.Attributes[name];
		return attribute != null ? bool.Parse(attribute.Value) : def;
	}
}

using System.Xml;

/// <summary>
/// Reads attributes of an XML node; a missing attribute gives the default.
/// </summary>
public static class XMLTools
{
	public static string GetAttributeString(XmlNode n, string a, string def = "")
	{
		XmlAttribute attribute = n.Attributes[a];
		return attribute != null ? attribute.Value : def;
	}

	public static int GetAttributeInt(XmlNode n, string a, int def = 0)
	{
		XmlAttribute attribute = n.Attributes[a];
		return attribute != null ? int.Parse(attribute.Value) : def;
	}

	public static bool GetAttributeBool(XmlNode n, string a, bool def = false)
	{
		XmlAttribute attribute = n.Attributes[a];
		return attribute != null ? bool.Parse(attribute.Value) : def;
	}
}

/*
 * Loads the guide XML from resources and flattens it into a chapter table and a page list. Each
 * chapter name maps to the index of its first page in the list. For example, chapters with 2 and 3
 * pages map to 0 and 2, and pages gets 5 entries.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class SGXmlParser
{
    private XmlDocument m_document;
    
    public SGXmlParser()
    {
        m_document = new XmlDocument();
        // Without a resolver, no external DTDs or entities are fetched while loading.
        m_document.XmlResolver = null;
        TextAsset asset = Resources.Load("strategy_guide/guide") as TextAsset;
        m_document.Load(new MemoryStream(asset.bytes));
    }

    public void Parse(Dictionary<string, int> chapters, List<SGPageInfo> pages)
    {
		int i = 0;
		XmlNodeList chapterNodes = m_document.SelectNodes("xml/guide/chapter");
        foreach (XmlNode chapter in chapterNodes)
        {
            string name = chapter.SelectSingleNode("h2").InnerText;
            chapters.Add(name, i);
            XmlNodeList pageNodes = chapter.SelectNodes("page");
			i += pageNodes.Count;
            foreach (XmlNode p in pageNodes)
            {
                SGPageInfo info = new SGPageInfo();
                XmlNodeList images = p.SelectNodes("img");
                foreach (XmlNode img in images)
                {
                    string src = img.Attributes.GetNamedItem("src").Value;
                    // The extension is stripped because Resources.Load takes paths without one:
                    // "shot.png" becomes "shot".
                    info.imageNames.Add(src.Substring(0, src.LastIndexOf('.')));
				}

                XmlNode ul = p.SelectSingleNode("ul");
                if (ul != null)
                {
                    XmlNodeList items = ul.SelectNodes("li");
                    foreach (XmlNode li in items)
                    {
                        // Each list item becomes a bullet, a tab and its own line; a page without
                        // a ul keeps empty text.
                        info.text += "•\t" + li.InnerText + "\n";
                    }
                }

                pages.Add(info);
			}
        }
    }
}

public class SGPageInfo
{
    public string text;
    public List<string> imageNames;

    public SGPageInfo()
    {
        text = string.Empty;
        imageNames = new List<string>();
    }

    public SGPageInfo(string t, List<string> img)
    {
        text = t;
        // Keeps the passed list itself rather than a copy.
        imageNames = img;
    }
}

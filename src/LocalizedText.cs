/*
 * Fills a TextMesh on the same object from the Localization tables, by TextId and, when given,
 * TableName.
 */
using UnityEngine;

/// <summary>
/// Компонент для создания локализованного текста.
/// На основе: textId - id в текст файле
/// </summary>
public class LocalizedText : GameElement
{
	public  string TextId = "";
	public  string TableName = "";
	
	TextMesh myTextMesh;
	public void Build()
	{
        TextMesh tm = gameObject.GetComponent<TextMesh>();

		// create text
		if(tm != null)
		if(TextId != "")
		{
			if(TableName == "")
				tm.text = Localization.GetString(TextId);
			else
				tm.text = Localization.GetString(TextId, TableName);			
		}
		
		myTextMesh = tm;
	}

	public string Text
	{
		get
		{
			return myTextMesh.text;
		}

		set
		{
			myTextMesh.text = value;
		}
	}
	
	public  override void Awake()
	{
		base.Awake();
		Build ();
	}
	
	public static LocalizedText Create(string textId, string tableName)
	{
		GameObject gameObject = new GameObject(textId);
		gameObject.AddComponent<TextMesh>();
		gameObject.AddComponent<MeshRenderer>();
		// AddComponent runs Awake at once, so Build first runs with an empty TextId and leaves the
		// text alone; the second Build below, after the ids are set, loads the string.
		LocalizedText lt = gameObject.AddComponent<LocalizedText>();
		lt.TextId = textId;
		lt.TableName = tableName;
		lt.Build();
		return lt;
	}
}

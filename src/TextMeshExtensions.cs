/*
 * Wraps a TextMesh's words to a width by measuring its rendered bounds word by word, and creates a
 * centred, shadowless TextMesh from a font loaded from resources.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextMeshExtensions
{
	public static void AlignWords(this TextMesh tm, float width)
	{
		AlignWords(tm, width, string.Empty);
	}

	public static void AlignWords(this TextMesh tm, float width, string textOnEnter)
	{
		List<string> words = new List<string>();
		words.AddRange(tm.text.Split(' '));

		tm.text = string.Empty;
		string newText = string.Empty;

		while (words.Count > 0)
		{
			// Each word is appended to the live text so the renderer's bounds include it, while
			// newText accumulates the wrapped result.
			tm.text += words[0] + ' ';
			Bounds bounds = tm.renderer.bounds;

			if (bounds.size.x < width)
			{
				newText += words[0] + ' ';
			}
			else
			{
				newText += '\n' + textOnEnter + words[0] + ' ';
				// After a break, the live text is reset to the wrapped text, so later measurements
				// include the new line that starts with textOnEnter.
				tm.text = newText;
			}

			words.RemoveAt(0);
		}

		tm.text = newText;
	}

	public static TextMesh CreateTextMesh(string text, string fontName, float fontSize = 12, bool format = false, float width = 0, string textOnEnter = "")
	{
		Font font = (Font)Resources.Load("gui/font/" + fontName);

		if (font == null)
		{
			return null;
		}

		GameObject textObject = new GameObject("TextMeshObject");
		TextMesh textMesh = textObject.AddComponent<TextMesh>();

		textObject.transform.localPosition = new Vector3(0, 35, -30);

		textMesh.text = text;
		textMesh.font = font;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.characterSize = fontSize;

		MeshRenderer renderer = textObject.AddComponent<MeshRenderer>();
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		renderer.sharedMaterial = textMesh.font.material;

		if (format)
		{
			AlignWords(textMesh, width, textOnEnter);
		}

		return textMesh;
	}
}

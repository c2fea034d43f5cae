/*
 * Builds the strategy guide's table of contents as clickable text lines, one per chapter, each
 * mapped to the index of the chapter's first page. Hovering tints a line. Clicking hides the list
 * and asks the parent StrategyGuideScreen to show that page. Show and Hide swap between the list
 * with its logo and the home button.
 */
using UnityEngine;
using System.Collections.Generic;

public class SGChapters : GameElement
{
    private const float CHAPTER_SPACING = 50;
    /// <summary>
    /// Maps each created title to the page index it opens. Its keys are also what Show, Hide and
    /// the fades iterate over.
    /// </summary>
    private Dictionary<TextMesh, int> m_indexator = new Dictionary<TextMesh, int>();
    [SerializeField]
    private Button m_btnHome;
    [SerializeField]
    private Sprite  m_logo;

    public void Init(Dictionary<string, int> chaptersInfo)
    {
		int i = 0;
		foreach (var chapter in chaptersInfo)
        {
            // Chapters are listed top-down, CHAPTER_SPACING units apart: the third one (i = 2) sits at y =
            // 150 - 50*2 = 50.
            CreateChapterReference(chapter.Key, new Vector2(-100, 150 - CHAPTER_SPACING * i++), chapter.Value);
        }
		m_btnHome.Hide();
	}

    private void CreateChapterReference(string chapterName, Vector2 textPos, int chapterIndex)
    {
        // Builds a title from scratch: TextMesh for the text, GameElement for mouse events, a
        // MeshRenderer to draw it, and a BoxCollider so it can be hit.
        GameObject subChapter = new GameObject("text");
        TextMesh title = subChapter.AddComponent<TextMesh>();
		GameElement element = title.gameObject.AddComponent<GameElement>();
        MeshRenderer renderer = element.gameObject.AddComponent<MeshRenderer>();
        Font font = Resources.Load("gui/font/himalaya") as Font;
        title.font = font;
        title.text = chapterName;
        // Renders with the font's own material, as TextMesh glyphs need; the colour is then set on
        // the renderer's material.
        title.renderer.sharedMaterial = font.material;
        // Left anchoring at a shared x of -100 gives all lines a common left edge.
        title.anchor = TextAnchor.MiddleLeft;
		title.characterSize = 12;
        title.renderer.material.color = new Color(1, 1, 1);

		element.AttachTo(this.gameObject);
		element.transform.localPosition = new Vector3(textPos.x, textPos.y, -1);
		element.gameObject.AddComponent<BoxCollider>();
        
		element.onMouseEnter += OnTextMouseEnter;
		element.onMouseLeave += OnTextMouseLeave;
		element.onMouseClick += OnTextMouseClick;
		m_indexator.Add(title, chapterIndex);
    }

    private void OnTextMouseEnter(MouseResponder text)
    {
        TextMesh title = text.GetComponent<TextMesh>();
        // Hover tint; OnTextMouseLeave restores plain white.
        title.renderer.material.color = new Color(1, 0.5f, 0.5f);
	}

    private void OnTextMouseLeave(MouseResponder text)
    {
        TextMesh title = text.GetComponent<TextMesh>();
        title.renderer.material.color = new Color(1, 1, 1);
	}

    private void OnTextMouseClick(MouseResponder text)
    {
        // The guide screen is looked up on this object's direct parent.
        StrategyGuideScreen screen = gameObject.transform.parent.GetComponent<StrategyGuideScreen>();
        // Hiding first also shows the home button; then the chapter's first page opens.
        Hide();
		screen.ShowPage(m_indexator[text.GetComponent<TextMesh>()]);
	}

    private void FadeIn()
    {
        foreach (var title in m_indexator.Keys)
        {
            title.FadeInOldWay(1.0f, 0.25f);
        }
    }

    private void FadeOut()
    {
        foreach (var title in m_indexator.Keys)
        {
            title.FadeOutOldWay(0.25f);
        }
    }

    public void Show()
    {
        foreach (var title in m_indexator.Keys)
        {
            title.renderer.enabled = true;
            // Mouse input comes back with visibility, since Hide turns it off so hidden titles
            // cannot be clicked.
            title.GetComponent<GameElement>().ignoreMouse = false;
        }
        m_btnHome.Hide();
        m_logo.Show();
        // The logo's child sprite, if present, is toggled together with the logo.
        Sprite logoText = m_logo.GetObject<Sprite>(string.Empty, false);
        if (logoText != null)
        {
            logoText.Show();
        }
    }

    public void Hide()
    {
        foreach (var title in m_indexator.Keys)
        {
            title.renderer.enabled = false;
            title.GetComponent<GameElement>().ignoreMouse = true;
        }
        m_btnHome.Show();
        m_logo.Hide();
        Sprite logoText = m_logo.GetObject<Sprite>(string.Empty, false);
        if (logoText != null)
        {
            logoText.Hide();
        }
    }
}

/*
 * Shows one tool in an inventory slot. Assigning tool builds a child icon object, a hover title
 * with the tool's localized name and, for multi-piece tools, a found/total counter; assigning null
 * tears these down. The title text object is built once in Awake and shown only while hovered and
 * while no tool is being carried.
 */
using UnityEngine;

public class InventorySlot : Sprite {
    private Tool m_tool;
    private Sprite m_toolIcon;
    private GameObject m_toolRep;
    private TextMesh m_title;

    /// <summary>
    /// Shared by every slot and loaded once, on first use.
    /// </summary>
    private static Texture s_toolDummyIcon = null;
    private TextMesh m_piecesCountTitle;

    public override void Awake () {
        OnAwake();
    }

    public Sprite toolIcon {
        get {
            return m_toolIcon;
        }
    }

    public Tool tool {
        get {
            return m_tool;
        }
        set {
            // Reassigning the same tool is a no-op and keeps the existing icon.
            if (m_tool != value) {
                if (m_toolRep != null) {
                    // Destroying m_toolRep removes the icon even while it is unparented and
                    // following the cursor, which is how InventoryPanel's Reload disposes of a
                    // carried icon.
                    Destroy(m_toolRep);
                    m_toolIcon = null;

                    // Title and counter are only cleared when emptying the slot; when switching
                    // tools, CreateToolRepresentation overwrites the title and updates or removes
                    // the counter.
                    if (value == null) {
                        if (m_title != null) {
                            m_title.text = "";
                        }
                        if (m_piecesCountTitle != null) {
                            Destroy(m_piecesCountTitle.gameObject);
                            m_piecesCountTitle = null;
                        }
                    }
                }

                m_tool = value;

                if (m_tool != null) {
                    // CreateToolRepresentation creates and initializes m_toolRep field
                    CreateToolRepresentation(m_tool);
                }
            }
        }
    }

    public override void MouseEntered (Vector2 mp) {
        base.MouseEntered(mp);
        if (m_title != null) {
            m_title.renderer.enabled = true;
        }
    }

    public override void MouseLeft (Vector2 mp) {
        base.MouseLeft(mp);
        if (m_title != null) {
            m_title.renderer.enabled = false;
        }
    }

    public override void DoUpdate (float timeDelta) {
        // While any tool is carried, the hover title is forced off every frame, overriding
        // MouseEntered.
        if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null
            && m_title != null) {
            m_title.renderer.enabled = false;
        }
        base.DoUpdate(timeDelta);
    }

    private void OnAwake() {
        // TITLE
        var titleObject = new GameObject("title");
        m_title = titleObject.AddComponent<TextMesh>();
        titleObject.transform.parent = transform;
        titleObject.transform.localPosition = new Vector3(0f, 35f, -30f);

        m_title.text = string.Empty;
        m_title.font = (Font)Resources.Load("gui/font/nueva_std_bold_cond");
        m_title.anchor = TextAnchor.MiddleCenter;
        m_title.characterSize = 16f;
        m_title.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        var mr = titleObject.AddComponent<MeshRenderer>();
        mr.castShadows = false;
        mr.receiveShadows = false;
        mr.material = m_title.font.material;
        mr.material.mainTexture = Resources.Load("gui/font/nueva_std_bold_cond_30_stroke") as Texture;
        mr.material.shader = ShaderHelper.Find("Sprites/Normal");
        // Starts hidden; MouseEntered and MouseLeft toggle it.
        mr.enabled = false;
    }

    private void CreateToolRepresentation(Tool tool) {
        m_toolRep = new GameObject("tool_" + tool.name);
        m_toolIcon = m_toolRep.AddComponent<Sprite>();
        m_toolIcon.Init(null, tool.icon ? tool.icon : dummyIcon());
        // Hotspot at the texture centre using integer division; e.g. a 65×48 texture gives (32,
        // 24).
        m_toolIcon.hotSpot = new Vector2(m_toolIcon.texture.width / 2, m_toolIcon.texture.height / 2);
        m_toolIcon.Resize();

        // Without a MeshCollider the icon object can't be hit by collider-based picking, whether
        // resting in the slot or following the cursor.
        Destroy(m_toolRep.GetComponent<MeshCollider>());

        m_toolRep.transform.parent = transform;
        // This resting position is the one InventoryPanel.DropActiveTool animates a returned icon
        // back to.
        m_toolRep.transform.localPosition = new Vector3(0f, 0f, -25f);

        m_title.text = tool.localizedName;

        // The counter object is created on first need and reused; its renderer is left enabled, so
        // unlike the title it stays visible without hover. E.g. piecesFound 2 of pieces 3 reads
        // "2/3".
        if (tool.pieces > 1) {
            if (m_piecesCountTitle == null) {
                // Initialize pieces count title object if needed
                var titleObject = new GameObject("pctitle");
                m_piecesCountTitle = titleObject.AddComponent<TextMesh>();
                titleObject.transform.parent = transform;
                titleObject.transform.localPosition = new Vector3(32f, -50f, -30f);

                m_piecesCountTitle.text = string.Empty;
                m_piecesCountTitle.font = (Font)Resources.Load("gui/font/nueva_std_bold_cond");
                m_piecesCountTitle.anchor = TextAnchor.LowerCenter;
                m_piecesCountTitle.characterSize = 16f;
                m_piecesCountTitle.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

                var mr = titleObject.AddComponent<MeshRenderer>();
                mr.castShadows = false;
                mr.receiveShadows = false;
                mr.material = m_piecesCountTitle.font.material;
                mr.material.mainTexture = Resources.Load("gui/font/nueva_std_bold_cond_30_stroke") as Texture;
                mr.material.shader = ShaderHelper.Find("Sprites/Normal");
            }

            m_piecesCountTitle.text = string.Concat(tool.piecesFound, "/", tool.pieces);
        } else if (m_piecesCountTitle != null) {
            // Destroy pieces count title object if needed
            Destroy(m_piecesCountTitle.gameObject);
            m_piecesCountTitle = null;
        }
    }

    /// <summary>
    /// Lazily loads the fallback icon used for tools without their own.
    /// </summary>
    private static Texture dummyIcon() {
        if (s_toolDummyIcon == null) {
            s_toolDummyIcon = (Texture)Resources.Load("tools/dummy_item_icon");
        }
        return s_toolDummyIcon;
    }
}

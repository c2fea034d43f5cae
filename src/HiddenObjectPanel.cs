/*
 * Keeps the singleton panel that lists the current hidden-object tasks as localized text meshes in
 * a grid, keyed by each task reference's name. AddTaskDescription places each new item by the
 * count of stored items, filling a column top to bottom before moving right. Clear destroys them
 * all and resets that count to zero. Other code fetches an item by name to grey it when complete
 * or to toggle a highlight colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class HiddenObjectPanel : GenericPanel<HiddenObjectPanel>
{
    private Sprite m_background;
    Font m_font;

    private Rect m_bounds = new Rect();
    private Dictionary<string, TextMesh> m_taskDescriptions = new Dictionary<string, TextMesh>();
    int m_collumns      = 2;
    int m_rows          = 2;
    Color m_ho_az_item_color = Color.black;
    Color m_item_color = Color.black;

	void OnAwake()
	{
		// Parents under IngamePanel, so IngamePanel.instance must already exist when this Awake
		// runs.
		transform.parent = IngamePanel.instance.transform;
		transform.localPosition = new Vector3(0, 0, -500); // it should be "in front" of atm
	
		
		m_background = this.GetObject<Sprite>("ho_panel_background", true);
        // Removing the background's MeshCollider keeps it out of collider-based mouse hits.
        Destroy(m_background.GetComponent<MeshCollider>());
		
        m_font = (Font)Resources.Load("gui/font/gabriola");
        // default color
        m_item_color = new Color(0xd/255f, 0x2f/255f, 0x31/255f);
        // Every description shares this font material, so this sets the default colour for all of
        // them.
        m_font.material.color = m_item_color;
        
		// The grid area in local units is x 165 to 880 and y 15 to 92, split into 5 columns and 3
		// rows.
		m_bounds         = new Rect(165, 15, 700+15, 66+11);
		m_collumns       = 5;
		m_rows           = 3;
        // highlighted color
        m_ho_az_item_color = new Color(254 / 255f, 0xf2 / 255f, 199 / 255f);
        m_ho_az_item_color = new Color(0x04 / 255f, 0x20 / 255f, 242 / 255f);

		Hide();
	}

    void AdjustTaskDescription(TextMesh description)
    {
        description.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        description.lineSpacing = 0.5f;
    }

	public static new HiddenObjectPanel instance
	{
		get
		{
			return GenericPanel<HiddenObjectPanel>.s_instance;
		}
	}
	
	new void Awake()
	{
		// Registers the instance before OnAwake, so the static accessors work once Awake has run.
		GenericPanel<HiddenObjectPanel>.s_instance = this;
		OnAwake();
	}

	public static void Clear()
	{
		if(instance != null)
		{
			foreach(var desc in instance.m_taskDescriptions)
			{
				Destroy(desc.Value.gameObject);
			}
			instance.m_taskDescriptions.Clear();
		}
	}
	
	public static void AddTaskDescription(FindObjectTask task, string localizerName = "common")
	{
		if(instance != null)
		{
			instance.DoAddTaskDescription(task, localizerName);
		}
	}

	void DoAddTaskDescription(FindObjectTask task, string localizerName = "common")
	{
		// The slot comes from the stored count, and a rejected duplicate does not raise it, so the
		// next item reuses that slot.
		int counter = m_taskDescriptions.Count;
		// Column-major fill: with 3 rows, item 4 lands at column 1, row 1. Then x = 165 + 1.5 *
		// 715 / 5 = 379.5 and y = 92 - 1.5 * 77 / 3 = 53.5, so row 0 is the top row.
		int col = counter / m_rows;
		int row = counter % m_rows;
			
		float xpos = (col + 0.5f) * m_bounds.width / m_collumns;
		float ypos = (row + 0.5f) * m_bounds.height / m_rows;
		
		// The text is localized from the reference name, but the dictionary key stays the
		// unlocalized name that GetTaskDestription expects.
		TextMesh description = CreateTaskDescription(Localization.GetString(task.reference.name, localizerName));
		description.transform.localPosition = new Vector3(m_bounds.xMin + xpos, m_bounds.yMax - ypos, -200);
		
		try
		{
			// A duplicate name is logged and not stored, and its TextMesh is destroyed.
			m_taskDescriptions.Add(task.reference.name, description);
		}
		catch(System.ArgumentException)
		{
            LOG.Log("element \"" + task.reference.name + "\" already exist.");
            Destroy(description.gameObject);
		}
		catch(System.Exception e)
		{
			LOG.Log(e.ToString());
		}
		
		if(task.complete)
		{	
			// Accessing renderer.material gives this renderer its own material copy, so greying
			// one item leaves the shared font colour untouched.
			description.renderer.material.color = Color.gray;
		}
	}
	
	TextMesh CreateTaskDescription(string text)
	{
        int counter = m_taskDescriptions.Count;

        // The position set here is replaced by DoAddTaskDescription once the grid slot is known.
        GameObject go = new GameObject("title" + counter);
        TextMesh  tm = go.AddComponent<TextMesh>();
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 35, -30);
        
        tm.text = text;
        tm.font = m_font;
        tm.anchor = TextAnchor.MiddleCenter;
        tm.characterSize = 12;
        AdjustTaskDescription(tm);
        
        MeshRenderer mr = go.AddComponent<MeshRenderer>();
        mr.castShadows    = false;
        mr.receiveShadows = false;
        mr.sharedMaterial = tm.font.material;        
        
        return tm;
	}
	
	public static TextMesh GetTaskDestription(string text)
	{
		if(instance != null && instance.m_taskDescriptions.ContainsKey(text))
		{
			return instance.m_taskDescriptions[text];	
		}
		return null;
	}

    public static void HighlightAZEnclosedItem(string itemName, bool highlight)
    {
        TextMesh description = GetTaskDestription(itemName);
        if (description != null)
        {
            // Turning the highlight off restores m_item_color, not grey.
            description.renderer.material.color = highlight ? instance.m_ho_az_item_color : instance.m_item_color;
        }         
    }
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMin));
		Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMax));
		Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMax), new Vector3(m_bounds.xMin, m_bounds.yMax));
		Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMin, m_bounds.yMax));
	}
}

/*
 * Completes a "find this tool" task when its trigger is clicked. It is already complete at
 * construction if the current profile holds the tool and, for a numbered piece, GameState holds
 * that piece's tag. A tool name may carry a piece number after '#', which is split off into
 * m_pieceID.
 */
using UnityEngine;

public class FindToolTask : Task
{
    private int m_pieceID = -1;

    public FindToolTask(string toolName, GameObject refObject, MouseResponder aTrigger)
        : base(toolName + "_fnd")
    {
        this.m_trigger = aTrigger;

        m_toolName = toolName;

		// Example: "01_key#3" keeps the task name "01_key#3_fnd" from the raw string, and sets
		// m_toolName to "01_key" and m_pieceID to 3. int.Parse throws when the part after '#' is
		// not a number.
		if (m_toolName.Contains("#"))
		{
		    // toolName#pieceID
		    string[] parts = m_toolName.Split(new char[] { '#' });
		    m_toolName = parts[0];
		    m_pieceID = int.Parse(parts[1]);
		}
        m_refObject = refObject;
		
		
        // Tools.Get reads Profiles.current, so a profile must be loaded. aTrigger is dereferenced
        // only when the task is not already complete.
        if (Tools.Get(m_toolName) != null && (m_pieceID == -1 || GameState.Has(tag)))
        {
            complete = true;
        }
        else
        {
            aTrigger.onMouseClick += this.OnTriggerClick;
        }
    }

    public GameObject reference
    {
        get { return m_refObject; }
        set { m_refObject = value; }
    }
    private GameObject m_refObject;


    public string toolName
    {
        get { return m_toolName; }
    }
    private string m_toolName;


    public string tag
    {
        get
        {
            // The tag is cached on first read, so m_toolName and m_pieceID must be final before
            // then; the constructor reads it only after parsing them. A piece ID of 0 falls
            // through to the task name.
            if (m_tag == null)
            {
                if (m_pieceID > 0)
                {
                    m_tag = FindToolTask.PieceFoundTag(m_toolName, m_pieceID);
                }
                else
                {
                    m_tag = this.name;
                }
            }
            return m_tag;
        }
    }
    private string m_tag = null;


    public static string PieceFoundTag(string toolName, int pieceID)
    {
        // Example: ("01_key", 3) gives "01_key#_p3_fnd".
        return toolName + "#_p" + pieceID + "_fnd";
    }


    public MouseResponder trigger
    {
        get { return m_trigger; }
    }
    private MouseResponder m_trigger;

    private void OnTriggerClick(MouseResponder aTrigger)
    {
        // The task completes only when there is no inventory panel or its DropActiveTool(true)
        // returns false. The click itself neither adds the tool nor records the tag.
        if (InventoryPanel.instance == null || !InventoryPanel.instance.DropActiveTool(true))
        {
            complete = true;
        }
    }
}

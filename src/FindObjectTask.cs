/*
 * Completes a task when its reference object is clicked, and mirrors that in GameState under the
 * task name: 0f while open, 1f once complete.
 */
using UnityEngine;

public class FindObjectTask : Task
{
    public FindObjectTask(string name, GameObject refObject)
        : base(name)
    {
        m_refObject = refObject;
        object stat = GameState.Get(name); 
        // The cast unboxes, so the stored value must be a boxed float. No entry or any value other
        // than 1.0f resets the key to 0f and waits for a click.
        if (stat != null && (float)stat == 1.0f)
        {
            complete = true;
        }
        else
        {
            GameState.Set(name, 0f);
            // refObject must be non-null here. Without a MouseResponder on it, no click can
            // complete the task.
            m_trigger = refObject.GetComponent<MouseResponder>();
            if (m_trigger != null)
            {
                m_trigger.onMouseClick += this.OnTriggerClick;
            }
        }

        // The onComplete setter invokes a newly set handler at once when the task is already
        // complete, so a restored task writes 1f again here. An open task writes it when a click
        // completes it.
        this.onComplete += ActivateGameState;
    }

    private static void ActivateGameState(Task task)
    {
        GameState.Set(task.name, 1f);
    }

    public GameObject reference
    {
        get { return m_refObject; }
        set { m_refObject = value; }
    }
    private GameObject m_refObject;

    public MouseResponder trigger
    {
        get { return m_trigger; }
    }
    private MouseResponder m_trigger;

    private void OnTriggerClick(MouseResponder trigger)
    {
        complete = true;
    }
    
    #region Additional parameters
    public bool enclosed
    {
        get { return m_enclosed; }
        set { m_enclosed = value; }
    }
    private bool m_enclosed = false;
    #endregion Additional parameters
}

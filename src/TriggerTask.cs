/*
 * Completes a task when its trigger is clicked with no tool in hand, storing true under the task
 * name in GameState. A task whose name is already in GameState starts complete without
 * subscribing.
 */
using UnityEngine;

/// <summary>
/// Represents "Click on target to go to win".
/// </summary>
public class TriggerTask : Task
{
    public TriggerTask(string name, MouseResponder trigger)
        : base(name)
    {
        this.m_trigger = trigger;
        if (GameState.Has(name))
        {
            complete = true;
        }
        else if (m_trigger != null)
        {
            m_trigger.onMouseClick += this.OnTriggerClick;
        }
    }

    public MouseResponder trigger
    {
        get { return m_trigger; }
    }
    private MouseResponder m_trigger;

    private void OnTriggerClick(MouseResponder trigger)
    {
		// While a tool is active, the click is ignored and the task stays open.
		if( InventoryPanel.instance!=null && InventoryPanel.instance.activeTool!=null )
			return;
		
        complete = true;
        GameState.Set(this.name, true);
    }
}

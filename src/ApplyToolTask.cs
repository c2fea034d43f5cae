/*
 * Turns "use a given tool on a given trigger" into a Task whose name is also its GameState key.
 * The constructor marks the task complete when that key is already stored; otherwise it subscribes
 * to the trigger's clicks. A click while holding the matching tool records the key and completes
 * the task, and unless the task is multiuse it also marks the tool PLACED and drops it. A click
 * with any other tool calls onWrongTool.
 */
using System;
using UnityEngine;

/// <summary>
/// Apply tool on mouse target/trigger.
/// </summary>
public class ApplyToolTask : Task
{
    const int priority = 1000;

    private string m_toolName;

    bool m_multiuse;

    /// <summary>
    /// Called with this task when the trigger is clicked while a different tool is active; when it
    /// is null, such clicks are ignored.
    /// </summary>
    public Action<ApplyToolTask> onWrongTool;

    GameElement m_trigger;

    /// <summary>
    /// trigger must be non-null, because its name is read to build the base name before anything
    /// else runs.
    /// </summary>
    public ApplyToolTask(string sceneName, string toolName, GameElement trigger, bool multiuse)
        : base(ApplyToolTask.GameStateName(sceneName, toolName, trigger.name))
    {
        m_toolName = toolName;
        m_multiuse = multiuse;

        // A restored task completes without subscribing, so later clicks on the trigger no longer
        // reach it.
        if (GameState.Has(name))
        {
            complete = true;
        }
        else
        {
            trigger.onMouseClick += this.OnTriggerClick;
        }

        m_trigger = trigger;
    }

    public MouseResponder trigger 
    {
        get { return m_trigger; }
    }

    public string toolName
    {
        get { return m_toolName; }
    }

    /// <summary>
    /// Example: ("hall", "01_key", "door") gives "apl(hall)(01_key)(door)". The same three parts
    /// always give the same key.
    /// </summary>
    public static string GameStateName(string sceneName, string toolName, string triggerName)
    {
        return "apl("+sceneName+")("+toolName+")("+triggerName+")";
    }

    #region Event handling
    private void OnTriggerClick(MouseResponder trigger)
    {
        InventoryPanel inventoryPanel = InventoryPanel.instance;
        // With no inventory panel or no active tool, the click does nothing, not even onWrongTool.
        if(inventoryPanel != null)
        {
            Tool tool = inventoryPanel.activeTool;
            if(tool != null)
            {
                if(tool.name == m_toolName)
                {
					Scene.m_dontDropTool = true;

                    // The key is stored before complete is set, so handlers run by completion
                    // (onComplete, the parent's SubtaskChanged) already see it.
                    GameState.Set(name, 1f);
                    complete = true;

                    if (!m_multiuse)
                    {
                        tool.state = Tool.State.PLACED;
                        inventoryPanel.DropActiveTool(false);
                    }
                }
                else if(onWrongTool != null)
                {
                    onWrongTool(this);
                }
            }
        }
    }

    /// <summary>
    /// Handles an object-clicked game event.
    /// </summary>
    private void OnTriggerClick(GameEvent gameEvent)
    {
        Tool tool = InventoryPanel.instance.activeTool;

        // Setting processed makes GameEventDispatcher skip lower-priority handlers. A multiuse
        // tool clears shouldDropTool; a single-use tool is only marked PLACED here, not dropped.
        if (tool.name == m_toolName)
        {
            gameEvent.processed = true;
            Scene.m_dontDropTool = true;

            GameState.Set(name, 1f);
            complete = true;

            if (!m_multiuse)
            {
                tool.state = Tool.State.PLACED;
            }
            else
            {
                gameEvent.shouldDropTool = false;
            }
        }
        else if (onWrongTool != null)
        {
            onWrongTool(this);
        }
    }
    #endregion
}

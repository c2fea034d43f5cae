using System;
using System.Collections.Generic;

/// <summary>
/// Class implements task.
/// </summary>
public class Task
{
    /// <summary>
    /// Task name.
    /// </summary>
    public string name
    {
        get { return m_name; }
    }
    private string m_name;

    /// <summary>
    /// Parent task or null if no parent.
    /// </summary>
    public Task parent
    {
        get { return m_parent; }
    }

    /// <summary>
    /// Is task complete.
    /// </summary>
    public bool complete
    {
        get { return m_complete; }
        // onComplete runs before m_complete is updated, so the handler still sees the old value;
        // it also fires when a task goes back to incomplete.
        set
        {
            if (m_complete != value)
            {
                if (m_onComplete != null)
                {
                    m_onComplete(this);
                }

                m_complete = value; // first assign new value

                // notify parent
                Task parentTask = this.parent;
                if (parentTask != null)
                {
                    // Parents recount all subtasks, so a change bubbles up through every ancestor.
                    parentTask.SubtaskChanged(this);
                }
            }
        }
    }
    private bool m_complete;

    /// <summary>
    /// Additional action on complete event. If complete event occurs when m_onComplete isn't null then onComplete(this) will be invoked.
    /// </summary>
    public Action<Task> onComplete
    {
        get { return m_onComplete; }
        // Setting a handler on a task that is already complete calls it right away.
        set
        {
            if (m_onComplete != value)
            {
                m_onComplete = value;
                if (m_onComplete != null && m_complete)
                {
                    m_onComplete(this);
                }
            }
        }
    }
    protected Action<Task> m_onComplete;

    /// <summary>
    /// Task constructor with name param.
    /// </summary>
    /// <param name="name"> Name of the task. </param>
    public Task(string name)
    {
        m_name = name;

        m_subTasks = new List<Task>();
    }

    /// <summary>
    /// List of subtasks.
    /// </summary>
    public List<Task> subTasks
    {
        get { return m_subTasks; }
    }
    private List<Task> m_subTasks;

    /// <summary>
    /// Returns number of subtasks that are not complete.
    /// </summary>
    public int uncompletedSubtasksCount
    {
        get { return m_uncompletedSubtasks; }
    }
    private int m_uncompletedSubtasks;

    /// <summary>
    /// Adds subtask to the list.
    /// </summary>
    /// <param name="subtask"> New subtask for this task. </param>
    public void AddSubtask(Task subtask)
    {
        if (!m_subTasks.Contains(subtask))
        {
            m_subTasks.Add(subtask);
            subtask.m_parent = this;
            // Recomputes completion; a parent with one incomplete subtask becomes incomplete at
            // once.
            SubtaskChanged(subtask);
        }
    }

    /// <summary>
    /// Removes subtask from the list.
    /// </summary>
    /// <param name="subtask"> Subtask to remove.</param>
    public void RemoveSubtask(Task subtask)
    {
        if (m_subTasks.Contains(subtask))
        {
            subtask.m_parent = null;
            m_subTasks.Remove(subtask);
            SubtaskChanged(subtask);
        }
    }

    /// <summary>
    /// Method invoked when list of subtasks changes.
    /// </summary>
    /// <param name="subtask"> Changed subtask.</param>
    private void SubtaskChanged(Task subtask)
    {
        // With no subtasks left, isComplete stays true, so removing the last subtask marks the
        // parent complete.
        if (m_subTasks == null)
        {
            return;
        }

        bool isComplete = true;
        m_uncompletedSubtasks = 0;
        foreach (Task task in m_subTasks)
        {
            if (!task.complete)
            {
                isComplete = false;
                m_uncompletedSubtasks++;
            }
        }
        complete = isComplete;
    }
    private Task m_parent;
}

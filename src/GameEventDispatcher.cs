/*
 * Defines a game event and a dispatcher for it. An event carries its type, the element that raised
 * it, and two flags that handlers may set. The dispatcher keeps one handler list per event type,
 * sorted by descending priority. Dispatch runs the list for the event's type from the top and
 * stops after the first handler that sets processed. Dispatch itself never reads shouldDropTool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEvent
{
    /// <summary>
    /// Set by a handler to stop Dispatch from calling the remaining, lower-priority handlers.
    /// </summary>
    public bool processed = false;
    /// <summary>
    /// Starts true; a handler clears it to ask that the active tool be kept.
    /// </summary>
    public bool shouldDropTool = true;

    public enum Type { ObjectClicked, ApplyingTool };

    private Type m_type;
    public Type type
    {
        get { return m_type; }
    }

    private GameElement m_author;
    public GameElement author
    {
        get { return m_author; }
    }

    public GameEvent(Type t, GameElement author)
    {
        m_type = t;
        m_author = author;
    }
}

/// <summary>
/// Dispatches game events to registered handlers in order of descending priority.
/// </summary>
public class GameEventDispatcher
{
    #region Handlers
    private class _EvtHandler
    {
        public int priority;
        public GameEventHandler action
        {
            get { return m_action; }
        }
        private GameEventHandler m_action;

        /// <summary>
        /// Priority defaults to 0, below handlers registered with a positive priority such as 1000.
        /// </summary>
        public _EvtHandler(GameEventHandler act, int prior = 0)
        {
            m_action = act;
            priority = prior;
        }
    }
    #endregion Handlers

    #region Event Handling
    public void RegisterHandler(GameEvent.Type eventType, GameEventHandler handler, int priority)
    {
        // A null handler is logged and ignored.
        if (handler == null)
        {
            LOG.Log("Trying to register empty GameEventHandler");
            return;
        }

        if (!m_handlers.ContainsKey(eventType))
        {
            // A type's list is created on its first registration and stays in the dictionary even
            // after every handler is removed.
            m_handlers.Add(eventType, new List<_EvtHandler>());
        }
        var list = m_handlers[eventType];
        // Registering the same handler twice adds two entries, so it runs twice per dispatch.
        list.Add(new _EvtHandler(handler, priority));
        // The list is re-sorted after every add, highest priority first. List.Sort is not stable,
        // so handlers with equal priority are not guaranteed to keep their registration order.
        list.Sort((_EvtHandler h1, _EvtHandler h2) => { return h2.priority.CompareTo(h1.priority); });
    }

    public void RemoveHandler(GameEvent.Type eventType, GameEventHandler handler)
    {
        if (!m_handlers.ContainsKey(eventType))
        {
            return;
        }

        var list = m_handlers[eventType];
        // Removes every entry whose delegate equals handler, whatever its priority. Removing a
        // handler that is not registered does nothing.
        list.RemoveAll(hnd => { return hnd.action == handler; });
    }

    public void Dispatch(GameElement author, GameEvent.Type eventType)
    {
        Dispatch(new GameEvent(eventType, author));
    }

    public void Dispatch(GameEvent gameEvent)
    {
        if (m_handlers.ContainsKey(gameEvent.type))
        {
            var list = m_handlers[gameEvent.type];
            // A copy is walked, so a handler may register or remove handlers for this type.
            foreach (var handler in list.ToArray())
            {
                handler.action.Invoke(gameEvent);
                // Handlers after the one that sets processed are skipped for this event.
                if (gameEvent.processed)
                {
                    break;
                }
            }
        }
    }
    #endregion Event Handling

    #region Private members
    System.Collections.Generic.Dictionary<GameEvent.Type, System.Collections.Generic.List<_EvtHandler>> m_handlers =
        new System.Collections.Generic.Dictionary<GameEvent.Type, System.Collections.Generic.List<_EvtHandler>>();
    #endregion Private members
}

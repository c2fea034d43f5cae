/*
 * Provides synchronous publish and subscribe by string id. A Notification carries the id, the
 * sender and optional user data, and NotificationCenter keeps one static handler list per id. Post
 * calls the handlers for that id immediately, in the order they were added, and an id with no
 * handlers is ignored.
 */
using System;
using System.Collections.Generic;

public class Notification {
	private string m_id;
	private object m_sender;
	private object m_userInfo;
	
	public Notification(string id, object sender, object userInfo) {
		m_id = id;
		m_sender = sender;
		m_userInfo = userInfo;
	}
	
	public string id
	{
		get
		{ 
			return m_id;
		}
	}
	public object sender
	{
		get
		{ 
			return m_sender;
		}
	}
	public object userInfo 
	{
		get 
		{ 
			return m_userInfo;
		}
	}
} 



public class NotificationCenter
{
	static private Dictionary<string, List<Action<Notification>>> m_handlers = new Dictionary<string, List<Action<Notification>>>();

	static public void Post(Notification notify) 
	{
		string notificationKey = notify.id;
		
		if(m_handlers.ContainsKey(notificationKey)) 
		{
			List<Action<Notification>> actions = m_handlers[notificationKey];
			// Handlers must not add or remove observers for this id during the post, since this
			// list is being enumerated.
			foreach(var action in actions)
			{
				action(notify);
			}
		}
		
	}
	

	static public void Post(string notificationID, object sender, object userInfo = null) 
	{
		Post(new Notification(notificationID, sender, userInfo));
	}

	
	/// <summary>
	/// A handler added twice runs twice per post.
	/// </summary>
	static public void AddObserver (string notificationID, Action<Notification> handler)
	{
		if (m_handlers.ContainsKey(notificationID)) 
		{
			List<Action<Notification>> actions = m_handlers[notificationID];
			actions.Add(handler);
		} 
		else 
		{
			List<Action<Notification>> actions = new List<Action<Notification>> ();
			actions.Add(handler);
			m_handlers.Add(notificationID, actions);
		}
	}
	
	static public void RemoveObserver (Action<Notification> handlerToRemove)
	{
		foreach (KeyValuePair<string, List<Action<Notification>>> entry in m_handlers) 
		{			
			foreach (var e in entry.Value)
			{
				// Removes only the first match in each list and stops scanning it at once, because
				// the list has just changed under the enumerator.
				if (e == handlerToRemove)
				{
					entry.Value.Remove(handlerToRemove);
					break;
				}
			}
			
		}
	}
	
	static public void RemoveAllObserversByNotifiName (string notificationName)
	{
		m_handlers.Remove(notificationName);
	}
}

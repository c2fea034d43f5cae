using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hidden-object search. The objects that can be asked for are the scene's descendants tagged
/// "HiddenObject". A script calls, in this order: PrepareTaskList (picks objects at random, leaving
/// out the names it handles itself: story items and the contents of its zones), CreateActiveZone
/// (each zone picks its share of its contents), StoreTaskList (keeps the names picked for the
/// present HOState in GameState, so that a return visit asks for the same ones, and makes their
/// tasks), its own tasks, and TaskListGenerated (fills HiddenObjectPanel). A task's GameState key
/// is "&lt;scene&gt;_&lt;object&gt;"; found objects stay gone in later visits and rounds. When
/// every object is picked the scene moves its HOState on (1 to 2, 4 to 5, which hides its portal),
/// gives m_targetToolID as a found tool and returns to m_returnLocationID.
/// </summary>
public class HiddenObjectScene : Scene
{
	public const string c_objectTag = "HiddenObject";

	protected string m_targetToolID;
	protected string m_returnLocationID;

	private List<string> m_picked = new List<string>();
	/// <summary>
	/// Whether m_picked came from GameState; zones then pick nothing of their own.
	/// </summary>
	private bool m_stored;
	private List<FindObjectTask> m_tasks = new List<FindObjectTask>();
	private List<FindObjectTask> m_toPick = new List<FindObjectTask>();
	private Dictionary<string, HiddenObjectActiveZone> m_zoneOf = new Dictionary<string, HiddenObjectActiveZone>();
	private Dictionary<MouseResponder, MouseResponder> m_hintRedirects = new Dictionary<MouseResponder, MouseResponder>();
	/// <summary>
	/// Names of objects found or hidden for good; zones do not show them again.
	/// </summary>
	private List<string> m_gone = new List<string>();

	public override void Start()
	{
		base.Start();

		HiddenObjectPanel.Show();
		InventoryPanel.Hide();
	}

	private string listKey
	{
		get { return name + "_task_list_" + HOState.GetState(name); }
	}

	private string TaskKey(string objectName)
	{
		return name + "_" + objectName;
	}

	private bool IsFound(string objectName)
	{
		object state = GameState.Get(TaskKey(objectName));
		return state != null && (float)state == 1f;
	}

	/// <summary>
	/// A direct child first, then any descendant.
	/// </summary>
	private GameObject FindItem(string objectName)
	{
		return GetChild(objectName) ?? GetChild(objectName, true);
	}

	private List<GameElement> FindItems(string[] names)
	{
		List<GameElement> items = new List<GameElement>();
		foreach (string objectName in names)
		{
			GameObject go = FindItem(objectName);
			if (go != null && go.GetComponent<GameElement>() != null)
				items.Add(go.GetComponent<GameElement>());
		}
		return items;
	}

	private void Pick(List<string> pool, int count)
	{
		for (; count > 0 && pool.Count > 0; count--)
		{
			string objectName = Randomizer.Select(pool);
			pool.Remove(objectName);
			m_picked.Add(objectName);
		}
	}

	internal bool IsGone(string objectName)
	{
		return m_gone.Contains(objectName);
	}

	/// <summary>
	/// Picks count tagged objects not found yet, leaving out the given names; on a return visit in
	/// the same HOState the stored names are taken instead.
	/// </summary>
	public void PrepareTaskList(int count, List<string> objects)
	{
		string stored = GameState.Get(listKey) as string;
		if (stored != null)
		{
			m_stored = true;
			m_picked.AddRange(stored.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			return;
		}

		List<string> pool = new List<string>();
		foreach (GameElement item in GetObjects<GameElement>(true))
		{
			if (item.gameObject.tag == c_objectTag && !objects.Contains(item.name) && !IsFound(item.name) && !pool.Contains(item.name))
				pool.Add(item.name);
		}
		Pick(pool, count);
	}

	/// <summary>
	/// Makes a zone that the open zone opens and close (if not null) shuts, showing the named
	/// objects while open; count of them (not "layer_" ones, not found yet) join the task list.
	/// A click on the open zone while the zone is not activated shows the tip tipID.
	/// </summary>
	public HiddenObjectActiveZone CreateActiveZone(ActiveZone open, GameElement close, string[] objects, int count = 0, string tipID = null)
	{
		GameObject go = new GameObject(open.name + "_ho_zone");
		go.transform.parent = transform;
		HiddenObjectActiveZone zone = go.AddComponent<HiddenObjectActiveZone>();
		List<GameElement> items = FindItems(objects);
		zone.Init(this, open, close, items, tipID);

		List<string> pool = new List<string>();
		foreach (GameElement item in items)
		{
			m_zoneOf[item.name] = zone;
			if (!item.name.StartsWith("layer_") && !IsFound(item.name) && !m_picked.Contains(item.name))
				pool.Add(item.name);
		}
		if (!m_stored)
			Pick(pool, count);

		return zone;
	}

	public void SetZoneInversedObjects(HiddenObjectActiveZone zone, params string[] objects)
	{
		zone.SetInversed(FindItems(objects));
	}

	/// <summary>
	/// Keeps the names picked so far in GameState (on the first visit of this HOState) and makes
	/// their tasks, ahead of the ones the script adds next.
	/// </summary>
	public void StoreTaskList()
	{
		if (!m_stored)
			GameState.Set(listKey, string.Join(",", m_picked.ToArray()));

		foreach (string objectName in m_picked)
			AddFindObjectTask(objectName);
	}

	/// <summary>
	/// A task to find the named object, or trigger when given.
	/// </summary>
	public FindObjectTask AddFindObjectTask(string name, GameElement trigger = null)
	{
		GameObject reference = trigger != null ? trigger.gameObject : FindItem(name);
		FindObjectTask task = new FindObjectTask(TaskKey(name), reference);
		m_tasks.Add(task);
		return task;
	}

	/// <summary>
	/// A task whose object cannot be taken until ActivateEnclosedTask frees it; freed stays freed on
	/// later visits.
	/// </summary>
	public FindObjectTask AddFindEnclosedObjectTask(string name, GameElement trigger = null)
	{
		FindObjectTask task = AddFindObjectTask(name, trigger);
		task.enclosed = !task.complete && !GameState.Has(task.name + "_free");
		if (task.enclosed)
			task.trigger.ignoreMouse = true;
		return task;
	}

	public void ActivateEnclosedTask(FindObjectTask task)
	{
		task.enclosed = false;
		GameState.Set(task.name + "_free", true);

		GameElement item = task.reference.GetComponent<GameElement>();
		item.Show();
		item.ignoreMouse = false;
		UpdateHighlights();
	}

	/// <summary>
	/// A task for an object that shows and hides with the zone.
	/// </summary>
	public void AddFindObjectTaskToActiveZone(HiddenObjectActiveZone zone, string name)
	{
		FindObjectTask task = AddFindObjectTask(name);
		m_zoneOf[name] = zone;
		zone.Add(task.reference.GetComponent<GameElement>());
	}

	/// <summary>
	/// While to can be clicked, a hint that would point at from points at to.
	/// </summary>
	public void RegisterHintRedirecting(MouseResponder from, MouseResponder to)
	{
		m_hintRedirects[from] = to;
	}

	/// <summary>
	/// Hides the named object for good (taken in an earlier round, or not part of this one).
	/// </summary>
	public void HideItem(string name)
	{
		GameObject go = FindItem(name);
		if (go != null)
			go.GetComponent<GameElement>().Hide();
		m_gone.Add(name);
	}

	private void Remove(GameElement item)
	{
		item.Hide();
		m_gone.Add(item.name);
	}

	/// <summary>
	/// Ends the set-up: objects found before are hidden, the panel lists every task (found ones in
	/// gray), and picks are followed from now on.
	/// </summary>
	public void TaskListGenerated()
	{
		foreach (GameElement item in GetObjects<GameElement>(true))
		{
			if (item.gameObject.tag == c_objectTag && IsFound(item.name))
				Remove(item);
		}

		HiddenObjectPanel.Clear();
		foreach (FindObjectTask task in m_tasks)
		{
			HiddenObjectPanel.AddTaskDescription(task);
			if (!task.complete)
				m_toPick.Add(task);
		}
		// A task found before calls OnItemPick at once.
		foreach (FindObjectTask task in m_tasks)
			task.onComplete += OnItemPick;
		UpdateHighlights();

		if (m_toPick.Count == 0)
			Finish();
	}

	/// <summary>
	/// Called when a task is completed, and at once for one found before; the default takes the
	/// object (or hides it, when found before).
	/// </summary>
	public virtual void OnItemPick(Task task)
	{
		FindObjectTask found = (FindObjectTask)task;
		if (task.complete)
			Remove(found.reference.GetComponent<GameElement>());
		else
			OnItemPickNow(found);
	}

	/// <summary>
	/// Takes the object: it fades out, its name turns gray, and the last one ends the search.
	/// </summary>
	protected void OnItemPickNow(FindObjectTask task)
	{
		GameElement item = task.reference.GetComponent<GameElement>();
		PlaySound("common/take_item");
		item.ignoreMouse = true;
		item.FadeOutAndHide();
		m_gone.Add(item.name);

		TextMesh description = HiddenObjectPanel.GetTaskDestription(item.name);
		if (description != null)
			description.renderer.material.color = Color.gray;

		m_toPick.Remove(task);
		if (m_toPick.Count == 0)
			Finish();
	}

	private void Finish()
	{
		if (m_complete)
			return;
		m_complete = true;

		HOState.ProgressTo(name, HOState.GetState(name) + 1);
		// Given as a found tool whose trigger is the scene itself; OnToolFoundFinish then returns.
		if (m_targetToolID != null && !Tools.Have(m_targetToolID))
			OnToolFound(new FindToolTask(m_targetToolID, null, this));
		else
			App.LoadLevel(m_returnLocationID);
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		if (m_complete)
			App.LoadLevel(m_returnLocationID);
	}

	/// <summary>
	/// Names in the panel are highlighted while their object cannot be reached: enclosed, or in a
	/// zone that is shut.
	/// </summary>
	internal void UpdateHighlights()
	{
		foreach (FindObjectTask task in m_toPick)
		{
			HiddenObjectActiveZone zone;
			bool shut = task.enclosed || (m_zoneOf.TryGetValue(task.reference.name, out zone) && !zone.isOpen);
			HiddenObjectPanel.HighlightAZEnclosedItem(task.reference.name, shut);
		}
	}

	/// <summary>
	/// Points at an object still to find (or, while it is out of reach, at its zone's open zone),
	/// or where RegisterHintRedirecting sends that; Scene's hint when none can be clicked.
	/// </summary>
	public override Vector2? HintCandidate()
	{
		List<FindObjectTask> tasks = new List<FindObjectTask>();
		List<MouseResponder> targets = new List<MouseResponder>();
		foreach (FindObjectTask task in m_toPick)
		{
			MouseResponder target = task.reference.GetComponent<MouseResponder>();
			HiddenObjectActiveZone zone;
			if (target.ignoreMouse && !task.enclosed && m_zoneOf.TryGetValue(task.reference.name, out zone) && !zone.isOpen)
				target = zone.openZone;
			MouseResponder redirected;
			if (m_hintRedirects.TryGetValue(target, out redirected) && !redirected.ignoreMouse)
				target = redirected;
			if (!target.ignoreMouse)
			{
				tasks.Add(task);
				targets.Add(target);
			}
		}

		if (tasks.Count == 0)
			return base.HintCandidate();

		FindObjectTask chosen = tasks.Count == 1 ? tasks[0] : Randomizer.Select(tasks, t => t.reference.name != m_lastHintedName);
		m_lastHintedName = chosen.reference.name;
		return targets[tasks.IndexOf(chosen)].transform.position;
	}
}

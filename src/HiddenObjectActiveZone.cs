using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place in a hidden-object scene that opens (a chest, a door, a hatch): a click on its open
/// zone shows the objects inside and hides the inversed ones (lying on the lid), a click on its
/// close element, if it has one, shuts it again. Made by HiddenObjectScene.CreateActiveZone; found
/// or removed objects stay hidden.
/// </summary>
public class HiddenObjectActiveZone : ActiveZone
{
	public string SoundOpen;
	public string SoundClose;
	public Action onOpen;

	private HiddenObjectScene m_scene;
	private ActiveZone m_open;
	private GameElement m_close;
	private List<GameElement> m_objects;
	private List<GameElement> m_inversed = new List<GameElement>();
	/// <summary>
	/// Tip shown by a click on the open zone while the zone is not activated; none when empty.
	/// </summary>
	private string m_tipID;
	private bool m_isOpen;

	/// <summary>
	/// Whether a click on the open zone opens it. It is this zone's own visibility, so Activate and
	/// Show set it too.
	/// </summary>
	public bool activated
	{
		get { return visible; }
		set { visible = value; }
	}

	public bool isOpen
	{
		get { return m_isOpen; }
	}

	public ActiveZone openZone
	{
		get { return m_open; }
	}

	public void Init(HiddenObjectScene scene, ActiveZone open, GameElement close, List<GameElement> objects, string tipID)
	{
		m_scene = scene;
		m_open = open;
		m_close = close;
		m_objects = objects;
		m_tipID = tipID;

		m_open.onMouseClick += OnOpenClick;
		if (m_close != null)
		{
			m_close.onMouseClick += OnCloseClick;
			m_close.Hide();
		}
		ShowObjects();
	}

	public void Deactivate()
	{
		Hide();
	}

	/// <summary>
	/// The zone takes no part in this round: it stays shut and its open zone is hidden.
	/// </summary>
	public void Disable()
	{
		Deactivate();
		m_open.Hide();
	}

	public void Add(GameElement item)
	{
		if (!m_objects.Contains(item))
		{
			m_objects.Add(item);
			ShowObjects();
		}
	}

	public void SetInversed(List<GameElement> objects)
	{
		m_inversed = objects;
		ShowObjects();
	}

	private void OnOpenClick(MouseResponder zone)
	{
		if (!activated)
		{
			if (!string.IsNullOrEmpty(m_tipID))
				m_scene.ShowTip(m_tipID);
			return;
		}

		m_isOpen = true;
		if (SoundOpen != null)
			m_scene.PlaySound(SoundOpen);
		m_open.Hide();
		if (m_close != null)
			m_close.Show();
		ShowObjects();

		if (onOpen != null)
			onOpen();
	}

	private void OnCloseClick(MouseResponder zone)
	{
		m_isOpen = false;
		if (SoundClose != null)
			m_scene.PlaySound(SoundClose);
		m_close.Hide();
		m_open.Show();
		ShowObjects();
	}

	private void ShowObjects()
	{
		foreach (GameElement item in m_objects)
			item.visible = m_isOpen && !m_scene.IsGone(item.name);
		foreach (GameElement item in m_inversed)
			item.visible = !m_isOpen && !m_scene.IsGone(item.name);
		m_scene.UpdateHighlights();
	}
}

using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Это объект на карте, взаимодействие с которым приводит к открытию HO сцены
/// Его состояние зависит от того, открыто ли это HO, пройдено ли оно и т.д.
/// </summary>
public class HOPortal : ActiveZone
{
	[SerializeField] private ZonalContainer m_particles;

    /// <summary>
    /// Particles follow the portal's visibility, including their children.
    /// </summary>
    public override bool visible
    {
        get
        {
            return base.visible;
        }
        set
        {
            base.visible      = value;
            if(m_particles != null)
                m_particles.gameObject.SetActiveRecursively(value);
        }
    }

	/// <summary>
	/// Empty when userInfo has no "levelID" or holds a non-string value.
	/// </summary>
	private string levelID
	{
		get
		{
			return userInfo.ContainsKey("levelID") ? userInfo["levelID"] as string : "";
		}
	}

	/// <summary>
	/// Shows the portal only for states 1 and 4 and returns true then; other states hide it.
	/// Without a level id nothing changes and false is returned.
	/// </summary>
	public bool ShowIfNeeded()
	{
		string id = levelID;

		if(id.Length > 0)
		{
			switch (state)
			{
				case 1:
				case 4:
					Show();
					return true;

				default:
					Hide();
					break;
			}
		}
		return false;
	}

	public int state
	{
		get
		{
			return HOState.GetState(levelID);
		}
		set
		{
			HOState.SetState(levelID, value);
		}
	}
}

/*
 * Describes one inventory item: its key name, a display name that starts equal to it, icon and
 * image textures, a state (PLACED or TAKEN), a piece count and a found-pieces counter. Tools keeps
 * one registered template per name. Clone makes the per-profile copy that Profile stores, saves
 * and restores.
 */
using System;
using UnityEngine;

public class Tool
{   
    private string m_name;
    private string m_localizedName;
    
    private Texture m_icon;
    private Texture m_image;

	private int m_piecesFound = 0;

    /// <summary>
    /// Values of state.
    /// </summary>
    public static class State
    {
        /// <summary>Used up, e.g. by ApplyToolTask.</summary>
        public const int PLACED = 0;
        /// <summary>Taken and still usable.</summary>
        public const int TAKEN = 1;
    }

    /// <summary>
    /// A new tool starts as TAKEN, so it counts as alive in Tools.GetAllAlive and HaveAlive.
    /// </summary>
    private int m_state = State.TAKEN;

	/// <summary>
	/// 1 unless set otherwise; Tools.Create sets it on the multi-piece templates.
	/// </summary>
	private int m_pieces = 1;
	
    public Tool(string name, string iconTextureName, string imageTextureName)
    {
        m_name = name;
        m_localizedName = name;

        // An empty name skips loading and leaves the texture null; a null name would throw here.
        if (iconTextureName.Length > 0)
        {
            UnityEngine.Object icon = Resources.Load(iconTextureName);
            // Unity's Object converts to false when null, so a missing asset gives null. An asset
            // that is not a Texture makes the cast throw InvalidCastException.
            m_icon = icon ? (Texture)icon : null;
        }

        if (imageTextureName.Length > 0)
        {
            UnityEngine.Object image = Resources.Load(imageTextureName);
            m_image = image ? (Texture)image : null;
        }
    }

    public Tool(string name, Texture icon, Texture image)
    {
        m_name = name;
        m_localizedName = name;

        m_icon = icon;
        m_image = image;
    }

    /// <summary>
    /// Used only by Clone, which fills the fields through an object initializer.
    /// </summary>
    private Tool()
    {}
    
    /// <summary>
    /// Textures are shared by reference, pieces and both names are copied, state is reset to TAKEN,
    /// and piecesFound starts at 0. Profile.Load therefore sets state and piecesFound afterwards.
    /// </summary>
    public Tool Clone()
    {
        return new Tool() {
            m_name = m_name,
            m_localizedName = m_localizedName,
            m_state = State.TAKEN,
            m_icon = m_icon, 
            m_image = m_image, 
            pieces = pieces
        };
    }

    public string name
    {
        get { return m_name; } 
        // Renaming a tool after it is in a profile does not rekey Profile's inventory, which keeps
        // the old name as key.
        set { m_name = value; }
    }

    public string localizedName
    {
        get { return m_localizedName; }
        set { m_localizedName = value; }
    }


    public int state
    {
        get { return m_state; }
        set { m_state = value; }
    }

    public Texture icon 
    {
        get { return m_icon; }
        set { m_icon = value; }
    }
    
    public Texture image 
    {
        get { return m_image; }
        set { m_image = value; }
    }

    public int pieces
    {
        get { return m_pieces; }
        set { m_pieces = value; }
    }
	
    public int piecesFound
    {
        get { return m_piecesFound; }
        set { m_piecesFound = value; }
    }	
}

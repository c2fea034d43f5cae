/*
 * Holds one player's saved game: name, last level, options, a Tool inventory, a name-to-value
 * state table and a journal. Profile.Save writes this as XML under the save folder, checksums the
 * file bytes, then appends the checksum as the last child. Profile.Load removes that child,
 * re-saves the document to a temporary file and compares checksums before reading any field.
 * Profiles keeps the loaded profiles with an index for the current one. It loads every .xml file,
 * deletes the files that fail, and saves them all back; Tools reads the current inventory through
 * Profiles.current.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class represents game profile.
/// </summary>
public class Profile
{
    /// <summary>
    /// Also names the save file: Save writes &lt;name&gt;.xml into Profiles.GetSavePath().
    /// </summary>
    private string m_name			= null;
    private bool m_IsCurrent 		= false;
    private string m_lastLevel 		= string.Empty;
	
	

    private ProfileOptions m_options = new ProfileOptions();
    /// <summary>
    /// Keyed by Tool.name as it was when the tool was added; renaming a tool later does not rekey
    /// it.
    /// </summary>
    private Dictionary<string, Tool> m_inventory = new Dictionary<string, Tool>();
    /// <summary>
    /// Values are whatever SetState stored, or, after Load, a bool, float or string as GetValue
    /// parsed them. Save calls ToString on each value, so a null value would throw there.
    /// </summary>
    private Dictionary<string, object> m_states = new Dictionary<string, object>();

	public Journal journal = new Journal();
	
    public Profile()
    {}

    public Profile(string name)
    {
        m_name = name;
    }

    public string name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    public string lastLevel
    {
        get { return m_lastLevel; }
        set { m_lastLevel = value; }
    }

    public bool isCurrent
    {
        get { return m_IsCurrent; }
        set { m_IsCurrent = value; }
    }

    public ProfileOptions options
    {
        get { return m_options; }
        set { m_options = value; }
    }

    public Dictionary<string, object> states
    {
        get { return m_states; }
    }


	
    public void SetState(string stateName, object stateValue)
    {
        // Add-or-replace: a repeated name overwrites the old value.
        if (m_states.ContainsKey(stateName))
        {
            m_states[stateName] = stateValue;
        }
        else
        {
            m_states.Add(stateName, stateValue);
        }
    }

    public object GetState(string stateName)
    {
        if (m_states.ContainsKey(stateName))
        {
            return m_states[stateName];
        }
        return null;
    }

    public bool HasState(string stateName)
    {
        return m_states.ContainsKey(stateName);
    }

    public void RemoveState(string stateName)
    {
        if (m_states.ContainsKey(stateName))
        {
            m_states.Remove(stateName);
        }
    }

    /// <summary>
    /// Clears progress only; the name, last level, current flag and options are kept.
    /// </summary>
    public void ResetStates()
    {
        m_states.Clear();
		m_inventory.Clear();
		journal.Clear();
    }

	// Inventory
	
    public string[] GetTools()
    {
        // The keys are copied into a new array, so callers may change the inventory while walking
        // the result.
        Dictionary<string, Tool>.KeyCollection keys = m_inventory.Keys;
        string[] result = new string[keys.Count];
        keys.CopyTo(result, 0);
        return result;
    }

    public Tool GetTool(string name)
    {
        if (m_inventory.ContainsKey(name))
        {
            return m_inventory[name];
        }
        return null;
    }

    public void AddTool(Tool tool)
    {
        // A tool whose name is already in the inventory is ignored, and the first object stays
        // stored.
        if (GetTool(tool.name) == null)
        {
            m_inventory.Add(tool.name, tool);
        }
    }

    public bool SetToolState(string toolName, int state)
    {
        Tool tool = GetTool(toolName);
        // Returns false and changes nothing when the profile does not hold that tool.
        if (tool != null)
        {
            tool.state = state;
            return true;
        }
        return false;
    }


    public void Save()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;

        // The file is overwritten in place; Profiles.Load later picks it up by its .xml ending.
        string fileName = Path.Combine(Profiles.GetSavePath(), name + ".xml");
        XmlWriter writer = XmlWriter.Create(fileName, settings);
       

        writer.WriteStartElement("Profile");
        // Load rejects any file whose Version differs from Profiles.Version.
        writer.WriteAttributeString("Version", Profiles.Version.ToString());
        writer.WriteAttributeString("Name", m_name);
        writer.WriteAttributeString("LastLevel", m_lastLevel);
        // bool.ToString gives "True" or "False", which bool.Parse in Load accepts.
        writer.WriteAttributeString("Current", m_IsCurrent.ToString());

        // serialize settings
        writer.WriteStartElement("Options");
        // float.ToString here and float.Parse in Load both follow the current culture.
        writer.WriteAttributeString("SoundVolume", options.soundVolume.ToString());
        writer.WriteAttributeString("MusicVolume", options.musicVolume.ToString());
        writer.WriteAttributeString("VoiceVolume", options.voiceVolume.ToString());
        writer.WriteAttributeString("InterNoiseVolume", options.interNoiseVolume.ToString());
        writer.WriteAttributeString("Fullscreen", options.fullScreen.ToString());
        writer.WriteAttributeString("CustomCursor", options.customCursor.ToString());
        writer.WriteAttributeString("GameType", options.gameType.ToString());
        writer.WriteEndElement();

        // serialize inventory
        if (m_inventory.Count > 0)
        {
            writer.WriteStartElement("ToolMap");
            foreach (KeyValuePair<string, Tool> pair in m_inventory)
            {
                Tool tool = pair.Value;

                writer.WriteStartElement("Tool");
                writer.WriteAttributeString("Name", pair.Key);
                writer.WriteAttributeString("State", tool.state.ToString());

                // Pieces is written only when above 0; a missing attribute leaves a loaded tool at
                // its clone's 0.
                if (tool.piecesFound > 0) {
                    writer.WriteAttributeString("Pieces", tool.piecesFound.ToString());
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // serialize states
        if (m_states.Count > 0)
        {
            writer.WriteStartElement("States");
            foreach (KeyValuePair<string, object> pair in m_states)
            {
                writer.WriteStartElement("State");
                writer.WriteAttributeString("Name", pair.Key);
                // Types come back through GetValue: true is written as "True" and reloads as a
                // bool, and 1f is written as "1" and reloads as a float.
                writer.WriteAttributeString("Value", pair.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

		// save journal
		journal.Save(writer);
		
        writer.WriteEndElement();
        // WriteEndDocument closes any element still open.
        writer.WriteEndDocument();

        writer.Flush();
        // The writer is closed before the file is read back, so the checksum sees all the bytes
        // and the file is not held open.
        writer.Close();

        // calc checksum
        uint checksum = CalcChecksumForFile(fileName);
        // load into xmld
        XmlDocument doc = new XmlDocument();
        doc.Load(fileName);
        // add a checksum node with the value
        XmlNode checksumNode = doc.CreateNode(XmlNodeType.Element, "checksum", null);
        checksumNode.InnerText = checksum.ToString();
        // Appended as the Profile element's last child, after the journal.
        doc.DocumentElement.AppendChild(checksumNode);
        // re-save the xmld
        doc.Save(fileName);
    }
    
	private int GetFileSize(string fileName) {
		FileInfo info = new FileInfo (fileName);
		// FileInfo.Length is a long; the cast assumes the file fits in an int.
		return (int)info.Length;
	}
	
	private uint CalcChecksumForFile(string fileName, int sizeOffset = 0) {
        // With the default sizeOffset of 0, the whole file is checksummed.
        int fileSize = GetFileSize(fileName) - sizeOffset;
        uint checksum = 0;
        using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open))) {
            // The bytes go to MathUtilities.Crc32 with a starting value of 0 and their count.
            checksum = MathUtilities.Crc32(0, reader.ReadBytes(fileSize), fileSize);
        }
        return checksum;
    }
	
	/// <summary>
	/// Returns the attribute's value, or string.Empty when it is missing or xNode is null. The
	/// OuterXml substring test also matches text in child elements; a false hit then makes
	/// GetNamedItem return null. The resulting NullReferenceException is caught and logged, so both
	/// routes end in string.Empty.
	/// </summary>
	private static string GetSafeNodeAttribute(
		System.Xml.XmlNode xNode, string sAttributeName)
	{
		try
		{
			if( xNode.OuterXml.IndexOf( sAttributeName + "=\"" )> -1  )
				return xNode.Attributes.GetNamedItem( sAttributeName ).Value;

			return string.Empty;
		}
		catch( Exception ex ) {
            LOG.Log(ex.ToString());
		}
		   		
		return string.Empty;
	}
	
	/// <summary>
	/// Tries bool, then float, then keeps the string. Examples: "True" gives true, "1" gives 1f
	/// because bool.Parse rejects it, and "hall" stays a string.
	/// </summary>
	private object GetValue( string value )
	{
		
		try
		{
			return bool.Parse( value );			
		}
		catch( Exception )
		{			
			try
			{
				return float.Parse( value );			
			}
			catch( Exception )
			{				
				return value;
			}
		}
 		
	}
	
	
    public bool Load(string fileName)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references such as DTDs are not fetched while loading.
            doc.XmlResolver = null;
            // Profiles.Load passes full paths, and Path.Combine returns its second argument when
            // that is rooted, so fullPath is the file itself.
            string fullPath = Path.Combine(Profiles.GetSavePath(), fileName);
            doc.Load(fullPath);
            XmlNode rootNode = doc.SelectSingleNode("Profile");
            if (rootNode == null) {
                UnityEngine.Debug.Log("file reading error");
                return false;
            }
            XmlNode checkSumNode = rootNode.SelectSingleNode("checksum");
            if (checkSumNode == null) {
                UnityEngine.Debug.Log("no checksum node");
                return false;
            }
            uint checkSum = uint.Parse(checkSumNode.InnerText);
            // The checksum node is removed before re-saving, so the recomputed value excludes it,
            // as in Save.
            rootNode.RemoveChild(checkSumNode);
            doc.Save(fullPath+".tmp");
            uint calculatedChecksum = CalcChecksumForFile(fullPath+".tmp");
            // The temporary file is deleted before comparing, so a mismatch leaves none behind.
            File.Delete(fullPath+".tmp");
            if (checkSum != calculatedChecksum) {
            	UnityEngine.Debug.Log("checksum mismatch");
                UnityEngine.Debug.Log("current " + calculatedChecksum);
                UnityEngine.Debug.Log("stored " + checkSum);
                return false;
            }
            rootNode = doc.SelectSingleNode("Profile");
            if (rootNode == null)
            {
            	UnityEngine.Debug.Log("file reading error");
            	return false;
            }
            // A missing Version attribute reads as string.Empty and also fails this test.
            if (GetSafeNodeAttribute(rootNode, "Version") != Profiles.Version.ToString())
            {
				doc = null;
                return false;
            }

            m_name = GetSafeNodeAttribute(rootNode, "Name");
            m_lastLevel = GetSafeNodeAttribute(rootNode, "LastLevel");
            // A missing Current attribute gives bool.Parse("") a FormatException. The outer catch
            // turns that into a false return, and Profiles.Load then deletes the file.
            m_IsCurrent = bool.Parse(GetSafeNodeAttribute(rootNode, "Current"));

            // deserialize settings
            XmlNode optionsNode = rootNode.SelectSingleNode("Options");
            // A missing Options node or attribute fails the whole load the same way, through
            // float.Parse or bool.Parse of string.Empty.
            options.soundVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "SoundVolume"));
            options.musicVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "MusicVolume"));
			options.voiceVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "VoiceVolume"));
			options.interNoiseVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "InterNoiseVolume"));
            options.fullScreen = bool.Parse(GetSafeNodeAttribute(optionsNode, "Fullscreen"));
            options.customCursor = bool.Parse(GetSafeNodeAttribute(optionsNode, "CustomCursor"));
            options.gameType = XMLTools.GetAttributeInt(optionsNode, "GameType", -1);

            // Get the tool list
            XmlNodeList toolList = rootNode.SelectNodes("ToolMap/Tool");
            for (int i = 0; i < toolList.Count; i++)
            {
                // Each tool has its own try, so an unregistered name (KeyNotFoundException from
                // the registry) or a bad State is logged and skipped while the other tools still
                // load.
                try 
                {
                string name = GetSafeNodeAttribute(toolList[i], "Name");
                string state = GetSafeNodeAttribute(toolList[i], "State");
                if (name != string.Empty && state != string.Empty)
                {
                    // Clone resets state to TAKEN and piecesFound to 0, so both are taken from the
                    // file.
                    Tool tool = Tools.Registered()[name].Clone();
                    tool.state = int.Parse(state);
                        // Tool is a class, so setting piecesFound after AddTool still reaches the
                        // stored object, unless a duplicate name made AddTool ignore this one.
                        AddTool(tool);
                        string pieceFoundStr = GetSafeNodeAttribute(toolList[i], "Pieces");
                        if(pieceFoundStr.Length>0){
                            tool.piecesFound = int.Parse(pieceFoundStr);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LOG.Log(ex.ToString());
                }
            }

            // Get the level states
            XmlNodeList stateList = rootNode.SelectNodes("States/State");
            for (int i = 0; i < stateList.Count; i++)
            {
                try
                {
                    string name = GetSafeNodeAttribute(stateList[i], "Name");
                    string value = GetSafeNodeAttribute(stateList[i], "Value");
                    // Entries with an empty name or value are skipped.
                    if (name != string.Empty && value != string.Empty)
                    {
                        // A repeated name makes Dictionary.Add throw ArgumentException, which is
                        // caught per entry, so the first value stays.
                        m_states.Add(name, GetValue( value ));
                    }
                }
                catch (Exception ex)
                {
                    LOG.Log(ex.ToString());
                }
            }

			// load journal
			journal.Load(rootNode);
        }
        catch (Exception ex)
        {
            LOG.Log(ex.ToString());
            return false;
        }

        return true;
    }

    public void Apply()
    {
        // Pushes the stored options into the audio system, the screen and the cursor choice;
        // nothing here writes back to the profile.
        AudioSystem.SoundVolume = options.soundVolume;
        AudioSystem.MusicVolume = options.musicVolume;
        AudioSystem.InternoiseVolume = options.interNoiseVolume;
		AudioSystem.VoiceVolume = options.voiceVolume;
		
		UnityEngine.Screen.fullScreen = options.fullScreen;
        // The cursor option is inverted: customCursor true means the system cursor is off.
        App.useSystemCursor = !options.customCursor;
    }
}

/// <summary>
/// Class for managing profiles.
/// </summary>
public static class Profiles
{
    /// <summary>
    /// Version of the save file. Needed for compatibility checking.
    /// </summary>
    public const int Version = 1;

    /// <summary>
    /// Filled only by AddProfile and Load; Load clears it first.
    /// </summary>
    private static List<Profile> m_Profiles = new List<Profile>();
    /// <summary>
    /// The index that current returns. isCurrent flags are set alongside it, but current goes by
    /// this index alone.
    /// </summary>
    private static int m_CurrentIndex = 0;
    /// <summary>
    /// Names of profiles whose files failed to load; Load appends to it without clearing, so names
    /// from earlier calls remain.
    /// </summary>
    private static List<string> m_corruptProfiles = new List<string>();

    public static Profile current
    {
        get
        {
            if (m_Profiles.Count > 0)
            {
                // With profiles present, this returns the profile at m_CurrentIndex even if its
                // isCurrent flag is false, for example a first profile added with asCurrent false.
                return m_Profiles[m_CurrentIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// Returns false and adds nothing if a profile with that name already exists; with asCurrent the
    /// new profile becomes the current one.
    /// </summary>
    public static bool AddProfile(string name, bool asCurrent)
    {
        for (int i = 0; i < m_Profiles.Count; ++i)
        {
            // Names are compared with ==, which is ordinal and case-sensitive.
            if (m_Profiles[i].name == name)
            {
                return false;
            }
        }

        Profile profile = new Profile(name);
        if (asCurrent)
        {
            for (int i = 0; i < m_Profiles.Count; ++i)
            {
                m_Profiles[i].isCurrent = false;
            }
            // Count before the Add is the new profile's index once it is appended.
            m_CurrentIndex = m_Profiles.Count;
        }
        profile.isCurrent = asCurrent;
        m_Profiles.Add(profile);
        return true;
    }

    public static List<string> GetProfileNames()
    {
        List<string> profiles = new List<string>();
        for (int i = 0; i < m_Profiles.Count; ++i)
        {
            profiles.Add(m_Profiles[i].name);
        }
        return profiles;
    }

    public static void SetCurrent(string name)
    {
        for (int i = 0; i < m_Profiles.Count; ++i)
        {
            // An unknown name clears every isCurrent flag but leaves m_CurrentIndex unchanged.
            if (m_Profiles[i].name == name)
            {
                m_Profiles[i].isCurrent = true;
                m_CurrentIndex = i;
            }
            else
            {
                m_Profiles[i].isCurrent = false;
            }
        }
    }

    public static void Remove(string name)
    {
        for (int i = 0; i < m_Profiles.Count; ++i)
        {
            if (m_Profiles[i].name == name)
            {
                // The loop breaks right after removal, so the shifted indices are never visited;
                // m_CurrentIndex follows its profile down, or stays on the list's last one.
                m_Profiles.Remove(m_Profiles[i]);
                // Example: [A, B, C] with current 2. Removing C leaves count 2, equal to the
                // index, so current moves to B at 1. Removing A instead moves the index to 1,
                // which still points at C.
                if (m_CurrentIndex > i || (m_CurrentIndex == m_Profiles.Count && m_CurrentIndex > 0))
                {
                    m_CurrentIndex--;
                }
                try
                {
                    // Uses the same folder and <name>.xml naming as Profile.Save; a delete failure
                    // is only logged.
                    File.Delete(GetSavePath() + "/" + name + ".xml");
                }
                catch (Exception ex)
                {
                    LOG.Log(ex.ToString());
                }
                break;
            }
        }
    }

    public static void ApplyCurrent()
    {
        // Goes by the isCurrent flags, not m_CurrentIndex. When several profiles are flagged, each
        // is applied in list order and the last one's options win.
        for (int i = 0; i < m_Profiles.Count; ++i)
        {
            if (m_Profiles[i].isCurrent)
            {
                m_Profiles[i].Apply();
            }
        }
    }

    public static string GetSavePath()
    {
        // The "_Survey" suffix takes precedence over "_CE" when both flags are set.
        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + App.COMPANY_NAME + "/" + App.PRODUCT_NAME;
        if( App.SURVEY )
            path += "_Survey";
        else
            if( App.COLLECTORS_EDITION )
                path += "_CE";


        // The folder is created on demand on every call, so callers can rely on it existing.
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        return path;
    }

    public static void Save()
    {
        for (int i = 0; i < m_Profiles.Count; ++i)
        {
            // There is no catch, so an exception from one profile stops the profiles after it from
            // being saved.
            m_Profiles[i].Save();
        }
    }

    public static bool Load()
    {
        m_Profiles.Clear();

        // GetSavePath is absolute, so GetFiles returns full paths; Profile.Load relies on this
        // through Path.Combine.
        string[] files = Directory.GetFiles(GetSavePath());
        bool isSomeCurrent = false;
        int count = 0;
        foreach (string filename in files)
        {
            Profile profile = new Profile();
            // Keeps only names whose first ".xml" is at the very end. Example: "C:/x/Bob.xml" has
            // it at 8, which equals length 12 minus 4, so it is kept; "Bob.xml.tmp" is skipped.
            if (filename.IndexOf(".xml") != filename.Length-4) {
                continue;
            }

            // Any false return lands in the else branch below, including a checksum or Version
            // mismatch.
            if (profile.Load(filename))
            {
                m_Profiles.Add(profile);
                if (profile.isCurrent)
                {
                    isSomeCurrent = true;
                    // count rises only on success, so it equals the profile's index in m_Profiles.
                    // When several files are flagged current, the last one loaded wins.
                    m_CurrentIndex = count;
                }
                count++;
            }
            else
            {
                FileInfo info = new FileInfo (filename);
                // The name is the file name up to its last dot. The file itself is then deleted.
                m_corruptProfiles.Add(info.Name.Substring(0, info.Name.LastIndexOf(".")));
                LOG.Log(m_corruptProfiles[m_corruptProfiles.Count-1]);
                File.Delete(filename);
            }
        }
        // When no loaded profile was flagged, the first profile becomes current.
        if (m_Profiles.Count > 0 && !isSomeCurrent)
        {
            m_CurrentIndex = 0;
            current.isCurrent = true;
            isSomeCurrent = true;
        }
        // After the fallback, isSomeCurrent is true whenever a profile loaded, so this returns
        // whether any profile loaded.
        return m_Profiles.Count > 0 && isSomeCurrent;
    }
	
	public static List<string> corruptProfiles{
		get{return m_corruptProfiles;}
	}
	
}

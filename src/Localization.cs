/*
 * Holds named string tables loaded from the text assets in one Resources directory, one table per
 * asset, keyed by the asset's name. Init must run before any lookup. GetString(key) reads the
 * table named common, and GetString(key, table) reads any other table. A missing table yields an
 * empty string, while a missing key yields a marker string starting with $No str; both cases are
 * logged. Tables use a line-based key = value format with # comment lines and backslash-n escapes
 * for line breaks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

public static class Localization
{
	public class LocalizationTable
	{
		private Dictionary<string, string> m_data = new Dictionary<string, string>();
		public LocalizationTable()
		{
		
		}
		
		/// <summary>
		/// An unknown key gives an empty string, so the static GetString methods report a key with
		/// an empty value as missing.
		/// </summary>
		public string GetString(string key)
		{
			if (!m_data.ContainsKey(key))
			{
				return string.Empty;
			}
			
			return m_data[key];
		}
		
		public void SetString(string key, string value)
		{
			if (!m_data.ContainsKey(key)) 
			{
				m_data.Add(key, value);
			}
			
			m_data[key] = value;
		}		
		
		public void Load(UnityEngine.TextAsset textAsset)
		{
			using (StreamReader reader = new StreamReader(new MemoryStream(textAsset.bytes)))
			{
				string line = string.Empty;
				while ((line = reader.ReadLine()) != null)
				{
					// Empty lines, lines whose first character is #, and lines without = are
					// skipped.
					if (line != string.Empty && line[0] != '#')
					{
						string[] keyValueStrings = line.Split('=');
						if (keyValueStrings.Length > 1)
						{
							// All spaces are stripped from the key, so "my key = x" is stored
							// under mykey, and the value is trimmed.
							string Key = keyValueStrings[0].Replace(" ", string.Empty);
							string Value = keyValueStrings[1];
							Value = Value.Trim();
							// Multiline text support
							while (Value.Contains("\\n"))
							{
								int position = Value.IndexOf("\\n");
								string unescaped = string.Empty;
								if (position >= 0)
								{
									unescaped = unescaped + Value.Substring(0, position) + '\n';
								}
								if (position < Value.Length - 2)
								{
									unescaped += Value.Substring((Value.IndexOf("\\n") + 2));
								}

								Value = unescaped;
							}
							// A repeated key makes Add throw; Init catches the exception, logs the
							// file, and leaves that whole table out.
							m_data.Add(Key, Value);
						}		
					}
				}
			}
		}

		public void SaveByAbsoluteName(string fileName, Encoding encoding = null)
		{
			if (encoding == null) encoding = System.Text.Encoding.UTF8;
			StreamWriter sw = new StreamWriter (fileName, false, encoding);
			
			foreach (var key in m_data.Keys) 
			{
				string val = GetString(key);
				// Line breaks are written back as backslash-n so Load can restore them; the file
				// is overwritten.
				val = val.Replace("\n", "\\n");

				sw.WriteLine(key + " = " + val);
			}
						
			sw.Flush();
			sw.Close();
		}

		public void Save (string fileName)
		{
			string path = "Assets/Resources/" + fileName;
			this.SaveByAbsoluteName(path, null);
		}
		
		public List<string> GetKeys()
		{
			List<string> keys = new List<string>();
			
			foreach (var key in m_data.Keys) 
			{
				keys.Add(key);
			}
			
			return keys;
		}
	}

	private static Dictionary<string, LocalizationTable> m_Tables = new Dictionary<string, LocalizationTable>();
	private static string s_localizationRootDir = string.Empty;

	public static void Init(string localizationDirectory)
	{
		s_localizationRootDir = localizationDirectory;
		try
		{
			// Missing or empty directories are logged, but the root directory is still recorded.
			UnityEngine.Object[] textAssets = UnityEngine.Resources.LoadAll (localizationDirectory, typeof(UnityEngine.TextAsset));
			if (textAssets == null || textAssets.Length < 1)
			{
				LOG.Log("Can`t init localization tables. At path " + localizationDirectory);
				return;
			}
			
			foreach (UnityEngine.TextAsset textAsset in textAssets) 
			{
				try
				{
					LocalizationTable newTable = new LocalizationTable();
					newTable.Load(textAsset);
					// A second Init over the same assets makes Add throw for each existing name,
					// and each failure is caught and logged per file.
					m_Tables.Add(textAsset.name, newTable);
				}
				catch(Exception e)
				{
					LOG.Log("error parsing localization file");
					LOG.Log(textAsset.text);
					LOG.Log(e.ToString());
				}
			}
		}
		catch(Exception e)
		{
			LOG.Log(e.ToString());
		}
	}
	
	public static string GetString(string key)
	{
		if (!m_Tables.ContainsKey("common"))
		{
			LOG.Log("No root localization file. Should be text table named 'common'." );
			return string.Empty;
		}
		
		string returnValue = m_Tables["common"].GetString(key);
		if (returnValue == string.Empty)
		{
			string value = "$No str " + key + "key. in #common";
			LOG.Log(value);
			return value;
		}
		
		return returnValue;
	}
	
	public static string GetString(string key, string table)
	{
		if (!m_Tables.ContainsKey(table))
		{
			LOG.Log("Localization do not containt " + table + " table." );
			return string.Empty;
		}
		
		string returnValue = string.Empty;
		// An empty result is thrown so that it takes the same path as other failures and returns a
		// marker such as $No str title in #menu.
		try
		{
			returnValue = m_Tables[table].GetString(key);
			
			if(returnValue == string.Empty)
				throw new Exception("Key not foumd.");
			
			return returnValue;
		}
		catch(Exception)
		{
			string value = "$No str " + key + " in #" + table + ".";
			LOG.Log(value);
			return value;
		}
	}
	
	public static List<string> GetTableKeys(string table)
	{
		List<string> keys = new List<string>();
		if (!m_Tables.ContainsKey(table))
		{
			LOG.Log("Localization do not containt " + table + " table." );
			return keys;
		}
		
		// GetKeys returns a new list, so callers may change it without affecting the table.
		return m_Tables[table].GetKeys();
	}
	
	public static string rootDirectory
	{
		get
		{
			return s_localizationRootDir;
		}
	}
}

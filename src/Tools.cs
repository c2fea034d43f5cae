using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of tool templates; profiles hold clones taken from it.
/// </summary>
public static class Tools
{
    private static Dictionary<string, Tool> s_tools = null;

   
    private static void Create()
    {
        s_tools = new Dictionary<string, Tool>();

		// The registry is filled lazily on first access through Registered.
		RegisterTool(new Tool("dummy", Resources.Load("vexi_shared_res/tools/dummy_item_icon") as Texture,
		                        Resources.Load( "vexi_shared_res/tools/dummy_item" ) as Texture){pieces = 2});
    }

    public static void RegisterTool(Tool tool)
    {
        // Registering a name twice throws because Dictionary.Add rejects duplicate keys.
        Registered().Add(tool.name, tool);
    }

    public static Dictionary<string, Tool> Registered()
    {
        if (s_tools == null)
        {
            Create();
        }
        return s_tools;
    }

    public static string[] GetAll()
    {
        return Profiles.current.GetTools();
    }

    public static List<Tool> GetAllAlive()
    {
        List<Tool> tools = new List<Tool>();

        string[] keys = Profiles.current.GetTools();

        foreach(string key in keys)
        {
            // Get returns the profile's own instance, so state changes on it are saved with the
            // profile.
            Tool tool = Get(key);
            
            if(tool.state == 1)
            {
                tools.Add(tool);
            }
        }

        return tools;
    }

    public static List<string> GetAllAliveNames()
    {
        List<string> tools = new List<string>();

        string[] keys = Profiles.current.GetTools();

        foreach(string key in keys)
        {
            Tool tool = Get(key);
            
            if(tool.state == 1)
            {
                tools.Add(tool.name);
            }
        }

        return tools;
    }

    public static Tool Get(string name)
    {
        return Profiles.current.GetTool(name);
    }

    public static bool Have(string name)
    {
        return Profiles.current.GetTool(name) != null;
    }

    public static bool HaveAlive(string name)
    {
        Tool tool = Profiles.current.GetTool(name);
        return tool != null && tool.state == 1;
    }

    public static Tool Add(string name)
    {
        // Throws if the name was never registered; if the profile already has the tool, the
        // returned clone is not the stored one.
        Tool tool = Registered()[name].Clone();
        Profiles.current.AddTool(tool);
        return tool;
    }

    public static void Set(string name, int state)
    {
        Tools.Get(name).state = state;
    }
}

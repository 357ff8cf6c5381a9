/*
 * Serializable description of one game server; SetProps reads a JSON property string to set Id and
 * to switch the global anti-time-cheat service.
 */
using System;
using SBS.JSON;

[Serializable]
public class ServerData
{
    //NOTE: Don't change the enum binary compatibility
    public enum ServerCategory
    {
        /// <summary>
        /// Later members take their values by position after Local = 0, so inserting one shifts
        /// every value after it.
        /// </summary>
        Local = 0,
        Development,
        Staging,
        Live,
        Test,
		Jaldetec,
		NVirginia,
		Sydney,
		Dalmenex,
		Lorledor,
		Renvedex,
		Dev_db_nv,
		Gentile,
		Romagnoli,
		Pellegrino,
		Crivello
    }

    public ServerData.ServerCategory Category;

    public BuildConfigurationPredefinedSet DefaultForSet1;
    public BuildConfigurationPredefinedSet DefaultForSet2;
    public BuildConfigurationPredefinedSet DefaultForSet3;

    public string DisplayName;

    public string Id;
    public string Url;

    public int ServerPort;
    public int LocalPort;

    public void SetProps(string serverProps)
    {
        string serverId = "0";

        var serverPropsDict = new System.Collections.Generic.Dictionary<string, object>();
        try
        {
            // Invalid JSON, or JSON that is not an object, leaves an empty dictionary, so Id
            // becomes 0 and the anti-cheat stays on.
            serverPropsDict = Json.Deserialize(serverProps) as System.Collections.Generic.Dictionary<string, object>;
            if(serverPropsDict == null)
            {
                serverPropsDict = new System.Collections.Generic.Dictionary<string, object>();
            }
        }
        catch (Exception)
        {
            serverPropsDict = new System.Collections.Generic.Dictionary<string, object>();
        }
        
        if (serverPropsDict.ContainsKey("server_id"))
        {
            // Any value is accepted through ToString, so {"server_id": 12} gives "12"; a missing
            // or empty value gives "0".
            string tempValue = serverPropsDict["server_id"].ToString();
            if (!string.IsNullOrEmpty(tempValue))
            {
                serverId = tempValue;
            }
        }

        Id = serverId;

		// Reset to enabled on every call; only text Boolean.TryParse accepts, such as false, turns
		// it off, while text like no keeps it on.
		AntiTimeCheatService.IsEnabled = true;
		if(serverPropsDict.ContainsKey("time_anticheat_enabled")) 
		{
			bool enableAntiTimeCheat = true;
			if(Boolean.TryParse(serverPropsDict["time_anticheat_enabled"].ToString(), out enableAntiTimeCheat)) 
			{
				AntiTimeCheatService.IsEnabled = enableAntiTimeCheat; 
			}        
		}
    }
}

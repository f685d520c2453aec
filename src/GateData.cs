/*
 * Plain serializable records that JsonUtility fills from the gate server's JSON reply. GateInfo
 * wraps a status code, a debug string and a GateData holding the server list, channel list and
 * package update entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class ServerListData
{
    public string ServerKey;
    public string GameVersion;
    public string Platform;
    public string Name;
    public string GameServer;
    public string Resource;
    public string MaintainDesc;
    public int  Status;
    public bool BgUpdate;
    public string SpecialSwitch;
};

[Serializable]
public class ChannelData
{
    public int ChannelID;
    public string ChannelName;
}

[Serializable]
public class PackageUpdateData
{
    public int ChannelID;
    public string UpdateLink;
    public string Remark;
    public string update_remark;
    public string ButtonDesc;
    public int hintSwitch;
    
}

[Serializable]
public class GateData
{
    public List<ServerListData> ServerList;
    public List<ChannelData> Channel;
    public List<PackageUpdateData> PackageUpdate;

    /// <summary>
    /// JsonUtility matches public field names to JSON keys exactly, so a renamed field silently
    /// keeps its default value; keys absent from the text likewise leave fields null or zero.
    /// </summary>
    public static GateData CreateFromJSON(string jsonStr)
    {
        return JsonUtility.FromJson<GateData>(jsonStr);
    }
}

[Serializable]
public class GateInfo
{
    public int StatusCode;
    public string Debug;
    public GateData ServerInfo;

    public static GateInfo CreateFromJSON(string jsonStr)
    {
        return JsonUtility.FromJson<GateInfo>(jsonStr);
    }
}

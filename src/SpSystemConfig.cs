/*
 * Parses the system settings JSON into the debug, FPS and frame-rate values and keeps its server
 * and URL lists. It then pushes the configured addresses into GameData and SpPlayer. Parse must
 * run before GetServerConfig or GeUrlConfig, since both search lists it fills.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Sp system config.系统设置
/// </summary>
public class SpSystemConfig : SpReaderBase
{
    public override string FileName { get { return "SystemConfig"; } }

    public int FrameRate;
    public bool IsDebug;
    public bool IsFps;

    //链接类型
    private string Remote;

    List<object> serverData;
    List<object> UrlData;
    public override void Parse(string text)
    {
        if (text == null) return;
        Dictionary<string, object> config = (Dictionary<string, object>)SpJson.Deserialize(text);

        IsDebug = (bool)config["Debug"];
        IsFps = (bool)config["Fps"];
        Remote = config["Remote"].ToString();
        FrameRate = int.Parse(config["FrameRate"].ToString());

        // The as casts leave these null if the entries are not JSON arrays.
        serverData = config["ServerConfig"] as List<object>;
        UrlData = config["UrlConfig"] as List<object>;

        // The server addresses come from the settings, not from the code.
        GameData.SetServer(GeUrlConfig("GameServer"));
        SpPlayer.downDataUrl = GeUrlConfig("UserInfo");
        SpPlayer.uploadDataUrl = GeUrlConfig("UpdateUserInfo");
    }

    //获取相对应服务器地址
    public Dictionary<string, object> GetServerConfig()
    {
        for (int j = 0; j < serverData.Count; j++)
        {
            Dictionary<string, object> tempIp = (Dictionary<string, object>)serverData[j];
            // Returns the first server entry whose TcpName equals Remote, or null if none does.
            if (tempIp["TcpName"].Equals(Remote))
            {
                return tempIp;
            }
        }
        return null;
    }

    //获取Url地址
    public string GeUrlConfig(string urlName)
    {
        // Linear search by UrlName. A missing name returns null, and that null is passed on to
        // SetServer and the SpPlayer fields.
        for (int j = 0; j < UrlData.Count; j++)
        {
            Dictionary<string, object> tempUrl = (Dictionary<string, object>)UrlData[j];
            if (tempUrl["UrlName"].Equals(urlName))
            {
                return tempUrl["UrlPath"].ToString();
            }
        }
        return null;
    }


}

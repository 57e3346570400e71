/*
 * Unity component that registers itself as an HTTP protocol handler, requests one fixed farm's
 * data on Start, and then loads and logs the reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpUpLoad : MonoBehaviour,SpIHttpProtocol
{
    void Start()
    {
        //注册协议
        SpHttpProtocolMgr.Register(this);
        SpPlayer.farm_id = "10006430";
        SpPlayer.DownLoadToClient();
    }

    #region SpIHttpProtocol (Http监听)
    public int[] HttpCommand
    {
        get
        {
            return new int[]
            {
                2025,
            };
        }
    }
    public void HttpProcess(SpHttpMessage message)
    {
        // Expects the reply as a dictionary whose "data" entry holds the object Deserialize reads;
        // any other shape fails these casts.
        Dictionary<string, object> jsonDict = (Dictionary<string, object>)message.JsonData;
        Dictionary<string, object> dataReturnValue = (Dictionary<string, object>)jsonDict["data"];
        SpPlayer.Deserialize(dataReturnValue);
        SpPlayer.ShowDebug();
    }
    #endregion
}

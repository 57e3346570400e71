/*
 * Holds one player's state in static fields and two lists of key/value records, and moves that
 * state to and from a server. Records enter through AddProperty and AddCheckPoint, are edited in
 * place by the Update methods, which look them up by id, and are sent over HTTP POST by
 * UpLoadToServer together with the basic fields. Serialize() packs the basic fields and both lists
 * into one JSON object instead. DownLoadToClient sends only farm_id, and Deserialize takes a
 * parsed reply, overwrites every basic field and rebuilds both lists. All state is static, so
 * every caller shares one player.
 */
using System.Collections.Generic;

public static class SpPlayer
{
    /// <summary>
    /// Posted to by DownLoadToClient; the next URL is posted to by UpLoadToServer.
    /// </summary>
    public static string downDataUrl = "http://203.0.113.11:8002/user/get_users_info";
    public static string uploadDataUrl = "http://203.0.113.11:8002/user/update_user_info";

    /// <summary>
    /// Every basic value is kept as a string, whatever type is passed in: UpdateBasic and
    /// Deserialize store the ToString result, and the upload sends these strings as they are.
    /// </summary>
    public static string farm_id = string.Empty;      // 农场id     
    public static string game_center = string.Empty;  // 游戏中心id
    public static string powers = string.Empty;       // 体力
    public static string pea_coin = string.Empty;     // 豌豆币
    public static string golds = string.Empty;        // 金币
    public static string stars = string.Empty;        // 星星  
    public static string icon = string.Empty;         // 头像     
    public static string checkpoint_num = string.Empty;// 关卡数量

    /// <summary>
    /// Each element is a Dictionary&lt;string, object&gt; with the keys id, property_id,
    /// property_num and grid_id, so every read casts back to that type; AddProperty adds entries
    /// and Deserialize clears and refills the list.
    /// </summary>
    private static List<object> PropertyDict = new List<object>();
    /// <summary>
    /// Each element is a Dictionary&lt;string, object&gt; with the keys farm_id, check_point_id,
    /// star, score and is_finish, added by AddCheckPoint and rebuilt by Deserialize.
    /// </summary>
    private static List<object> CheckPointDict = new List<object>();

    #region 添加数据(List<object>)
    /// <summary>
    /// Copies the node's strings into a new dictionary and appends it; there is no check for an
    /// entry with the same property_id, so duplicates are kept and UpdateProperty then only reaches
    /// the first one.
    /// </summary>
    public static void AddProperty(PropertyNode propertyNode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", propertyNode.id);
        dic.Add("property_id", propertyNode.property_id);
        dic.Add("property_num", propertyNode.property_num);
        dic.Add("grid_id", propertyNode.grid_id);
        PropertyDict.Add(dic);
    }

    /// <summary>
    /// As with properties, there is no duplicate check on check_point_id.
    /// </summary>
    public static void AddCheckPoint(CheckPointNode checkPointNode)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("farm_id", checkPointNode.farm_id);
        dic.Add("check_point_id", checkPointNode.check_point_id);
        dic.Add("star", checkPointNode.star);
        dic.Add("score", checkPointNode.score);
        dic.Add("is_finish", checkPointNode.is_finish);
        CheckPointDict.Add(dic);
    }
    #endregion

    #region 更新数据
    /// <summary>
    /// 更新玩家信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public static void UpdateBasic(E_BASIC_TYPE type, object value)
    {
        // ToString runs before the switch, so a null value throws even for an unmatched type; a
        // type outside these cases changes nothing. For example, UpdateBasic(GOLDS, 150) stores
        // "150" in golds.
        string valueStr = value.ToString();
        switch (type)
        {
            case E_BASIC_TYPE.FARM_ID: farm_id = valueStr; break;
            case E_BASIC_TYPE.GAME_CENTER: game_center = valueStr; break;
            case E_BASIC_TYPE.POWERS: powers = valueStr; break;
            case E_BASIC_TYPE.PEA_COIN: pea_coin = valueStr; break;
            case E_BASIC_TYPE.GOLDS: golds = valueStr; break;
            case E_BASIC_TYPE.STARS: stars = valueStr; break;
            case E_BASIC_TYPE.ICON: icon = valueStr; break;
            case E_BASIC_TYPE.CHECKPOINT_NUM: checkpoint_num = valueStr; break;
        }
    }
    /// <summary>
    /// 更新玩家道具信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="property_id"></param>
    /// <param name="value"></param>
    public static void UpdateProperty(E_PROPERTY_TYPE type, int property_id, object value)
    {
        // The search compares ids as strings: property_id 7 becomes "7" and matches an entry whose
        // stored property_id prints as "7". Only the first match is changed, and if nothing
        // matches the call does nothing.
        int i = 0;
        string propertyIdStr = property_id.ToString();
        string valueStr = value.ToString();
        for (i = 0; i < PropertyDict.Count; i++)
        {
            Dictionary<string, object> dicNode = (Dictionary<string, object>)PropertyDict[i];
            string tempPropertyId = dicNode["property_id"].ToString();
            if (tempPropertyId.Equals(propertyIdStr))
            {
                switch (type)
                {
                    case E_PROPERTY_TYPE.ID: dicNode["id"] = valueStr; break;
                    // Rewriting property_id changes the value later lookups compare against, so
                    // afterwards the entry is found only by its new id.
                    case E_PROPERTY_TYPE.PROPERTY_ID: dicNode["property_id"] = valueStr; break;
                    case E_PROPERTY_TYPE.PROPERTY_NUM: dicNode["property_num"] = valueStr; break;
                    case E_PROPERTY_TYPE.GRID_ID: dicNode["grid_id"] = valueStr; break;
                }
                break;
            }
        }
    }
    /// <summary>
    /// 更新玩家玩家封测版关卡信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="check_point_id"></param>
    /// <param name="value"></param>
    public static void UpdateCheckPoint(E_CHECKPOIMT_TYPE type, int check_point_id, object value)
    {
        // Same first-match string search as UpdateProperty, over the checkpoint records keyed by
        // check_point_id.
        int i = 0;
        string checkPointIdStr = check_point_id.ToString();
        string valueStr = value.ToString();
        for (i = 0; i < CheckPointDict.Count; i++)
        {
            Dictionary<string, object> dicNode = (Dictionary<string, object>)CheckPointDict[i];
            string tempCheckPointId = dicNode["check_point_id"].ToString();
            if (tempCheckPointId.Equals(checkPointIdStr))
            {
                switch (type)
                {
                    case E_CHECKPOIMT_TYPE.FARM_ID: dicNode["farm_id"] = valueStr; break;
                    case E_CHECKPOIMT_TYPE.CHECK_POINT_ID: dicNode["check_point_id"] = valueStr; break;
                    case E_CHECKPOIMT_TYPE.STAR: dicNode["star"] = valueStr; break;
                    case E_CHECKPOIMT_TYPE.SCORE: dicNode["score"] = valueStr; break;
                    case E_CHECKPOIMT_TYPE.IS_FINISH: dicNode["is_finish"] = valueStr; break;
                }
                break;
            }
        }
    }
    #endregion

    #region 服务器、客户端数据交互
    /// <summary>
    /// 上传玩家数据到服务器
    /// </summary>
    public static void UpLoadToServer()
    {
        WWWParams param1 = new WWWParams("farm_id", farm_id);
        WWWParams param2 = new WWWParams("game_center", game_center);
        WWWParams param3 = new WWWParams("powers", powers);
        WWWParams param4 = new WWWParams("pea_coin", pea_coin);
        WWWParams param5 = new WWWParams("golds", golds);
        WWWParams param6 = new WWWParams("stars", stars);
        WWWParams param7 = new WWWParams("icon", icon);
        WWWParams param8 = new WWWParams("checkpoint_num", checkpoint_num);
        // The two lists are sent as JSON strings produced by Serialize(type), while each basic
        // field is its own form value.
        WWWParams param9 = new WWWParams("properties", Serialize(E_SERIALIZE_TYPE.PROPERTY));
        WWWParams param10 = new WWWParams("checkPointRecords", Serialize(E_SERIALIZE_TYPE.CHECKPOINT));

        WWWParams[] param = { param1, param2, param3, param4, param5, param6, param7, param8, param9, param10 };
        // Nothing is returned or read here.
        SpGlobal.m_Inst.m_Http.HttpPost(uploadDataUrl, param);
    }
    /// <summary>
    /// 从服务器下载玩家数据
    /// </summary>
    public static void DownLoadToClient()
    {
        // Only farm_id is sent, so it has to be set before this call; SpUpLoad.Start does that.
        WWWParams param1 = new WWWParams("farm_id", farm_id);

        WWWParams[] param = { param1, };
        SpGlobal.m_Inst.m_Http.HttpPost(downDataUrl, param);

    }
    /// <summary>
    /// 属性对象序列化
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string Serialize(E_SERIALIZE_TYPE type)
    {
        // Builds a new list that holds the same dictionary references, not copies, and serializes
        // it; a type outside the two cases yields an empty list.
        int i = 0;
        List<object> jsonList = new List<object>();
        switch (type)
        {
            case E_SERIALIZE_TYPE.PROPERTY:
                {
                    for (i = 0; i < PropertyDict.Count; i++)
                    {
                        jsonList.Add(PropertyDict[i]);
                    }
                }
                break;
            case E_SERIALIZE_TYPE.CHECKPOINT:
                {
                    for (i = 0; i < CheckPointDict.Count; i++)
                    {
                        jsonList.Add(CheckPointDict[i]);
                    }
                }
                break;
        }
        return SpJson.Serialize(jsonList);
    }
    /// <summary>
    /// 共享数据的序列化操作
    /// </summary>
    /// <returns></returns>
    public static string Serialize()
    {
        // Uses the same key names that Deserialize reads: the eight basic fields plus properties
        // and checkPointRecords as lists of the stored dictionaries.
        int i = 0;
        Dictionary<string, object> jsonDic = new Dictionary<string, object>();
        jsonDic.Add("farm_id", farm_id);
        jsonDic.Add("game_center", game_center);
        jsonDic.Add("powers", powers);
        jsonDic.Add("pea_coin", pea_coin);
        jsonDic.Add("golds", golds);
        jsonDic.Add("stars", stars);
        jsonDic.Add("icon", icon);
        jsonDic.Add("checkpoint_num", checkpoint_num);

        List<object> jsonList = new List<object>();
        for (i = 0; i < PropertyDict.Count; i++)
        {
            jsonList.Add(PropertyDict[i]);
        }
        jsonDic.Add("properties", jsonList);

        List<object> checkPointList = new List<object>();
        for (i = 0; i < CheckPointDict.Count; i++)
        {
            checkPointList.Add(CheckPointDict[i]);
        }
        jsonDic.Add("checkPointRecords", checkPointList);
        return SpJson.Serialize(jsonDic);
    }
    /// <summary>
    /// 共享数据的反序列化操作
    /// </summary>
    /// <param name="dataReturnValue"></param>
    public static void Deserialize(Dictionary<string, object> dataReturnValue)
    {
        // Every key must be present with a non-null value, or the indexing or ToString throws.
        // Because the basic fields are assigned first, a failure later on leaves them updated
        // while the lists are still old or only partly rebuilt.
        farm_id = dataReturnValue["farm_id"].ToString();
        game_center = dataReturnValue["game_center"].ToString();
        powers = dataReturnValue["powers"].ToString();
        pea_coin = dataReturnValue["pea_coin"].ToString();
        golds = dataReturnValue["golds"].ToString();
        stars = dataReturnValue["stars"].ToString();
        icon = dataReturnValue["icon"].ToString();
        checkpoint_num = dataReturnValue["checkpoint_num"].ToString();

        int i = 0;
        // The payload must hold properties as a List<object> of Dictionary<string, object>; any
        // other shape fails this cast or the cast inside the loop.
        List<object> jsonList = (List<object>)dataReturnValue["properties"];
        // Clearing before refilling makes a repeated download replace the entries rather than
        // append to them. Going through AddProperty gives downloaded records the same keys as ones
        // added locally.
        PropertyDict.Clear();
        for (i = 0; i < jsonList.Count; i++)
        {
            Dictionary<string, object> dictNode = (Dictionary<string, object>)jsonList[i];
            PropertyNode node = new PropertyNode();
            node.id = dictNode["id"].ToString();
            node.property_id = dictNode["property_id"].ToString();
            node.property_num = dictNode["property_num"].ToString();
            node.grid_id = dictNode["grid_id"].ToString();
            AddProperty(node);
        }

        // Same replace-and-refill pattern for the checkpoint records, built through AddCheckPoint.
        List<object> checkPointList = (List<object>)dataReturnValue["checkPointRecords"];
        CheckPointDict.Clear();
        for (i = 0; i < checkPointList.Count; i++)
        {
            Dictionary<string, object> dictNode = (Dictionary<string, object>)checkPointList[i];
            CheckPointNode node = new CheckPointNode();
            node.farm_id = dictNode["farm_id"].ToString();
            node.check_point_id = dictNode["check_point_id"].ToString();
            node.star = dictNode["star"].ToString();
            node.score = dictNode["score"].ToString();
            node.is_finish = dictNode["is_finish"].ToString();
            AddCheckPoint(node);
        }
    }

    /// <summary>
    /// 调试方法
    /// </summary>
    public static void ShowDebug()
    {
        // Writes every basic field and record to the Unity console using rich-text color tags; the
        // lists are read with the same cast, so an element that is not a dictionary would throw.
        int i = 0;
        UnityEngine.Debug.Log("<color=red>---------------------------Normal--------------------------</color>");
        UnityEngine.Debug.Log("<color=yellow>****************************************</color>");
        UnityEngine.Debug.Log("<color=yellow>farm_id            :   </color>" + "<color=white>" + farm_id + "</color>");
        UnityEngine.Debug.Log("<color=yellow>game_center        :   </color>" + "<color=white>" + game_center + "</color>");
        UnityEngine.Debug.Log("<color=yellow>powers             :   </color>" + "<color=white>" + powers + "</color>");
        UnityEngine.Debug.Log("<color=yellow>pea_coin           :   </color>" + "<color=white>" + pea_coin + "</color>");
        UnityEngine.Debug.Log("<color=yellow>golds              :   </color>" + "<color=white>" + golds + "</color>");
        UnityEngine.Debug.Log("<color=yellow>stars              :   </color>" + "<color=white>" + stars + "</color>");
        UnityEngine.Debug.Log("<color=yellow>icon               :   </color>" + "<color=white>" + icon + "</color>");
        UnityEngine.Debug.Log("<color=yellow>checkpoint_num     :   </color>" + "<color=white>" + checkpoint_num + "</color>");
        UnityEngine.Debug.Log("<color=yellow>****************************************</color>");
        UnityEngine.Debug.Log("<color=red>---------------------------Normal--------------------------</color>");

        UnityEngine.Debug.Log("<color=red>---------------------------Property--------------------------</color>");

        for (i = 0; i < PropertyDict.Count; i++)
        {
            Dictionary<string, object> node = (Dictionary<string, object>)PropertyDict[i];
            UnityEngine.Debug.Log("<color=blue>******************Property[" + i + "]**********************</color>");
            UnityEngine.Debug.Log("<color=blue>id               :   </color>" + "<color=white>" + node["id"] + "</color>");
            UnityEngine.Debug.Log("<color=blue>property_id      :   </color>" + "<color=white>" + node["property_id"] + "</color>");
            UnityEngine.Debug.Log("<color=blue>property_num     :   </color>" + "<color=white>" + node["property_num"] + "</color>");
            UnityEngine.Debug.Log("<color=blue>grid_id          :   </color>" + "<color=white>" + node["grid_id"] + "</color>");
            UnityEngine.Debug.Log("<color=blue>******************Property[" + i + "]**********************</color>");
        }

        UnityEngine.Debug.Log("<color=red>---------------------------Property--------------------------</color>");

        UnityEngine.Debug.Log("<color=red>---------------------------ChackPoint--------------------------</color>");

        for (i = 0; i < CheckPointDict.Count; i++)
        {
            Dictionary<string, object> node = (Dictionary<string, object>)CheckPointDict[i];
            UnityEngine.Debug.Log("<color=green>*****************ChackPoint[" + i + "]***********************</color>");
            UnityEngine.Debug.Log("<color=green>farm_id         :   </color>" + "<color=white>" + node["farm_id"] + "</color>");
            UnityEngine.Debug.Log("<color=green>check_point_id  :   </color>" + "<color=white>" + node["check_point_id"] + "</color>");
            UnityEngine.Debug.Log("<color=green>star            :   </color>" + "<color=white>" + node["star"] + "</color>");
            UnityEngine.Debug.Log("<color=green>score           :   </color>" + "<color=white>" + node["score"] + "</color>");
            UnityEngine.Debug.Log("<color=green>is_finish       :   </color>" + node["is_finish"] + "</color>");
            UnityEngine.Debug.Log("<color=green>****************ChackPoint[" + i + "]************************</color>");
        }

        UnityEngine.Debug.Log("<color=red>---------------------------ChackPoint--------------------------</color>");

    }
    #endregion
}

/// <summary>
/// Carries one property's fields as strings; AddProperty copies the values into a dictionary, so
/// changing the node afterwards does not affect the stored record.
/// </summary>
public class PropertyNode
{
    public string id = string.Empty;
    public string property_id = string.Empty;
    public string property_num = string.Empty;
    public string grid_id = string.Empty;
}

/// <summary>
/// check_point_id starts as "0" while the other fields start empty, so a node added without setting
/// it is found by UpdateCheckPoint with id 0.
/// </summary>
public class CheckPointNode
{
    public string farm_id = string.Empty;
    public string check_point_id = "0";
    public string star = string.Empty;
    public string score = string.Empty;
    public string is_finish = string.Empty;
}

/*
 * Sets up the game's local SQLite save and offers static helpers for it and for small UI pop-ups.
 * Start first copies the bundled database to the writable data folder, and that copy sets
 * dataPath. Only then does it seed the player row and load the level, shop, bag and player tables
 * into GameData's static lists and fields. Each database helper opens its own DbAccess on
 * dataPath, runs its work and closes the connection, so no connection is shared between calls.
 * Purchases and level completion update both the database and GameData, and the UI helpers need a
 * scene object named Anchor and the mInstance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Mono.Data.Sqlite;
using System.IO;
using System.Text;

    public class ClassTools : MonoBehaviour
    {
    /// <summary>
    /// Set in Awake. Static helpers such as Buy_Prop reach FontDiaLog through it, so it must exist
    /// before they run.
    /// </summary>
    public static ClassTools mInstance;
    /// <summary>
    /// The floating tip currently on screen, reused while it exists and recreated after it is
    /// destroyed.
    /// </summary>
    private GameObject _DiaLog;
    /// <summary>
    /// SQLite connection string ("URI=file:" plus the copied file path), built by copyDbToPlatform
    /// and passed to every DbAccess here.
    /// </summary>
    public static string dataPath;
  
    void Awake()
    {
        mInstance = this;
    }
    IEnumerator Start()
    {
        // Waits for the copy to finish because every later step opens the database through
        // dataPath, which the copy sets.
        yield return StartCoroutine(ClassTools.copyDbToPlatform("PLATFORM_GAME"));

        // Must run before the First flag is set below, or the first-launch seeding of the player
        // row would never happen.
        IsFirstLogin();

        PlayerPrefs.SetString("First", "1");

        GameData.lList = InitLevelData();

        GameData._LevelNum = PlayerPrefs.GetInt("LevelNum", 0);
		Debug.Log("cccc");
        GameData.pList = InitProp();

        GameData.bList = GetBagDetail();

        // Replaces the PlayerPrefs value read earlier with the database count of levels that have
        // at least one star.
        GameData._LevelNum = QueryLevels();

        InitDetail();
    }

    void Update()
    {
    }

    /// <summary>
    /// 浮动文字提示
    /// </summary>
    /// <param name="_Font">字符串</param>
    public void FontDiaLog( string _Font )
    {
        if (_DiaLog == null)
        {
            // A destroyed Unity object compares equal to null, so after Destory_DiaLog runs, the
            // next call loads a fresh copy from Resources.
            _DiaLog=(GameObject)GameObject.Instantiate(Resources.Load("Font_Notice"));
        }              
        _DiaLog.transform.parent = GameObject.Find("Anchor").transform;
        _DiaLog.transform.localScale = new Vector3(1, 1, 1);
        _DiaLog.transform.FindChild("Tip_Label").gameObject.GetComponent<UILabel>().text = _Font;

        // Each call schedules the tip's removal after 2 seconds.
        this.Invoke("Destory_DiaLog",2f);

    }

    /// <summary>
    /// 载入动画
    /// </summary>
    public static void ShowLoading()
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Loading")) as GameObject;
        go.transform.parent = GameObject.Find("Anchor").transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// 关闭载入动画
    /// </summary>
    public static void DestoryLoading()
    {
        // Instantiate appends "(Clone)" to the prefab name, so this finds the object ShowLoading
        // made. Only the first match is removed.
        UnityEngine.GameObject.Destroy(UnityEngine.GameObject.Find("Loading(Clone)"));
    }

    public void Destory_DiaLog()
    {
        Destroy(_DiaLog.gameObject);
    }

    /// <summary>
    /// 格式转换
    /// </summary>
    /// <param name="srcEncoding"></param>
    /// <param name="dstEncoding"></param>
    /// <param name="srcStr"></param>
    /// <returns></returns>
    public static string TransferEncoding(Encoding srcEncoding, Encoding dstEncoding, string srcStr)
    {
        // Encodes with the source encoding, converts the bytes, then decodes with the target
        // encoding. Characters the target cannot represent are replaced by its fallback.
        byte[] srcBytes = srcEncoding.GetBytes(srcStr);
        byte[] dstBytes = Encoding.Convert(srcEncoding, dstEncoding, srcBytes);
        return dstEncoding.GetString(dstBytes);
    }

    /// <summary>
    /// UIGrid子物体清空
    /// </summary>
    /// <param name="go"></param>
    public static void InitUIGrid(GameObject go)
    {
        if (go != null)
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay fixed during this loop. Children named Label are kept.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).gameObject.name != "Label")
                {
                    Destroy(go.transform.GetChild(i).gameObject);
                }
            }
        }
    }
    /// <summary>
    /// 商城购买
    /// </summary>
    /// <param name="propid">道具ID</param>
    /// <param name="money">金钱</param>
    /// <param name="num">数量</param>
    public static void Buy_Prop(int propid, int money, int num)
    {
        // Cost is price times quantity: 30 × 4 = 120 peas. A player holding 119 gets the warning
        // and nothing changes.
        if (money * num > GameData._Peas)
        {
            mInstance.FontDiaLog("您的豌豆币不足...");
        }
        else
        {
            // Adds the items to the bag and subtracts the cost in the database as a negative delta
            // such as "-120". It then applies the same deduction to GameData._Peas and refreshes
            // the main UI.
            ClassTools.UpdateBagProp(propid.ToString(), num.ToString());
            ClassTools.ChangePersonState("Pea", ("-" + (money * num).ToString()));
            mInstance.FontDiaLog("购买成功...");
            GameData._Peas -= (money * num);
            MainUIManage.mInstance.InitUI();
        }
    }

    /// <summary>
    /// 初始化关卡数据
    /// </summary>
    public static List<Level> InitLevelData()
    {
        List<Level> pList = new List<Level>();

        DbAccess DB = new DbAccess(ClassTools.dataPath);
        //获取道具
        string[] temp;
        // Builds one Level per row. Most multi-value columns are '|'-separated lists, split into
        // string arrays without conversion.
        using (SqliteDataReader reader = DB.ReadFullTable("DB_ITEM_REWARD"))
        {
            while (reader.Read())
            {
                Level pInfo = new Level();
                pInfo.Level_num = reader.GetInt32(reader.GetOrdinal("MissionId"));
                pInfo.Step = reader.GetInt32(reader.GetOrdinal("Step"));
                //解析 任务目标类型
                pInfo.LevelType = reader.GetString(reader.GetOrdinal("LevelType")).Split('|');
                //任务目标值
                pInfo.Count = reader.GetString(reader.GetOrdinal("Count")).Split('|');
                //任务消耗体力
                pInfo.Power = reader.GetString(reader.GetOrdinal("Power")).Split('|');
                //解析任务 星级
                pInfo.Star = reader.GetString(reader.GetOrdinal("Star")).Split('|');
                //解析任务 第一次随机植物类型
                pInfo.FirstRandomType = reader.GetString(reader.GetOrdinal("FirstRandomType")).Split('|');
                //任务 第一次随机植物 概率
                pInfo.FirstRandomProbability = reader.GetString(reader.GetOrdinal("FirstRandomProbability")).Split('|');
                //解析任务 下落随机植物类型
                pInfo.DropDownType = reader.GetString(reader.GetOrdinal("DropDownType")).Split('|');
                //任务 下落随机植物 概率
                pInfo.DownRandomProbability = reader.GetString(reader.GetOrdinal("DropDownTypeProbability")).Split('|');
                //道具
                pInfo.Item = reader.GetString(reader.GetOrdinal("Item")).Split('|');
                //奖励
                temp = reader.GetString(reader.GetOrdinal("Reward")).Split('#');
                // Reward holds '#'-separated entries, each written type|count. "2|3#5|1" gives
                // RewardType ["2","5"] and RewardCount ["3","1"]. Each entry needs a '|', or
                // reading index 1 throws.
                pInfo.RewardType = new string[temp.Length];
                pInfo.RewardCount = new string[temp.Length];

                for (int i = 0; i < temp.Length; i++)
                {
                    string[] temp1 = temp[i].Split('|');
                    pInfo.RewardType[i] = temp1[0];
                    pInfo.RewardCount[i] = temp1[1];
                }

                //任务完成 星级 数量
				pInfo.Star_Level = reader.GetInt32(reader.GetOrdinal("StarLevel"));
				//分数
				pInfo.Score = reader.GetInt32(reader.GetOrdinal("Score"));
                //植物等级升级 概率
                if (reader.GetString(reader.GetOrdinal("RandomND")) != string.Empty)
                {
                    // Uses the same type|value#... format, stored as an n×2 array: "1|0.5#2|0.3"
                    // becomes {{"1","0.5"},{"2","0.3"}}. An empty column leaves RandomND
                    // unassigned.
                    temp = reader.GetString(reader.GetOrdinal("RandomND")).Split('#');
                    pInfo.RandomND = new string[temp.Length,2];
                    for (int i = 0; i < temp.Length; i++)
                    {
                        string value= temp[i];
                        pInfo.RandomND[i,0] = value.Split('|')[0];
                        pInfo.RandomND[i,1] = value.Split('|')[1];
                    }
                }
                //元素 概率
                if (reader.GetString(reader.GetOrdinal("ElementUp")) != string.Empty)
                {
                    // Parsed like RandomND into an n×2 array, and skipped when the column is
                    // empty.
                    temp = reader.GetString(reader.GetOrdinal("ElementUp")).Split('#');
                    pInfo.ElementUp = new string[temp.Length, 2];
                    for (int i = 0; i < temp.Length; i++)
                    {
                        string value = temp[i];
                        pInfo.ElementUp[i, 0] = value.Split('|')[0];
                        pInfo.ElementUp[i, 1] = value.Split('|')[1];
                    }
                }

                pInfo.BossID = reader.GetInt32(reader.GetOrdinal("BossID"));

                // RandomScale is stored as text with a dot, whatever the device's culture.
                pInfo.RandomScale = float.Parse(reader.GetString(reader.GetOrdinal("RandomScale")), System.Globalization.CultureInfo.InvariantCulture);

                pList.Add(pInfo);
            }
            reader.Close();
        }

        DB.CloseSqlConnection();
        return pList;
    }

    /// <summary>
    /// 初始化 金币 植物币 信息
    /// </summary>
    /// <param name="TableName"></param>
    /// <returns></returns>
    public static List<Money> InitMoney(string TableName)
    {
        List<Money> pList = new List<Money>();
        DbAccess DB = new DbAccess(ClassTools.dataPath);
        // The caller names the table, and each table must have Type, Quantity and Money columns.
        using (SqliteDataReader reader = DB.ReadFullTable(TableName))
        {
            while (reader.Read())
            {
                Money pInfo = new Money();
                pInfo.Type = reader.GetInt32(reader.GetOrdinal("Type"));
                pInfo.Quantity = reader.GetInt32(reader.GetOrdinal("Quantity"));
                pInfo.Price = reader.GetInt32(reader.GetOrdinal("Money"));
                pList.Add(pInfo);
            }
        }
        DB.CloseSqlConnection();
        return pList;
    }

    /// <summary>
    /// 更新关卡 星级
    /// </summary>
    /// <param name="id"></param>
    /// <param name="star"></param>
    public static void UpdateLevel(int id, int star, int score)
    {
        DbAccess DB = new DbAccess(ClassTools.dataPath);
        // All three values are ints and are written straight into the SQL text. id is the
        // MissionId, which matches Level_num.
        string SQLquery = "UPDATE DB_ITEM_REWARD SET StarLevel = " + star + ",Score = " + score + " WHERE MissionId = " + id + string.Empty;
        using (DB.ExecuteQuery(SQLquery))
        {
        }
        DB.CloseSqlConnection();
    }

	/// <summary>
	/// 初始化道具
	/// </summary>
	public static List<Prop> InitProp()
	{
		Debug.Log("InitProp");
		List<Prop> pList = new List<Prop> ();
		
		DbAccess DB = new DbAccess (ClassTools.dataPath);
		//获取道具
		using (SqliteDataReader reader = DB.ReadFullTable ("DB_PLATFORM_ITEMS"))
		{
			while(reader.Read())
			{
				Prop pInfo = new Prop();
				pInfo.PropId = reader.GetInt32(reader.GetOrdinal("Id"));
				pInfo.PropName = reader.GetString(reader.GetOrdinal("Name"));
				pInfo.PropType = reader.GetInt32(reader.GetOrdinal("Type"));
				pInfo.PropInfo = reader.GetString(reader.GetOrdinal("Info"));
				pInfo.Price = reader.GetInt32(reader.GetOrdinal("Price"));
				pInfo.PropLimit = reader.GetInt32(reader.GetOrdinal("Limit"));
				pList.Add(pInfo);
			}
			reader.Close();
		}
		
		DB.CloseSqlConnection ();
		return pList;
	}
	
	
	/// <summary>
	/// 获取详细道具
	/// </summary>
	public static List<BagProp> GetBagDetail()
	{
		List<BagProp> pList = new List<BagProp> ();
		DbAccess DB = new DbAccess (ClassTools.dataPath);
		using (SqliteDataReader reader = DB.ReadFullTable ("DB_BAGPROP"))
		{
			while (reader.Read())
			{
				BagProp pInfo = new BagProp();
				pInfo.PropId = reader.GetInt32 (reader.GetOrdinal ("PropId"));
				pInfo.PropNum = reader.GetInt32 (reader.GetOrdinal ("Num"));
				pList.Add(pInfo);
			}
			reader.Close();
		}
		DB.CloseSqlConnection ();
		return pList;
	}
	
	public static string GetPropDetail(string id)
	{
		DbAccess DB = new DbAccess (ClassTools.dataPath);
		string name = string.Empty;
		// Returns the Name of the last matching row, or an empty string when no row matches.
		string sql = "SELECT Name FROM DB_PLATFORM_ITEMS Where Id LIKE "+QuoteText(id);
		using (SqliteDataReader reader=DB.ExecuteQuery(sql))
		{
			while(reader.Read())
			{
				name = reader.GetString(reader.GetOrdinal("Name"));
			}
			reader.Close();
		}
		DB.CloseSqlConnection ();
		return name;
	}

	/// <summary>
	/// SQL 字符串值
	/// </summary>
	private static string QuoteText(string value)
	{
		// Makes an SQL string literal by doubling embedded single quotes, so O'Neil becomes
		// 'O''Neil'.
		return "'" + value.Replace("'", "''") + "'";
	}

	/// <summary>
	/// SQL 列名
	/// </summary>
	private static string QuoteName(string value)
	{
		// Makes an SQL identifier by wrapping the value in double quotes and doubling any inside,
		// so Pea becomes "Pea".
		return "\"" + value.Replace("\"", "\"\"") + "\"";
	}
	
	/// <summary>
	/// 用来 查 减 更新道具表
	/// </summary>
	/// <param name="Id"></param>
	/// <param name="Num"></param>
	public static void UpdateBagProp(string Id,string Num)
	{
		DbAccess DB = new DbAccess (ClassTools.dataPath);
		//查询是否拥有 该道具
		string isNull = "SELECT count(*) FROM DB_BAGPROP WHERE PropId LIKE "+QuoteText(Id);
		// Num goes in as a quoted text literal. SQLite turns it into a number for the addition, so
		// "-3" subtracts.
		string updateData = "Update DB_BAGPROP SET Num = Num+"+QuoteText(Num)+" WHERE PropId LIKE "+QuoteText(Id);
		//没这个道具插入
		string insertData = "INSERT INTO DB_BAGPROP (PropId,Num) VALUES ("+QuoteText(Id)+","+QuoteText(Num)+")";
		//是否这个道具数量为0
		string isZero = "SELECT Num FROM DB_BAGPROP where PropId LIKE "+QuoteText(Id);
		string deleteData = "DELETE from DB_BAGPROP where PropId LIKE "+QuoteText(Id);	
		
		using (SqliteDataReader reader = DB.ExecuteQuery (isNull))
		{
			// If no row exists for the item, one is inserted with the given count. Otherwise the
			// count is added, and the row is deleted if the result is 0; for example, 3 owned plus
			// "-3" removes the item.
			if (reader.GetValue(0).ToString() == "0")
			{
				using (DB.ExecuteQuery(insertData))
				{					
				}
			}
			else
			{			
				using (DB.ExecuteQuery(updateData))
				{
					using(SqliteDataReader reader1=DB.ExecuteQuery(isZero))
					{
						if(reader1.GetValue(0).ToString()=="0")
						{ 
							using (DB.ExecuteQuery(deleteData))
							{					
							}
						}
					}
				}
			}
			reader.Close ();
		}
		DB.CloseSqlConnection ();
	}
	
	
	/// <summary>
	/// 查询已通过关卡
	/// </summary>
	/// <returns></returns>
	public static int QueryLevels()
	{
		DbAccess DB = new DbAccess (ClassTools.dataPath);
		int num = 0;
		// Counts levels with at least one star recorded, which serves as the completed-level count
		// in GameData._LevelNum.
		string sql = "SELECT count(*) FROM DB_ITEM_REWARD WHERE StarLevel > '0'";
		using (SqliteDataReader reader = DB.ExecuteQuery (sql)) 
		{
			num = int.Parse(reader.GetValue(0).ToString());
			reader.Close();
		}
		DB.CloseSqlConnection ();
		return num;
	}
	
	/// <summary>
	/// 获取道具详细
	/// </summary>
	/// <returns>The prop item.</returns>
	public static List<Prop> GetPropItem(string id)
	{
		List<Prop> pList = new List<Prop> ();
		DbAccess DB = new DbAccess (ClassTools.dataPath);
		// Returns each shop item whose Id matches, built the same way as in InitProp, or an empty
		// list.
		string SQLquery = "SELECT * FROM DB_PLATFORM_ITEMS Where Id LIKE "+QuoteText(id);
		using (SqliteDataReader reader = DB.ExecuteQuery (SQLquery)) 
		{
			while(reader.Read())
			{
				Prop pInfo = new Prop();
				pInfo.PropId = reader.GetInt32(reader.GetOrdinal("Id"));
				pInfo.PropName = reader.GetString(reader.GetOrdinal("Name"));
				pInfo.PropType = reader.GetInt32(reader.GetOrdinal("Type"));
				pInfo.PropInfo = reader.GetString(reader.GetOrdinal("Info"));
				pInfo.Price = reader.GetInt32(reader.GetOrdinal("Price"));
				pInfo.PropLimit = reader.GetInt32(reader.GetOrdinal("Limit"));
				pList.Add(pInfo);
			}
			reader.Close();
		}
		DB.CloseSqlConnection ();
		return pList;
	}
	
	/// <summary>
	/// 初始化玩家信息
	/// </summary>
	public static void InitDetail()
	{
		DbAccess DB =new DbAccess(ClassTools.dataPath);
		using (SqliteDataReader reader=DB.ReadFullTable("DB_PLAYFORM_PERSONDETAIL"))
		{
			// Each row overwrites the GameData fields, so the last row wins. Farm is stored as
			// text and must parse as an integer.
			while(reader.Read())
			{
				GameData._Power = reader.GetInt32(reader.GetOrdinal("Power"));       //Power
				GameData._Peas = reader.GetInt32(reader.GetOrdinal("Pea"));         //Pea
				GameData._Gold= reader.GetInt32(reader.GetOrdinal("Gold"));             //Gold
                GameData._FarmId = int.Parse(reader.GetString(reader.GetOrdinal("Farm")));   //Farm
			}
			reader.Close();
		}
		DB.CloseSqlConnection ();
	}

    /// <summary>
    /// 更新 体力 植物币 金币
    /// </summary>
    public static void UpdatePersonStare(string name ,string num)
    {
        DbAccess DB = new DbAccess(ClassTools.dataPath);
        // Writes an absolute value, not a delta, into the named column of the row with Id 1.
        // Callers pass the already-updated total.
        DB.UpdateInto("DB_PLAYFORM_PERSONDETAIL",new string[]{name},new string[]{num},"Id","1");
        DB.CloseSqlConnection();
    }

    /// <summary>
    /// 通关
    /// </summary>
    /// <param name="levelnum">关卡数</param>
    /// <param name="star">星级</param>
    public static void PassLevel(int levelnum, int star, int score)
    {
        Debug.Log("Star == " + star + ":" + GameData.lList[levelnum - 1].Star_Level);
        // levelnum is 1-based for both lList and the database. The higher of the new and stored
        // star counts is kept: stored 3 and new 1 still saves 3.
        if (star < GameData.lList[levelnum - 1].Star_Level)
        {
            star = GameData.lList[levelnum - 1].Star_Level;
        }
        GameData.lList[levelnum - 1].Star_Level = star;
        ClassTools.UpdateLevel(levelnum, star,score);
        // From here on, levelnum is the 0-based list index used for the rewards.
        levelnum--;
        GameData._LevelNum = ClassTools.QueryLevels();
        GameData.Star = star;

        for (int i = 0; i < GameData.lList[levelnum].RewardType.Length; i++)
        {
            // A type "1" reward adds exactly 1 Power whatever its count, then returns, so reward
            // entries after it are not granted. Other types go into the bag.
            if (GameData.lList[levelnum].RewardType[i] == "1")
            {
                ClassTools.ChangePersonState("Power", "1");
                return;
            }
            ClassTools.UpdateBagProp(GameData.lList[levelnum].RewardType[i], GameData.lList[levelnum].RewardCount[i]);
        }
    }
    /// <summary>
    /// 斜睨石变化
    /// </summary>
    public static void ChangePersonState(string name, string  num)
    {
        // Only Power is mirrored into GameData here. For other columns the caller updates GameData
        // itself, as Buy_Prop does for peas.
        if (name == "Power")
        {
            GameData._Power += int.Parse(num);
        }

        DbAccess DB = new DbAccess(ClassTools.dataPath);
        // Adds num to the column inside the SQL, so "-120" subtracts. The column name is quoted as
        // an identifier and the amount as text.
        string update = "Update DB_PLAYFORM_PERSONDETAIL SET " + QuoteName(name) + " = " + QuoteName(name) + " + " + QuoteText(num) + " WHERE Id LIKE 1";
        using (SqliteDataReader reader = DB.ExecuteQuery(update))
        {
            reader.Close();
        }
        DB.CloseSqlConnection();
    }

    /// <summary>
	/// 通过服务器下发数据
	/// 暂定 值powers， pea_coin， golds， stars
    /// </summary>
	public static void UpdatePersonData(Dictionary<string,object> data)
    {
		// Keys are checked in the order powers, pea_coin, golds, stars, and only the first one
		// present is applied. It adds to the in-memory value and stores the new total.
		if (data.ContainsKey("powers"))
		{
			GameData._Power += int.Parse(data["powers"].ToString());
			ClassTools.UpdatePersonStare("Power", GameData._Power.ToString());
			return;
		}
		if (data.ContainsKey("pea_coin"))
        {
			GameData._Peas += int.Parse(data["pea_coin"].ToString());
            ClassTools.UpdatePersonStare("Pea", GameData._Peas.ToString());
            return;
        }
		if (data.ContainsKey("golds"))
        {
			GameData._Gold += int.Parse(data["golds"].ToString());
            ClassTools.UpdatePersonStare("Gold",GameData._Gold.ToString());
            return;
		}
		if (data.ContainsKey("stars"))
        {
			// The Star setter adds this value to the stored star count, and the getter reads that
			// sum back for saving.
			GameData.Star = int.Parse(data["stars"].ToString());
			ClassTools.UpdatePersonStare("Star",GameData.Star.ToString());
            return;
        }
    }

    /// <summary>
    /// 检查是否为第一次游戏
    /// </summary>
    public void IsFirstLogin()
    {
        // First stays "0" until Start sets it to "1", so this runs only on the first launch.
        if (PlayerPrefs.GetString("First", "0") == "0")
        {
			Debug.Log("First");
            InitPlayerState();
        }

    }
	
    /// <summary>
    /// 初始化玩家状态
    /// </summary>
    public void InitPlayerState()
    {
        Debug.Log("ClassTools.dataPath >> " + dataPath);
        Debug.Log("GetiPhoneDocumentsPath >> " + GetiPhoneDocumentsPath());
        DbAccess DB = new DbAccess(ClassTools.dataPath);

        using (SqliteDataReader reader = DB.ExecuteQuery("SELECT count(*) FROM DB_PLAYFORM_PERSONDETAIL"))
        {
            // Seeds one player row with 5 Power and 0 Pea, Gold and Star, but only when the table
            // is empty.
            if (reader.GetValue(0).ToString() == "0")
            {
                DB.InsertInto("DB_PLAYFORM_PERSONDETAIL", new string[] { "Power", "Pea", "Gold", "Star" }, new string[] { "5", "0", "0", "0" });
            }
        }
        DB.CloseSqlConnection();
    }
    /// <summary>
    /// 讲资源包中的db文件拷贝到persistentDataPath;
    /// </summary>
    /// <param name="dbName">Db name.</param>
    public static IEnumerator copyDbToPlatform(string dbName)
    {
        string targetPath = Application.persistentDataPath + "/" + dbName + ".db";
        string resPath = Application.streamingAssetsPath + "/" + dbName + ".db";

        // WWW needs a scheme; Android's path already has one (jar:file://), others are plain paths.
        string url = resPath.Contains("://") ? resPath : "file://" + resPath;
        // Set whether or not a copy is needed, so DbAccess always points at the writable file.
        dataPath = "URI=file:" + targetPath;
        // An existing copy is never replaced, so saved progress survives later launches.
        if (!File.Exists(targetPath))
        {
            // WWW can also read Android's in-package streaming assets. Its bytes become the
            // writable copy.
            WWW www = new WWW(url);
            yield return www;
            File.WriteAllBytes(targetPath,www.bytes); 
        }
        yield return File.Exists(dataPath);
    }

    //获取数据库路径
    public static string GetiPhoneDocumentsPath()
    {
        // Drops the last five characters of Application.dataPath, so a path ending in "/Data"
        // loses that segment.
        return Application.dataPath.Substring(0, Application.dataPath.Length - 5);
    }


  
}

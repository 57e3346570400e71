/*
 * Drives the start screen. Start defers setup through Invoke, and InvokeStart then publishes the
 * static instance, registers with SpHttpProtocolMgr, wires each button's click with its array
 * index as parameter, and posts a login built from the device identifier. Replies for the commands
 * in HttpCommand come back through HttpProcess; a login reply (1011) writes player fields into
 * GameData and the local database, and GameDataUPdate then uploads player, item and checkpoint
 * data through SpPlayer. Commands 1001 and 2026 run UpDateSqlite, which clears the loading text
 * and shows the start sprite. Button 8 posts a CD key, and the redemption result appears as a
 * dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class StartUIManage : MonoBehaviour,SpIHttpProtocol 
{ 
	public enum LOGINTYPE
	{
		/// <summary>
		/// QQ is 1, so WX is 2.
		/// </summary>
		QQ=1,
		WX,	
	}
	//开始游戏界面上的按钮数组
	public GameObject[] Btns;
	//音乐音效的选项控制开关
	public  UIToggle _Music_Toggle;
	public  UIToggle _Sound_Toggle;
	//存储Farm_Id 临时解决方案
	public UILabel _Farm_Id;
	public UIInput _CDkey;

	/// <summary>
	/// Set in InvokeStart rather than Awake, so it stays null until that deferred call has run.
	/// </summary>
	public static StartUIManage mInstance=null;
	GameObject _NoticeItem=null;
	AsyncOperation  asy;
	// Use this for initialization
	void Start () 
	{
		// A zero-delay Invoke runs InvokeStart after Start returns rather than inside it.
		Invoke("InvokeStart",0);
	}
	public void InvokeStart()
	{
		mInstance=this;
		SpHttpProtocolMgr.Register(this);
		GameData._LevelNum=0;
		if(Btns!=null)
		{
			for(int i=0;i<Btns.Length;i++)
			{
				// The stored index is the value Button_OnClick switches on, so the order of Btns
				// defines each button's role.
				UIEventListener.Get(Btns[i].gameObject).parameter=i;
				UIEventListener.Get(Btns[i].gameObject).onClick=Button_OnClick;
			}
		}
		//开始游戏调用打开游戏传人唯一 标识符
		if(SpGlobal.m_Inst != null)
		{
			GameObject.Find("Loading_label").GetComponent<UILabel>().text="登陆中...";
			// The same device identifier is sent as both fields; LoginSucc repeats this post when
			// it receives the AutoLogin reply.
			SpGlobal.m_Inst.m_Http.HttpPost(GameData.LoginHttp,new WWWParams("username",SystemInfo.deviceUniqueIdentifier),
			                                new WWWParams("password",SystemInfo.deviceUniqueIdentifier));
		}

		GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Menu);
	}
	//开始按钮触发事件
	public void Button_OnClick(GameObject go)
	{
		// Only index 0 (load the Loading scene with MainUI as its target) and index 8 (post the CD
		// key) act; every other index just breaks.
		switch((int)UIEventListener.Get(go.gameObject).parameter)
		{
			case 0:
			//进入游戏
			GameData.SenceName="MainUI";
			Application.LoadLevel("Loading");
			break;
		case 1:
			break;
		case 2:
			break;
			case 3:
			break;
		case 4:
			break;	
		case 5:
			break;	
		case 6:
			break;
		case 7:
			break;
		case 8:
			//输入CDKEY
			string CDKeyStr=_CDkey.value;
			// The reply arrives in HttpProcess under one of the three GetNotice commands.
			SpGlobal.m_Inst.m_Http.HttpPost(GameData.CDKeyHttp,
			                                new WWWParams("checkCode",CDKeyStr));
			break;
		}
	}
	public void ToMainUI()
	{
		GameData.SenceName="MainUI";
		Application.LoadLevel("Loading");
	}

	//设置音乐开关
	public void SetMusic()
	{
		if(_Music_Toggle.value)
		{
		}
		else
		{
		}
	}
	//设置音效开关
	public void SetSound()
	{
		if(_Sound_Toggle.value)
		{
			Debug.Log(_Sound_Toggle.value);
		}
		else
		{
		}
	}
	#region + Http协议
	/// <summary>
	/// 请求登录返回
	/// </summary>
	public void LoginSucc(string json)
	{
		if(json=="AutoLogin")
		{
			//打开游戏传人当前设备的唯一 标识符
			if(SpGlobal.m_Inst != null)
			{
				GameObject.Find("Loading_label").GetComponent<UILabel>().text="登陆中...";
				SpGlobal.m_Inst.m_Http.HttpPost(GameData.LoginHttp,
				                                new WWWParams("username",SystemInfo.deviceUniqueIdentifier),
				                                          new WWWParams("password",SystemInfo.deviceUniqueIdentifier));
			}
		}
		else
		{
			// Any other reply is parsed as a JSON object. The keys open_id, pf and pf_key must all
			// be present or the dictionary indexer throws, and the raw json is then forwarded in
			// an info field.
			Dictionary<string, object> dic=(Dictionary<string, object>)SpJson.Deserialize(json.Trim());
			MSDKDate.Open_Id=dic["open_id"].ToString();
			MSDKDate.Pf=dic["pf"].ToString();
			MSDKDate.Pf_key=dic["pf_key"].ToString();
			SpGlobal.m_Inst.m_Http.HttpPost(GameData.LoginHttp,
			                                new WWWParams("appid","appid"),
			                                          new WWWParams("info",json));
		}

	}
	public int[] HttpCommand 
	{
        get
        {
			return new int [] {1011,
			1001,2026,CommandConst.GetNoticeSuccess,CommandConst.GetNoticeFail,CommandConst.GetNoticeJinHua};
        }
    }

    public void HttpProcess (SpHttpMessage message)
	{
		// The loading overlay is cleared before the command is inspected, including for commands
		// that no case handles.
		ClassTools.DestoryLoading();
		switch(message.Command)
		{
		//登陆验证
		case 1011:
			// The login reply's data object supplies the nickname, icon and farm id; farm_id must
			// parse as an int.
			Dictionary<string, object> dic=(Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];
			GameData._NickName=dic["game_center"].ToString();
			GameData._Icon=dic["icon"].ToString();
			GameData._FarmId=int.Parse(dic["farm_id"].ToString());
			DbAccess db=new DbAccess(ClassTools.dataPath);
			// Writes the new values into row Id 1 of the local person table, and the connection is
			// closed before the upload starts.
			db.UpdateInto("DB_PLAYFORM_PERSONDETAIL", 
			                                      new string[] { "Farm", "Name","Icon"},
			                                      new string[] { GameData._FarmId.ToString(),GameData._NickName,GameData._Icon}, 
			                                      "Id", "1" );
			db.CloseSqlConnection();
		  GameDataUPdate();
			break;
		case 1012:
			break;
		//创建数据库成功返回
		case 1001:
			UpDateSqlite();
			break;

		case 2026:
			UpDateSqlite();
			break;
		//兑换码
		case CommandConst.GetNoticeSuccess:
			ClassTools.UpdatePersonData((Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"]);
			ClassTools.mInstance.FontDiaLog("兑换成功.");
			break;
		case CommandConst.GetNoticeFail:
			ClassTools.mInstance.FontDiaLog("兑换失败.");
			break;
		case CommandConst.GetNoticeJinHua:
			ClassTools.mInstance.FontDiaLog("兑换码已被使用.");
			break;
		}
	}
	#endregion
	#region - 初始化游戏数据 创建sqlite数据库
	public void UpDateSqlite()
	{
		// If Loading_label is missing, only a failure dialog is shown.
		if(GameObject.Find("Loading_label")!=null)
		{
			DbAccess db=new DbAccess(ClassTools.dataPath);
			db.CloseSqlConnection();
			GameObject.Find("Loading_label").GetComponent<UILabel>().text=string.Empty;
			GameObject.Find("StartGame_btn").transform.FindChild("ui_01_start").FindChild("ui_01").GetComponent<UISprite>().enabled=true;
		}
		else
		{
			ClassTools.mInstance.FontDiaLog("连接服务器失败...");
		}
	}

	#endregion
	#region - 游戏同步更新用户数据
	//游戏数据更新
	public void GameDataUPdate()
	{
		int spliteCount=9;
		// Drops the first 9 characters of dataPath to get the path passed to File.Exists; if that
		// file is absent, nothing is uploaded.
		Debug.Log(ClassTools.dataPath.Substring(spliteCount,ClassTools.dataPath.Length-spliteCount));
		if(File.Exists(ClassTools.dataPath.Substring(spliteCount,ClassTools.dataPath.Length-spliteCount)))
		{
		SpPlayer.farm_id=GameData._FarmId.ToString();
		SpPlayer.game_center=GameData._NickName;
		SpPlayer.powers=GameData._Power.ToString();
		SpPlayer.pea_coin=GameData._Peas.ToString();
		SpPlayer.golds=GameData._Gold.ToString();
		SpPlayer.stars=GameData.Star.ToString();
		SpPlayer.icon="testplayer.png";
		SpPlayer.checkpoint_num=GameData._LevelNum.ToString();	
		// Property ids are positional: the first bList entry becomes id 1, and grid_id is always
		// 0.
		for(int i=0;i<GameData.bList.Count;i++)
		{
			PropertyNode _propertyNode=new PropertyNode();
			_propertyNode.id=(i+1).ToString();
			_propertyNode.property_id=GameData.bList[i].PropId.ToString();
			_propertyNode.property_num=GameData.bList[i].PropNum.ToString();
			_propertyNode.grid_id="0";
			SpPlayer.AddProperty(_propertyNode);
		}

		//关卡数据
		for(int i=0;i<GameData.lList.Count;i++)
		{
			CheckPointNode _checkpoint=new CheckPointNode();
			_checkpoint.farm_id=GameData._FarmId.ToString();
			_checkpoint.score=GameData.lList[i].Score.ToString();
			_checkpoint.check_point_id=(i+1).ToString();
			_checkpoint.star=GameData.lList[i].Star_Level.ToString();
			// A level counts as finished when its Star_Level is non-zero. For example, Star_Level
			// 0 gives is_finish 0, and Star_Level 2 gives 1.
			if(GameData.lList[i].Star_Level==0)
			{
				_checkpoint.is_finish="0";
			}
			else
			{
				_checkpoint.is_finish="1";
			}
			SpPlayer.AddCheckPoint(_checkpoint);
		}
		// Runs after both loops, so the player record carries every property and checkpoint added
		// above.
		SpPlayer.UpLoadToServer();
		}
	}
	#endregion
}

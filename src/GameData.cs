using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Game data.游戏数据
/// </summary>

    public static class GameData
    {
        public static string SenceName;         //用于 关卡界面 返回主界面
        public static bool isSpeedTypeRePlay;   //用于 限时模式暂停重玩
        public static bool isGamePowerIns;      //用于 免费体力显示是否40分钟
		public static int _FarmId;
        public static int _Power;           //体力
        public static int _Peas;            //植物币
        public static int _Gold;            //金币
        public static string _NickName;     //呢称
        public static int _Star;            //江湖声望
        public static string _Icon;         //图标
        public static int _LevelNum;        //已完成关卡数
        public static List<Level> lList;    //关卡数据库
        public static int _SignInNum;       //签到服务器次数
        public static List<Prop> pList;     //商城道具列表
        public static List<BagProp> bList;  //背包道具列表
        public static int _Level;           //关卡数(查询时)
        public static Prop _DefaultProp;    //默认道具

        //服务器数据前缀
        static string Url = "http://203.0.113.10";
        /// <summary>
        /// Static initializers run in textual order, so Url and Port must stay above the endpoint
        /// strings built from them. Those strings are built once, and later changes to Url or Port
        /// do not reach them.
        /// </summary>
        static int Port = 8002;

        //1.登录
        public static string LoginHttp = Url + ":" + Port + "/index/login";
        //2.公告
        public static string NoticeHttp = Url + ":" + Port + "/index/get_notice";
        //3.CDKey
        public static string CDKeyHttp = Url + ":" + Port + "/index/check_code";
        //5.获取签到记录
        public static string GetSignInHttp = Url + ":" + Port + "/user/get_sign_in_records";
        //6.签到数据
        public static string SignInHttp = Url + ":" + Port + "/user/create_sign_in_records";
        //7.获取奖励信息
        public static string GetStarReward = Url + ":" + Port + "/user/get_star_reward";
        //8.获取奖励
        public static string ReceiveStarReward = Url + ":" + Port + "/user/receive";
        //搜索好友
        public static string SearchFriend = Url + ":" + Port + "/user/search";
        //好友排名 post : user_id page （普通模式）
		public static string FriendRank = Url+":"+Port+"/checkpoint/getFriendListOfTopSpeed";
		//世界排名 post : none （普通模式）
		public static string WorldRank = Url + ":" + Port + "/checkpoint/getNationalTopSpeedRandList";

        /// <summary>
        /// Points every endpoint above at the server address given by the settings.
        /// </summary>
        public static void SetServer(string server)
        {
            LoginHttp = server + "/index/login";
            NoticeHttp = server + "/index/get_notice";
            CDKeyHttp = server + "/index/check_code";
            GetSignInHttp = server + "/user/get_sign_in_records";
            SignInHttp = server + "/user/create_sign_in_records";
            GetStarReward = server + "/user/get_star_reward";
            ReceiveStarReward = server + "/user/receive";
            SearchFriend = server + "/user/search";
            FriendRank = server + "/checkpoint/getFriendListOfTopSpeed";
            WorldRank = server + "/checkpoint/getNationalTopSpeedRandList";
        }

        //随机模式 id
        public static int _Speed_CheckId = 999;
        //随机种子数
        public static int _Speed_FarmId = 10000001;
        //排名
        public static int _friend_WhichPage = 1;
        public static int _world_WhichPage = 1;

        /// <summary>
        /// 星数
        /// </summary>
        /// <value>The star.</value>
        public static int Star
        {
            get
            {
                _Star = PlayerPrefs.GetInt("Star", 0);
                return _Star;
            }
            set
            {
                PlayerPrefs.SetInt("Star", _Star + value);
            }
        }

        /// <summary>
        /// 关卡数
        /// </summary>
        /// <value>The level.</value>
        public static int Level
        {
            get
            {
                _Level = PlayerPrefs.GetInt("Level", 0);
                return _Level;
            }
            set
            {
                PlayerPrefs.SetInt("Level", value);
            }
        }
    }   

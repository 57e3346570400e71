// A plain stand-in for the game's HTTP server: the endpoints of GameData.cs and SpPlayer.cs on
// 127.0.0.1, form fields in, {"code":N,"message":"...","data":...} out. State is kept in memory;
// every reply is computed from the request and that state. CD-key codes and notices come from
// the operator at start; none are built in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Server
    {
        // Codes of CommandConst (src/CommandConst.cs) and the fixed ones of the scripts.
        const int LoginOk = 1011, SignIn = 2001, GetSignIn = 2002, GotSign = 2003, GetStarRewards = 2004,
            GetStarRewardsSuccess = 2005, GetStarRewardsFailued = 2006, GetNotice = 2007, GetNoticeSuccess = 2008,
            GetNoticeFail = 2009, GetNoticeJinHua = 2010, FarmIdNoExistsOrExpired = 2011, UsersInfo = 2025, UpdateUserInfoOk = 2026;

        /// <summary>The first farm id handed out (SpUpLoad downloads this one).</summary>
        public const int FirstFarmId = 10006430;

        /// <summary>Stat keys by prop id (ids below 10); ClassTools.UpdatePersonData adds the value sent.</summary>
        static readonly string[] StatKeys = { null, "powers", "pea_coin", "golds", "stars" };

        /// <summary>Sign-in reward per day 1..9: propId, number. Ids 1-3 are stats, 10-20 PROP_TYPE items.</summary>
        static readonly int[,] SignInRewards =
        {
            { 1, 5 }, { 13, 1 }, { 2, 20 }, { 14, 1 }, { 3, 10 }, { 17, 1 }, { 2, 50 }, { 18, 2 }, { 16, 1 }
        };

        /// <summary>Star reward tiers: reward_id, star_num needed, propId (a PROP_TYPE item), number.</summary>
        static readonly int[,] StarRewards =
        {
            { 1, 3, 13, 1 }, { 2, 9, 14, 2 }, { 3, 18, 17, 2 }, { 4, 30, 18, 2 }, { 5, 45, 16, 1 }, { 6, 60, 20, 1 }
        };

        static readonly string[] BasicFields = { "farm_id", "game_center", "powers", "pea_coin", "golds", "stars", "icon", "checkpoint_num" };
        static readonly string[] PropertyFields = { "id", "property_id", "property_num", "grid_id" };
        static readonly string[] CheckPointFields = { "farm_id", "check_point_id", "star", "score", "is_finish" };

        class Farm
        {
            public Dictionary<string, string> Basic = new Dictionary<string, string>();
            public List<Dictionary<string, string>> Properties = new List<Dictionary<string, string>>();
            public List<Dictionary<string, string>> CheckPoints = new List<Dictionary<string, string>>();
            public List<int> Signed = new List<int>();
            public DateTime LastSign = DateTime.MinValue;
            public HashSet<int> Claimed = new HashSet<int>();
        }

        /// <summary>"Today" for the sign-in; tests may replace it.</summary>
        public Func<DateTime> Today = () => DateTime.Today;

        public int Port { get; private set; }

        readonly Dictionary<string, int> farmIds = new Dictionary<string, int>();
        readonly Dictionary<int, Farm> farms = new Dictionary<int, Farm>();
        readonly Dictionary<string, KeyValuePair<string, int>> codes = new Dictionary<string, KeyValuePair<string, int>>();
        readonly HashSet<string> usedCodes = new HashSet<string>();
        readonly List<string> notices;
        int nextFarmId = FirstFarmId;
        HttpListener listener;
        Thread thread;

        /// <param name="codes">CD keys as "CODE:KEY:AMOUNT", KEY one of powers, pea_coin, golds, stars.</param>
        /// <param name="notices">The notices get_notice returns, in order.</param>
        public Server(int port, IEnumerable<string> codes, IEnumerable<string> notices)
        {
            Port = port;
            foreach (string spec in codes ?? new string[0])
            {
                string[] parts = spec.Split(':');
                int amount;
                if (parts.Length != 3 || parts[0].Length == 0 || Array.IndexOf(StatKeys, parts[1]) < 1 || !int.TryParse(parts[2], out amount))
                {
                    throw new ArgumentException("bad code '" + spec + "', expected CODE:KEY:AMOUNT with KEY one of powers, pea_coin, golds, stars");
                }
                if (this.codes.ContainsKey(parts[0]))
                {
                    throw new ArgumentException("code given twice: " + parts[0]);
                }
                this.codes.Add(parts[0], new KeyValuePair<string, int>(parts[1], amount));
            }
            this.notices = new List<string>(notices ?? new string[0]);
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            thread.Join();
            listener = null;
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("GameServer: " + e.Message);
                }
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            NameValueCollection fields = HttpUtility.ParseQueryString(request.Url.Query);
            string type = request.ContentType ?? "application/x-www-form-urlencoded";
            if (request.HasEntityBody && type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }

            int status = 200;
            Dictionary<string, object> reply = Handle(request.Url.AbsolutePath, fields); // one at a time: Loop is the only caller
            if (reply == null)
            {
                status = 404;
            }
            else if (!reply.ContainsKey("code"))
            {
                status = 400;
            }

            StringBuilder line = new StringBuilder(request.HttpMethod + " " + request.Url.AbsolutePath);
            foreach (string key in fields.AllKeys)
            {
                string value = fields[key] ?? "";
                line.Append(" " + key + "=" + (value.Length > 32 ? value.Substring(0, 32) + "..." : value));
            }
            line.Append(" -> " + (status == 200 ? reply["code"].ToString() : "HTTP " + status));
            Console.WriteLine(line.ToString());

            byte[] body = Encoding.UTF8.GetBytes(status == 200 ? JsonSerializer.Serialize(reply)
                : status == 404 ? "Not Found" : reply["error"].ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>The reply for one request: null means 404, a dictionary without "code" means 400.</summary>
        Dictionary<string, object> Handle(string path, NameValueCollection f)
        {
            Farm farm = null;
            int farmId;
            if (int.TryParse(f["farm_id"], out farmId))
            {
                farms.TryGetValue(farmId, out farm);
            }
            DateTime today = Today().Date;

            switch (path)
            {
                case "/index/login":
                    {
                        string user = null;
                        if (!string.IsNullOrEmpty(f["username"]))
                        {
                            user = "device:" + f["username"];
                        }
                        else if (!string.IsNullOrEmpty(f["appid"]) && OpenId(f["info"]) != null)
                        {
                            user = "app:" + f["appid"] + ":" + OpenId(f["info"]);
                        }
                        if (user == null)
                        {
                            return Error("login needs username (and password) or appid and info with open_id");
                        }
                        if (!farmIds.TryGetValue(user, out farmId))
                        {
                            farmId = nextFarmId++;
                            farmIds.Add(user, farmId);
                            farm = new Farm();
                            string[] values = { farmId.ToString(), "Player" + farmId, "5", "0", "0", "0", "1", "0" };
                            for (int i = 0; i < BasicFields.Length; i++)
                            {
                                farm.Basic[BasicFields[i]] = values[i];
                            }
                            farms.Add(farmId, farm);
                        }
                        return Reply(LoginOk, new Dictionary<string, object>
                        {
                            { "game_center", "Player" + farmId }, { "icon", "1" }, { "farm_id", farmId }
                        });
                    }
                case "/index/get_notice":
                    return Reply(GetNotice, new Dictionary<string, object> { { "messages", string.Join(",", notices) } });
                case "/index/check_code":
                    {
                        string code = f["checkCode"] ?? "";
                        if (!codes.ContainsKey(code))
                        {
                            return Reply(GetNoticeFail, Empty());
                        }
                        if (!usedCodes.Add(code))
                        {
                            return Reply(GetNoticeJinHua, Empty());
                        }
                        return Reply(GetNoticeSuccess, new Dictionary<string, object> { { codes[code].Key, codes[code].Value } });
                    }
                case "/user/get_sign_in_records":
                    {
                        if (farm == null)
                        {
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        NewSignInCycle(farm, today);
                        List<object> signList = new List<object>();
                        foreach (int day in farm.Signed)
                        {
                            signList.Add(new Dictionary<string, object> { { "sign_id", day } });
                        }
                        List<object> rewardsList = new List<object>();
                        for (int day = 0; day < SignInRewards.GetLength(0); day++)
                        {
                            rewardsList.Add(new Dictionary<string, object>
                            {
                                { "reward_type", new List<object> { RewardEntry(SignInRewards[day, 0], SignInRewards[day, 1]) } }
                            });
                        }
                        return Reply(SignIn, new Dictionary<string, object> { { "sign_list", signList }, { "rewards_list", rewardsList } });
                    }
                case "/user/create_sign_in_records":
                    {
                        if (farm == null)
                        {
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        NewSignInCycle(farm, today);
                        if (farm.LastSign == today)
                        {
                            return Reply(GotSign, Empty());
                        }
                        int signId;
                        if (!int.TryParse(f["sign_id"], out signId) || signId != farm.Signed.Count + 1)
                        {
                            // The client sends its count of signed days + 1; anything else means it is out of step.
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        farm.Signed.Add(signId);
                        farm.LastSign = today;
                        int propId = SignInRewards[signId - 1, 0];
                        Dictionary<string, object> data = Empty();
                        if (propId < StatKeys.Length)
                        {
                            data.Add(StatKeys[propId], SignInRewards[signId - 1, 1]);
                        }
                        return Reply(GetSignIn, data);
                    }
                case "/user/get_star_reward":
                    {
                        if (farm == null)
                        {
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        for (int i = 0; i < StarRewards.GetLength(0); i++)
                        {
                            if (!farm.Claimed.Contains(StarRewards[i, 0]))
                            {
                                return Reply(GetStarRewards, new Dictionary<string, object>
                                {
                                    { "star_num", StarRewards[i, 1] }, { "reward_id", StarRewards[i, 0] },
                                    { "rewards", new List<object> { RewardEntry(StarRewards[i, 2], StarRewards[i, 3]) } }
                                });
                            }
                        }
                        return Reply(GetStarRewardsFailued, Empty()); // every tier claimed
                    }
                case "/user/receive":
                    {
                        if (farm == null)
                        {
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        int rewardId, stars;
                        int.TryParse(f["reward_id"], out rewardId);
                        int.TryParse(f["star_num"], out stars);
                        for (int i = 0; i < StarRewards.GetLength(0); i++)
                        {
                            if (StarRewards[i, 0] == rewardId && stars >= StarRewards[i, 1] && farm.Claimed.Add(rewardId))
                            {
                                return Reply(GetStarRewardsSuccess, Empty());
                            }
                        }
                        return Reply(GetStarRewardsFailued, Empty());
                    }
                case "/user/get_users_info":
                    {
                        if (farm == null)
                        {
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        foreach (KeyValuePair<string, string> pair in farm.Basic)
                        {
                            data.Add(pair.Key, pair.Value);
                        }
                        data.Add("properties", farm.Properties);
                        data.Add("checkPointRecords", farm.CheckPoints);
                        return Reply(UsersInfo, data);
                    }
                case "/user/update_user_info":
                    {
                        if (farm == null)
                        {
                            return Reply(FarmIdNoExistsOrExpired, Empty());
                        }
                        foreach (string key in BasicFields)
                        {
                            if (f[key] == null)
                            {
                                return Error("missing field " + key);
                            }
                        }
                        List<Dictionary<string, string>> properties = ParseList(f["properties"], PropertyFields);
                        List<Dictionary<string, string>> checkPoints = ParseList(f["checkPointRecords"], CheckPointFields);
                        if (properties == null || checkPoints == null)
                        {
                            return Error("properties and checkPointRecords must be JSON arrays of objects with the keys SpPlayer sends");
                        }
                        foreach (string key in BasicFields)
                        {
                            farm.Basic[key] = f[key];
                        }
                        farm.Properties = properties;
                        farm.CheckPoints = checkPoints;
                        return Reply(UpdateUserInfoOk, Empty());
                    }
            }
            return null;
        }

        /// <summary>After all nine days are signed, the next day starts a new round.</summary>
        static void NewSignInCycle(Farm farm, DateTime today)
        {
            if (farm.Signed.Count >= SignInRewards.GetLength(0) && farm.LastSign < today)
            {
                farm.Signed.Clear();
            }
        }

        /// <summary>resource_type: 1 = a player stat (propId below 10), 2 = a shop item (PROP_TYPE).</summary>
        static Dictionary<string, object> RewardEntry(int propId, int number)
        {
            return new Dictionary<string, object>
            {
                { "propId", propId }, { "number", number }, { "resource_type", propId < 10 ? 1 : 2 }
            };
        }

        static Dictionary<string, object> Reply(int code, object data)
        {
            string message = code == FarmIdNoExistsOrExpired ? "farm id does not exist"
                : code == GotSign ? "already signed today"
                : code == GetStarRewardsFailued ? "reward not available"
                : code == GetNoticeFail ? "unknown code"
                : code == GetNoticeJinHua ? "code already used"
                : "ok";
            return new Dictionary<string, object> { { "code", code }, { "message", message }, { "data", data } };
        }

        static Dictionary<string, object> Empty()
        {
            return new Dictionary<string, object>();
        }

        static Dictionary<string, object> Error(string text)
        {
            return new Dictionary<string, object> { { "error", text } };
        }

        static string OpenId(string info)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(info ?? ""))
                {
                    JsonElement id;
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("open_id", out id)
                        && id.ValueKind != JsonValueKind.Object && id.ValueKind != JsonValueKind.Array)
                    {
                        string text = id.ValueKind == JsonValueKind.String ? id.GetString() : id.GetRawText();
                        return text.Length > 0 ? text : null;
                    }
                }
            }
            catch (JsonException)
            {
            }
            return null;
        }

        /// <summary>A JSON array of objects, each reduced to the given keys as text; null if malformed.</summary>
        static List<Dictionary<string, string>> ParseList(string json, string[] keys)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Array)
                    {
                        return null;
                    }
                    List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
                    foreach (JsonElement item in doc.RootElement.EnumerateArray())
                    {
                        if (item.ValueKind != JsonValueKind.Object)
                        {
                            return null;
                        }
                        Dictionary<string, string> entry = new Dictionary<string, string>();
                        foreach (string key in keys)
                        {
                            JsonElement value;
                            if (!item.TryGetProperty(key, out value)
                                || (value.ValueKind != JsonValueKind.String && value.ValueKind != JsonValueKind.Number))
                            {
                                return null;
                            }
                            entry.Add(key, value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
                        }
                        list.Add(entry);
                    }
                    return list;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

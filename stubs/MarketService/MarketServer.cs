// Stand-in for the marketplace service that EvsanoAPI calls (not the real service): an
// HttpListener on 127.0.0.1 holding its state in memory, loaded at start from MarketData.json.
// It opens the client's envelope (auth_code RSA-decrypted with rsa_private.xml, param
// AES-decrypted with that key) and answers in the shapes EvsanoAPI parses. It also stands in for
// the SMS gateway: send_code writes the code to the console.
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace MarketService
{
    public partial class MarketServer
    {
        private const string clientPath = "/rest/bot/client/";
        private static readonly string[] failedStatus = { "23", "33", "63" };

        private readonly HttpListener listener = new HttpListener();
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        private readonly JObject data;
        private readonly Dictionary<string, JObject> tokens = new Dictionary<string, JObject>();
        private readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        private readonly Random random = new Random();

        /// <summary>
        /// The texts that post_log received, oldest first.
        /// </summary>
        public readonly List<string> logs = new List<string>();

        public MarketServer(int port)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            data = JObject.Parse(File.ReadAllText(Path.Combine(dir, "MarketData.json")));
            rsa.FromXmlString(File.ReadAllText(Path.Combine(dir, "rsa_private.xml")));
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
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
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            int status = 200;
            JObject reply;
            try
            {
                lock (this)
                {
                    reply = request.Url.AbsolutePath == "/tradeoffer/new/send"
                        ? SendTradeOffer(Form(body), ref status)
                        : Route(request, body, ref status);
                }
            }
            catch (Exception e)
            {
                status = 500;
                reply = Reply(-1, e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// A form body's fields. (HttpUtility is not used: under Mono it swaps in System.Web's
        /// configuration, which hides the appSettings of a process that hosts this service.)
        /// </summary>
        private static NameValueCollection Form(string body)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                form[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "";
            }
            return form;
        }

        /// <summary>
        /// The envelope's param decrypted, or an empty object for an empty body. Only post_log
        /// (ConfigSetting.PostLog) takes a plain JSON body as it is; the other calls cannot be read
        /// without the envelope.
        /// </summary>
        private JObject Open(string body, bool plain)
        {
            JObject json = body.Trim().StartsWith("{") ? JObject.Parse(body) : new JObject();
            if (json["auth_code"] == null)
            {
                if (plain || json.Count == 0)
                {
                    return json;
                }
                throw new InvalidDataException("the body is not the envelope");
            }
            string key = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String((string)json["auth_code"]), false));
            return JObject.Parse(AESData.AesDecrypt((string)json["param"], key));
        }

        private JObject Route(HttpListenerRequest request, string body, ref int status)
        {
            string path = request.Url.AbsolutePath.Replace(clientPath, "");
            JObject param = Open(body, path == "post_log");
            switch (path)
            {
                case "login":
                    return Login(Seller(s => (string)s["username"] == (string)param["username"] && (string)s["password"] == (string)param["password"]));
                case "send_code":
                    return SendCode(param);
                case "phone_login":
                    string code;
                    smsCodes.TryGetValue((string)param["username"] + "#" + (string)param["phone"], out code);
                    return Login(code != null && code == (string)param["code"] ? Seller(s => (string)s["username"] == (string)param["username"]) : null);
                case "upgrade_ip":
                    return new JObject { ["code"] = 1, ["ip"] = data["upgrade_server"]["ip"], ["port"] = data["upgrade_server"]["port"] };
                case "upgrade":
                    return (int)data["upgrade"]["versions"] > int.Parse((string)param["versions_number"]) ? Data(data["upgrade"]) : Reply(-1, "已是最新版本");
                case "app_param":
                    return Data(new JObject { ["steam_ip"] = request.RemoteEndPoint.Address.ToString(), ["status"] = 1 });
                case "post_log":
                    logs.Add((string)param["log"]);
                    Console.WriteLine("post_log: {0}", param["log"]);
                    return Reply(1, "ok");
            }

            JObject seller;
            if (!tokens.TryGetValue(request.Headers["token"] ?? "", out seller))
            {
                return Reply(40001, "登录信息已过期");
            }
            JArray bindings = (JArray)seller["bindings"];
            JArray sendOrders = (JArray)seller["send_orders"];
            switch (path)
            {
                case "check_user":
                    return (string)param["username"] == (string)seller["username"] && (string)param["steam_uid"] == (string)seller["steam_uid"]
                        ? Reply(1, "账号可用") : Reply(-1, "账号与登录信息不符");
                case "check_bind":
                    return Binding(bindings, "account", param["account"]) == null ? Reply(1, "账号未绑定") : Reply(-1, "账号已绑定");
                case "bot_bind":
                    return BotBind(seller, param);
                case "query_bind":
                    return QueryBind(bindings, param);
                case "disable_bind":
                    JToken binding = Binding(bindings, "steamId", param["s_steam_uid"]);
                    if (binding == null)
                    {
                        return Reply(-1, "机器人未绑定");
                    }
                    binding.Remove();
                    return new JObject { ["code"] = 1, ["msg"] = "解绑成功" };
                case "check_trade_link":
                    return CheckTradeLink(param);
                case "order_list":
                    return Data(new JArray(seller["orders"].Where(o => failedStatus.Contains((string)o["goods_status"]) == ((string)param["type"] == "2"))));
                case "send_order_list":
                    string id = (string)param["seller_order_id"];
                    return Data(new JArray(sendOrders.Where(o => string.IsNullOrEmpty(id) || (string)o["seller_order_id"] == id)));
                case "order_send":
                    List<string> ids = param["ids"].Values<string>().ToList();
                    List<JToken> waiting = seller["orders"].Where(o => ids.Contains((string)o["seller_order_id"]) && (string)o["goods_status"] == "21").ToList();
                    waiting.ForEach(o => o["goods_status"] = "31");
                    return Data(new JObject { ["succ"] = waiting.Count });
                case "trade_offer_result":
                    return TradeOfferResult(Order(sendOrders, param), param);
                case "order_apply":
                    JToken order = Order(sendOrders, param);
                    return order != null && (string)order["goods_status"] == "21" ? Reply(1, "允许发送报价") : Reply(-1, "订单不在待发货状态");
                case "accept_quotation":
                    JToken quoted = Order(sendOrders, param) ?? Order(seller["orders"], param);
                    if (quoted == null)
                    {
                        return Reply(-1, "订单不存在");
                    }
                    quoted["trade_offer_id"] = param["trade_offer_id"];
                    quoted["goods_status"] = param["status"];
                    return Reply(1, "ok");
                case "socks_proxy":
                    JToken proxy = data["proxies"].FirstOrDefault(p => param["area"] == null || (string)p["area"] == (string)param["area"]);
                    return proxy != null ? Data(proxy["address"]) : Reply(-1, "没有可用代理");
            }
            status = 404;
            return Reply(-1, "not found");
        }

        private JObject Seller(Func<JToken, bool> match)
        {
            return (JObject)data["sellers"].FirstOrDefault(match);
        }

        private JObject Login(JObject seller)
        {
            if (seller == null)
            {
                return Reply(400001, "账号或密码错误");
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = seller;
            return new JObject
            {
                ["code"] = 1,
                ["steam_uid"] = seller["steam_uid"],
                ["persona_name"] = seller["persona_name"],
                ["shop_name"] = seller["shop_name"],
                ["phone"] = seller["phone"],
                ["shop_img"] = seller["shop_img"],
                ["token"] = token
            };
        }

        private JObject SendCode(JObject param)
        {
            if (Seller(s => (string)s["username"] == (string)param["username"] && (string)s["phone"] == (string)param["phone"]) == null)
            {
                return Reply(-1, "手机号与账号不符");
            }
            string code = random.Next(100000, 1000000).ToString();
            smsCodes[(string)param["username"] + "#" + (string)param["phone"]] = code;
            Console.WriteLine("SMS to {0}: {1}", param["phone"], code);
            return Reply(1, "验证码已发送");
        }

        private JObject BotBind(JObject seller, JObject param)
        {
            JArray bindings = (JArray)seller["bindings"];
            if (Binding(bindings, "account", param["account"]) != null)
            {
                return Reply(-1, "账号已绑定");
            }
            bindings.Add(new JObject
            {
                ["masterSteamId"] = seller["steam_uid"],
                ["account"] = param["account"],
                ["apiKey"] = param["api_key"],
                ["steamId"] = param["s_steam_uid"],
                ["tradeUrl"] = param["trade_link"],
                ["name"] = param["bot_name"],
                ["status"] = 1,
                ["createDate"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            });
            return Reply(1, "绑定成功");
        }

        /// <summary>
        /// The seller's bindings, narrowed by s_steam_uid and status when given, AES-encrypted
        /// under the key queryBuildUserBot derives from steam_uid and username.
        /// </summary>
        private JObject QueryBind(JArray bindings, JObject param)
        {
            JArray found = new JArray(bindings.Where(b => (param["s_steam_uid"].Type == JTokenType.Null || (string)b["steamId"] == (string)param["s_steam_uid"])
                && (param["status"].Type == JTokenType.Null || (string)b["status"] == (string)param["status"])));
            if (found.Count == 0)
            {
                return new JObject { ["code"] = -1, ["data"] = "" };
            }
            string steamUid = (string)param["steam_uid"];
            string key = MD5Data.MD5sEncrypt(steamUid.Substring(3, steamUid.Length - 6) + "#" + (string)param["username"]).Substring(0, 16);
            return Data(AESData.AesEncrypt(found.ToString(Formatting.None), key));
        }

        /// <summary>
        /// A trade link is good when its partner is the bot's account id (its steam id less the
        /// first individual steam id) and it carries a token.
        /// </summary>
        private JObject CheckTradeLink(JObject param)
        {
            string link = (string)param["trade_link"];
            string partner = Regex.Match(link, "[?&]partner=(\\d+)").Groups[1].Value;
            bool good = partner != "" && ulong.Parse((string)param["s_steam_uid"]) - 76561197960265728UL == ulong.Parse(partner)
                && Regex.IsMatch(link, "[?&]token=[^&]+");
            return good ? Reply(1, "交易链接有效") : Reply(-1, "交易链接无效");
        }

        /// <summary>
        /// Records a sender's offer on the send order; the order waits for the buyer once every
        /// sender's offer is out.
        /// </summary>
        private JObject TradeOfferResult(JToken order, JObject param)
        {
            if (order == null)
            {
                return Reply(-1, "订单不存在");
            }
            if ((string)order["api_key"] != (string)param["sender_api_key"])
            {
                return Reply(-2, "APIKEY错误");
            }
            JToken sender = order["senders"].FirstOrDefault(s => (string)s["sender_steamid"] == (string)param["sender_steam_id"]);
            if (sender == null)
            {
                return Reply(-1, "发送者不属于该订单");
            }
            order["message"] = param["msg"];
            if ((int)param["statu"] == 1)
            {
                sender["tradeoffer_id"] = param["tradeoffer_id"];
                order["trade_offer_id"] = param["tradeoffer_id"];
                if (order["senders"].All(s => s["tradeoffer_id"] != null))
                {
                    order["goods_status"] = "31";
                }
            }
            return Reply(1, "ok");
        }

        private static JToken Binding(JArray bindings, string field, JToken value)
        {
            return bindings.FirstOrDefault(b => (string)b[field] == (string)value);
        }

        private static JToken Order(JToken orders, JObject param)
        {
            return orders.FirstOrDefault(o => (string)o["seller_order_id"] == (string)param["seller_order_id"]);
        }

        private static JObject Reply(int code, string message)
        {
            return new JObject { ["code"] = code, ["message"] = message };
        }

        private static JObject Data(JToken data)
        {
            return new JObject { ["code"] = 1, ["data"] = data };
        }
    }
}

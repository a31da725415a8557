/*
 * Sends every request from the trading-bot client to the marketplace service and turns each reply
 * into a simple result. Each method builds a small JSON payload and wraps it with
 * grantEncryptData, which produces an AES-encrypted body plus an RSA-wrapped one-off key. It then
 * posts the wrapped payload through the shared httpClass and maps the reply's code field onto a
 * return value. Methods that act for a logged-in seller read the token and steam id from
 * EvsanoSession, so a login has to fill that session first; the upgrade and app-parameter calls
 * send no token. Most session calls report a reply code of 40001 back through a ref status as 401,
 * and failures are written to the run log instead of being thrown.
 */
using Common;
using TelroRex.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace TelroRex
{
    /// <summary>
    /// Holds no state of its own apart from httpClass; the login state it relies on lives in
    /// EvsanoSession, so methods can be called in any order once that session is filled.
    /// </summary>
    public class EvsanoAPI
    {
        /// <summary>
        /// One client object is shared by every method, so all requests from an instance go through
        /// it.
        /// </summary>
        private HttpClass httpClass = new HttpClass(null);
        /// <summary>
        /// These relative paths are appended to Global.evsanoAPIDomain with String.Format, while
        /// the order, upgrade, proxy and quotation calls take full URLs straight from Global.
        /// </summary>
        private const String uploadAPI = "/rest/bot/client/bot_bind";
        private const String searchBindingInfoAPI = "/rest/bot/client/query_bind";
        private const String checkBindingAPI = "/rest/bot/client/check_bind";
        private const string evsanoLoginAPI = "/rest/bot/client/login";
        private const string evsanoPhoneLoginAPI = "/rest/bot/client/phone_login";
        private const string evsanoCheckUserAPI = "/rest/bot/client/check_user";
        private const string igexSendSMSAPI = "/rest/bot/client/send_code";
        private const string igexCheckTradeLinkAPI = "/rest/bot/client/check_trade_link";

        /// <summary>
        /// Builds the envelope that every encrypted call posts. A fresh random AES key encrypts the
        /// JSON text, and that key is itself RSA-encrypted with the key from DllInvoke.getRasKey().
        /// The output is a JSON object with two strings: auth_code, the wrapped key, and param, the
        /// ciphertext. Because the key is new on each call, the same data gives different output
        /// every time.
        /// </summary>
        private string grantEncryptData(string data)
        {
            string RandomKey = AESData.GetRandomAESKey();

            string param = AESData.AesEncrypt(data, RandomKey);
            string auth_code = RSAData.RSAEncrypt_JavaKey(DllInvoke.getRasKey(), RandomKey);

            Dictionary<string, string> pragrams = new Dictionary<string, string>();
            pragrams.Add("auth_code", auth_code);
            pragrams.Add("param", param);
            return JsonConvert.SerializeObject(pragrams);
        }

        /// <summary>
        /// Password login. The result starts at code -1, so any path that never parses a reply
        /// counts as failed, and only a parsed code of 1 skips the run-log entry.
        /// loginResult.message carries the text returned to the caller, while bakMsg holds the
        /// detail that goes only to the log.
        /// </summary>
        public EvsanoLoginResult loginEvsano(String username, String password, String m_code)
        {
            EvsanoLoginResult loginResult = new EvsanoLoginResult() { code = -1 };
            // Filled with the raw body, the transport error text, or the exception text and stack
            // trace, and written to the log only on failure.
            string bakMsg = "";
            try
            {
                String url = String.Format("{0}{1}", Global.evsanoAPIDomain, evsanoLoginAPI);
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("username", username);
                postData.Add("password", password);
                postData.Add("m_code", m_code);
                // Plain JSON of the three fields; grantEncryptData turns it into the encrypted
                // envelope that is actually posted.
                string param = JsonConvert.SerializeObject(postData);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam);
                bakMsg = webResult.content;
                // When the transport reports extra error detail, that detail replaces the body in
                // the log text.
                if (!String.IsNullOrEmpty(webResult.exContent))
                {
                    bakMsg = webResult.exContent;
                }
                if (webResult.status == 200)
                {
                    // Code and message both come from the server here; a reply without a code
                    // leaves the field at its default, which is not 1, so it is logged as a
                    // failure.
                    loginResult = JsonConvert.DeserializeObject<EvsanoLoginResult>(webResult.content);
                    // For code 400001 the server's message is swapped for a fixed local prompt;
                    // other codes keep the server's message.
                    if (loginResult.code == 400001)
                    {
                        loginResult.message = "输入错误，请重新输入";
                    }
                }
                else
                {
                    // Any non-200 status keeps code -1 and returns a fixed connectivity message
                    // instead of the body.
                    loginResult.message = "请检查是否能访问IGXE官网";
                }
            }
            catch (Exception e)
            {
                loginResult.message = e.Message;
                bakMsg = e.Message + e.StackTrace;
            }

            // The log line carries the username and bakMsg; the password is not part of it.
            if (loginResult.code != 1)
            {
                string errMsg = String.Format("{0}登录Igxe失败:{1}", username, bakMsg);
                FileOperator.writeRunLog(errMsg, true);
            }
            return loginResult;
        }

        /// <summary>
        /// Asks the service to text a login code to phone. On HTTP 200 it returns the server's code
        /// unchanged and leaves the comparison to the caller. Any non-200 status or exception
        /// returns -1 and is logged. errMsg is always filled: first with the raw body, then with
        /// the server message when one is present, or with the exception text.
        /// </summary>
        public int sendSMSCode(string username, string phone, ref string errMsg)
        {
            try
            {
                string url = String.Format("{0}{1}", Global.evsanoAPIDomain, igexSendSMSAPI);
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("username", username);
                postData.Add("phone", phone);
                string param = JsonConvert.SerializeObject(postData);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam);
                // Set before the status check, so a non-200 reply still leaves the raw body in
                // errMsg for the caller and the log.
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject res = (JObject)JsonConvert.DeserializeObject(webResult.content);
                    // A reply without a code field makes ToString throw on null, which lands in
                    // the catch and returns -1.
                    int code = Convert.ToInt32(res["code"].ToString());
                    if (res["message"] != null)
                    {
                        errMsg = res["message"].ToString();
                    }
                    return code;
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            string msg = String.Format("{0}登录Igxe发送手机验证码失败:{1}", username, errMsg);
            FileOperator.writeRunLog(msg, true);
            return -1;
        }

        /// <summary>
        /// Login with the number received by SMS after sendSMSCode. postData is
        /// Dictionary&lt;string, object&gt; so that code goes out as a JSON number rather than a
        /// string. Result handling follows loginEvsano, but message starts as the raw body, so a
        /// non-200 reply returns code -1 with that body.
        /// </summary>
        public EvsanoLoginResult phoneLoginEvsano(string username, string phone, string m_code, int code)
        {
            EvsanoLoginResult loginResult = new EvsanoLoginResult() { code = -1 };
            try
            {
                string url = String.Format("{0}{1}", Global.evsanoAPIDomain, evsanoPhoneLoginAPI);
                Dictionary<string, object> postData = new Dictionary<string, object>();
                postData.Add("username", username);
                postData.Add("phone", phone);
                postData.Add("code", code);
                postData.Add("m_code", m_code);
                string param = JsonConvert.SerializeObject(postData);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam);
                // Assigned before the status check so that the non-200 path returns the body as
                // its message and logs it.
                loginResult.message = webResult.content;
                if (webResult.status == 200)
                {
                    loginResult = JsonConvert.DeserializeObject<EvsanoLoginResult>(webResult.content);
                    if (loginResult.code == 400001)
                    {
                        loginResult.message = "输入错误，请重新输入";
                    }
                }

            }
            catch (Exception e)
            {
                loginResult.message = e.Message;
            }

            if (loginResult.code != 1)
            {
                string errMsg = String.Format("{0}短信验证码登录Igxe失败:{1}", username, loginResult.message);
                FileOperator.writeRunLog(errMsg, true);
            }

            return loginResult;
        }

        /// <summary>
        /// Checks the seller account against the steam id held in EvsanoSession. It returns 404
        /// when a 200 body contains siteDisabled, 401 for code 40001 while a token is set, and
        /// otherwise the server's numeric code. A non-200 status or an exception is logged and
        /// returns 1.
        /// </summary>
        public int checkEvsanoUser(string username)
        {
            string errMsg = "";
            try
            {
                String url = String.Format("{0}{1}", Global.evsanoAPIDomain, evsanoCheckUserAPI);
                Dictionary<string, object> postData = new Dictionary<string, object>();
                postData.Add("username", username);
                // Both the steam id here and the token header come from EvsanoSession, which a
                // prior login must have set.
                postData.Add("steam_uid", EvsanoSession.steamId);
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string param = JsonConvert.SerializeObject(postData);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    // The text test runs before JSON parsing, so a disabled-site page that is not
                    // JSON returns 404 instead of throwing; IndexOf > 0 only matches when the
                    // marker is past the first character.
                    if (webResult.content.IndexOf("siteDisabled") > 0)
                    {
                        return 404;
                    }
                    JObject postRes = JObject.Parse(webResult.content);
                    // The 40001 mapping needs a non-empty token; with no token set, the raw code
                    // 40001 is returned as it is.
                    if (!String.IsNullOrEmpty(EvsanoSession.token) && postRes["code"] != null && postRes["code"].ToString().Equals("40001"))
                    {
                        return 401;
                    }

                    // The cast throws when code is missing or not numeric, and the catch then
                    // returns 1 after logging.
                    return (int)postRes["code"];
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            string msg = String.Format("{0}检查账号是否可用失败:{1}", username, errMsg);
            FileOperator.writeRunLog(msg, true);
            return 1;
        }

        /// <summary>
        /// Asks whether account is already bound under the session's steam id. The result defaults
        /// to true, meaning bound, and only a parsed code of "1" turns it false. Transport errors,
        /// exceptions and any other code therefore all report the account as bound and are logged.
        /// status becomes 401 only on code 40001.
        /// </summary>
        public Boolean isExistsBinding(string account, ref string msg, ref int status)
        {
            // The true default is what every failure path returns.
            Boolean posRes = true;
            try
            {
                String url = String.Format("{0}{1}", Global.evsanoAPIDomain, checkBindingAPI);
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("account", account);
                postData.Add("steam_uid", EvsanoSession.steamId);
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string param = JsonConvert.SerializeObject(postData);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam, headDatas);
                // msg ends up holding the raw body, the server's message, or the exception text,
                // depending on which path is taken.
                msg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject postRes = (JObject)JsonConvert.DeserializeObject(webResult.content);
                    // A reply without a code field throws here and is caught, so the result stays
                    // true.
                    if (postRes != null && postRes["code"].ToString().Equals("1"))
                    {
                        posRes = false;
                    }
                    else if (postRes != null && postRes["message"] != null)
                    {
                        msg = postRes["message"].ToString();
                    }

                    if (postRes["code"] != null && postRes["code"].ToString().Equals("40001"))
                    {
                        status = 401;
                    }
                }
            }
            catch (Exception e)
            {
                msg = e.Message;
            }

            if (posRes)
            {
                String errMsg = String.Format("{0}检查账号是否已绑定:{1}", account, msg);
                FileOperator.writeRunLog(errMsg, true);
            }
            return posRes;
        }

        /// <summary>
        /// Uploads a bot's binding details. bindingInfo is serialized, wrapped by grantEncryptData,
        /// and posted with the session token header. Returns true only for code "1"; postRes then
        /// carries the raw body, the server message, or the exception text, and failures are logged
        /// under bindingInfo.bot_name.
        /// </summary>
        public Boolean postAccountSetInfo(SteamAccountBindingInfo bindingInfo, ref string postRes, ref int status)
        {
            // Starts false, so every path except a code "1" reply reports failure and writes a log
            // entry.
            Boolean posRes = false;
            try
            {
                String url = String.Format("{0}{1}", Global.evsanoAPIDomain, uploadAPI);
                string bindingInfoJson = JsonConvert.SerializeObject(bindingInfo);
                //使用随机密钥做AES加密
                string RandomKey = AESData.GetRandomAESKey();
                string codedBindingInfo = AESData.AesEncrypt(bindingInfoJson, RandomKey);

                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                NameValueCollection paramvalues = new NameValueCollection();
                paramvalues.Add("param", codedBindingInfo);
                paramvalues.Add("steam_uid", EvsanoSession.steamId);
                string param = JsonConvert.SerializeObject(bindingInfo);
                // This envelope, built from the serialized bindingInfo, is the body sent to
                // uploadAPI.
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam, headDatas);
                postRes = webResult.content;
                if (webResult.status == 200)
                {
                    JObject postRespJson = (JObject)JsonConvert.DeserializeObject(webResult.content);
                    if (postRespJson["code"] != null && postRespJson["code"].ToString().Equals("1"))
                    {
                        posRes = true;
                    }
                    else if (postRespJson["message"] != null)
                    {
                        postRes = postRespJson["message"].ToString();
                    }

                    // Code 40001 still returns false, but it also sets status to 401 for the
                    // caller.
                    if (postRespJson["code"] != null && postRespJson["code"].ToString().Equals("40001"))
                    {
                        status = 401;
                    }
                }
            }
            catch (Exception e)
            {
                postRes = e.Message;
            }

            if (!posRes)
            {
                String errMsg = String.Format("{0}提交绑定后的数据到服务器失败:{1}", bindingInfo.bot_name, postRes);
                FileOperator.writeRunLog(errMsg, true);
            }
            return posRes;
        }

        /// <summary>
        /// Fetches bot binding records for a seller, optionally filtered by steamId and status;
        /// null filters are serialized as JSON nulls. On code "1", data is AES ciphertext decrypted
        /// with a key derived from the request values, and the plaintext becomes the array. Every
        /// other outcome returns an empty array rather than null.
        /// </summary>
        public EvsanoUserSteamBindingData[] queryBuildUserBot(string masterSteamId, string evsanoUserName, int type, ref string errMsg, ref int resStatu, string steamId = null, String status = null)
        {
            // Controls only logging: it becomes true for any 200 reply that is not code "1", so
            // those cases return an empty array without a log entry.
            Boolean posRes = false;
            try
            {
                String url = String.Format("{0}{1}", Global.evsanoAPIDomain, searchBindingInfoAPI);
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("steam_uid", masterSteamId);
                postData.Add("username", evsanoUserName);
                postData.Add("type", Convert.ToString(type));
                postData.Add("s_steam_uid", steamId);
                postData.Add("status", status);
                string param = JsonConvert.SerializeObject(postData);
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string appIdParam=grantEncryptData(param);
                
                var webResult = httpClass.Request_Json(url, appIdParam, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    // The code field is required; a missing code throws into the catch, which logs
                    // and returns an empty array.
                    JObject respResult = (JObject)JsonConvert.DeserializeObject(webResult.content);
                    if (respResult["code"].ToString().Equals("1"))
                    {

                        JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                        // The key is the MD5 of masterSteamId without its first three and last
                        // three characters, joined to evsanoUserName by #, then lowercased. For
                        // a 17-character id, Substring(3, 11) keeps indices 3 to 13. An id shorter
                        // than 6 characters makes Substring throw, which is caught and returns an
                        // empty array.
                        string key = MD5Data.MD5sEncrypt(masterSteamId.Substring(3, masterSteamId.Length - 6) + "#" + evsanoUserName).ToLower();
                        // Only the first 16 characters of the digest text are used as the AES key.
                        key = key.Substring(0, 16);
                        string resultData = AESData.AesDecrypt(respResult["data"].ToString(), key);
                        // Null-valued JSON members are skipped, so the matching properties keep
                        // their defaults.
                        return JsonConvert.DeserializeObject<EvsanoUserSteamBindingData[]>(resultData, settings);
                    }
                    else if (respResult["code"].ToString().Equals("-1") && respResult["data"].ToString().Equals(""))
                    {
                        errMsg = "no data";
                    }

                    if (respResult["code"] != null && respResult["code"].ToString().Equals("40001"))
                    {
                        resStatu = 401;
                    }
                    posRes = true;
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }

            if (!posRes)
            {
                String msg = String.Format("{0}查询绑定信息失败:{1}", evsanoUserName, errMsg);
                FileOperator.writeRunLog(msg, true);
            }
            return new EvsanoUserSteamBindingData[0];
        }

        /// <summary>
        /// Lists the seller's orders by sending type "1" to the shared order-list endpoint;
        /// getFaileEvsanoOrder uses the same endpoint with type "2". Returns the parsed list on
        /// code "1" and otherwise null, with 401 in statu for code 40001.
        /// </summary>
        public IList<EvsanoOrderData> getEvsanoOrder(string steamId,ref int statu)
        {
            // Holds the raw body or exception text; it is logged on every path that returns null.
            string errMsg = "";
            try
            {
                JObject json = new JObject();
                json["steam_uid"] = steamId;
                json["type"]="1";
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string param = grantEncryptData(json.ToString());
                // Uses the full URL from Global and the session token header.
                var webResult = httpClass.Request_Json(Global.EVSANO_ORDER_LIST_API_URL, param, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {
                        // data is parsed again from its string form; each element must be a JSON
                        // object, because the foreach casts to JObject and any other element
                        // throws into the catch.
                        JArray dataArray = JArray.Parse(obj["data"].ToString());
                        IList<EvsanoOrderData> list = new List<EvsanoOrderData>();
                        foreach (JObject o in dataArray)
                        {
                            EvsanoOrderData orderData = o.ToObject<EvsanoOrderData>();
                            list.Add(orderData);
                        }
                        return list;
                    }
                    else if (obj["code"] != null && obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch(Exception e)
            {
                // The exception path also prints to the console before the shared log write below.
                errMsg = string.Format("{0}获取igxe除开失败的订单异常:{1}",steamId, e.Message);
                ToolClass.ConsoleOutput(errMsg);
            }
            // Reached by every non-returning path, including a 200 reply with a code other than
            // "1".
            FileOperator.writeRunLog(errMsg, true);
            return null;
        }

        /// <summary>
        /// Fetches the orders for which this client must send trade offers, narrowed to
        /// seller_order_id. It works like getEvsanoOrder but returns a List and hands errMsg
        /// back, holding the raw body or exception text whenever null is returned.
        /// </summary>
        public List<EvsanoSendTradeOfferOrderData> getEvsanoSendOrder(string masterSteamId, string seller_order_id, ref string errMsg, ref int statu)
        {
            try
            {
                JObject json = new JObject();
                json["steam_uid"] = masterSteamId;
                json["seller_order_id"] = seller_order_id;
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string param = grantEncryptData(json.ToString());
                var webResult = httpClass.Request_Json(Global.EVSANO_SEND_ORDER_LIST_API_URL, param, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    // The code field is required; if it is missing, the lookup throws, and the
                    // method logs and returns null.
                    if (obj["code"].ToString() == "1")
                    {
                        JArray dataArray = JArray.Parse(obj["data"].ToString());
                        List<EvsanoSendTradeOfferOrderData> list = new List<EvsanoSendTradeOfferOrderData>();
                        foreach (JObject o in dataArray)
                        {
                            EvsanoSendTradeOfferOrderData orderData = o.ToObject<EvsanoSendTradeOfferOrderData>();
                            list.Add(orderData);
                        }
                        return list;
                    }
                    else if (obj["code"] != null && obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = string.Format("{0}获取需要助手发送报价的订单异常:{1}", masterSteamId, e.Message);
                ToolClass.ConsoleOutput(errMsg);
            }
            FileOperator.writeRunLog(errMsg, true);
            return null;
        }
        
        /// <summary>
        /// Reports sendResult to the service, making at most three attempts. Code 1 returns 1, code
        /// -2 returns -2 with a fixed message, and any other code except 40001 returns -1; these
        /// all return at once. A non-200 status, an exception, or code 40001, which sets statu to
        /// 401, moves on to the next attempt, and after the third attempt the method returns -1.
        /// </summary>
        public int notifyEvsanoAPI( SendTradeOfferResult sendResult ,ref string errMsg,ref int statu)
        {
            
            // Attempts run back to back with no delay; the payload and envelope are rebuilt on
            // each pass, so every attempt uses a fresh AES key.
            for(int i=1;i<=3;i++){
                try
                {
                    ToolClass.ConsoleOutput("发送报价完成调用服务器开始");
                    string data=JsonConvert.SerializeObject(sendResult);
                    Dictionary<string, string> headDatas = new Dictionary<string, string>();
                    headDatas.Add("token", EvsanoSession.token);
                    string param = grantEncryptData(data);
                    var webResult = httpClass.Request_Json(Global.SEND_TRADEOFFER_RESULT_API_URL, param,headDatas);
                    if (webResult.status == 200   )
                    {
                        JObject obj = JObject.Parse(webResult.content);
                        ToolClass.ConsoleOutput("发送报价完成调用服务器结果："+webResult.content);
                        // Codes are compared as text, so a numeric 1 or the string "1" in the
                        // reply both match.
                        if (obj["code"].ToString() == "1")
                        {
                            return 1;
                        }
                        else if (obj["code"].ToString() == "-2")
                        {
                            errMsg = "APIKEY错误";
                            return -2;
                        }
                        else if (obj["code"].ToString().Equals("40001"))
                        {
                            statu = 401;
                        }
                        else
                        {                                                    
                            errMsg ="服务端发货错误！";
                            return -1;
                        }
                    }
                    else
                    {
                        ToolClass.ConsoleOutput("发送报价完成调用服务器无结果 第"+i+"次循环");
                        errMsg = webResult.content;
                    }
                    
                }
                catch (Exception e)
                {
                    errMsg =string.Format("{0}通知发送报价结果异常:{1}",sendResult.sender_steam_id, e.Message);
                    ToolClass.ConsoleOutput(errMsg);
                }
                // Written once per attempt that did not return; on code 40001 errMsg still holds
                // whatever the caller passed in or an earlier attempt set.
                FileOperator.writeRunLog(errMsg, true);
            }
            
            return -1;
        }

        /// <summary>
        /// Same request as getEvsanoOrder, but with type "2". Non-200 replies, codes other than
        /// "1", and exceptions all return null after logging, and statu becomes 401 on code 40001.
        /// </summary>
        public IList<EvsanoOrderData> getFaileEvsanoOrder(string steamId, ref int statu)
        {
            string errMsg = "";
            try
            {
                JObject json = new JObject();
                json["steam_uid"] = steamId;
                json["type"] = "2";
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string param = grantEncryptData(json.ToString());
                var webResult = httpClass.Request_Json(Global.EVSANO_ORDER_LIST_API_URL, param, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {
                        JArray dataArray = JArray.Parse(obj["data"].ToString());
                        IList<EvsanoOrderData> list = new List<EvsanoOrderData>();
                        foreach (JObject o in dataArray)
                        {
                            EvsanoOrderData orderData = o.ToObject<EvsanoOrderData>();
                            list.Add(orderData);
                        }
                        return list;
                    }else if (obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                // Prints to the console before errMsg is rebuilt with the steam id for the log.
                Common.ToolClass.ConsoleOutput("获取igxe失败的订单异常:" + e.Message);
                errMsg = string.Format("{0}获取igxe失败的订单异常：{1}",steamId,e.Message);
            }
            FileOperator.writeRunLog(errMsg, true);
            return null;
        }

        /// <summary>
        /// Ships the listed orders by posting their ids as a JSON array together with the seller's
        /// steam id. On code 1 it returns the succ field of data as text; every other path returns
        /// the literal "false", so callers compare strings. An empty orderIds sends an empty array,
        /// and a null orderIds throws into the catch.
        /// </summary>
        public string sendEvsanoOrder(string steamId, List<string> orderIds, ref int statu)
        {
            string errMsg = "";
            try
            {
                // Each id is added as a JSON string, keeping the caller's order.
                JArray ids = new JArray();
                foreach(string orderId in orderIds) {
                    ids.Add(orderId);
                }
                JObject json = new JObject();
                json["steam_uid"] = steamId;
                json["ids"] = ids;
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                // The plain payload is printed to the console before it is encrypted.
                Common.ToolClass.ConsoleOutput("发货参数:" + json.ToString());
                string param = grantEncryptData(json.ToString());
                var webResult = httpClass.Request_Json(Global.EVSANO_ORDER_SEND_API_URL, param, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {
                        // data must be an object containing succ; its token text is returned
                        // whatever its JSON type, so a number 2 becomes "2".
                        JObject dataObj = JObject.Parse(obj["data"].ToString());
                        return dataObj["succ"].ToString();
                    }
                    else if (obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                Common.ToolClass.ConsoleOutput("igxe的订单发货失败:" + e.Message+e.StackTrace);
                errMsg = e.Message;
            }
            // Every "false" path prefixes the steam id to the message and logs it.
            errMsg = string.Format("{0}调用Igxe接口发送报价:{1}",steamId,errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return "false";
        }

        /// <summary>
        /// Unencrypted GET with no token. Returns the ip and port fields joined by a colon, so ip h
        /// and port 81 give "h:81". Returns "TrustFailure" when the transport reports a certificate
        /// trust failure, and otherwise "" after logging.
        /// </summary>
        public string getUpgradeInfo()
        {
            string errMsg = "";
            try
            {
                var webResult = httpClass.Request_Get(Global.GET_UPGRADE_IP_URL);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {
                        string ip = obj["ip"].ToString();
                        string port = obj["port"].ToString();
                        return ip + ":" + port;
                    }
                }else if(webResult.webException!=null && webResult.webException.Status == WebExceptionStatus.TrustFailure)
                {
                    return "TrustFailure";
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg=string.Format("获取升级服务器连接信息:{0}",errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return "";
        }

        /// <summary>
        /// Encrypted update check that sends the current version string with type "2" and no token.
        /// Returns data as UpgradeInfo on code 1, and otherwise null after logging. msg is set only
        /// on non-200 replies, to siteDisabled or TrustFailure when they match, and is otherwise
        /// left as passed.
        /// </summary>
        public UpgradeInfo getUpgradeInfoNew(string version, ref string msg)
        {
            string errMsg = "";
            try
            {
                var json = new JObject();
                json["type"] = "2";
                json["versions_number"] =version;
                string param = grantEncryptData(json.ToString());
                var webResult = httpClass.Request_Json(Global.GET_UPGRADE_URL, param);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    // A 200 reply with any other code falls through to the log and null without
                    // touching msg.
                    if (obj["code"].ToString() == "1")
                    {
                        return obj["data"].ToObject<UpgradeInfo>();
                    }
                }else if (webResult.content.IndexOf("siteDisabled") > 0)
                {
                    msg = "siteDisabled";
                }
                else if (webResult.webException != null && webResult.webException.Status == WebExceptionStatus.TrustFailure)
                {
                    msg = "TrustFailure";
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg = string.Format("获取升级信息:{0}", errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return null;
        }

        /// <summary>
        /// Unbinds the bot s_steam_uid from the seller. On code 1 it returns the reply's msg field,
        /// which is read under the key msg rather than message. Otherwise it returns "" after
        /// logging, with 401 in statu for code 40001.
        /// </summary>
        public string setDisabelBind(string masterSteamId,string evsanoUserName,string s_steam_uid, ref int statu)
        {
            string errMsg = "";
            try
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("steam_uid", masterSteamId);
                postData.Add("username", evsanoUserName);
                postData.Add("s_steam_uid", s_steam_uid);
                string param = JsonConvert.SerializeObject(postData);
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(Global.DISABEL_BIND_URL, appIdParam, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    // A missing code field throws into the catch and ends in the "" return.
                    if (obj["code"].ToString() == "1")
                    {
                        return obj["msg"].ToString();
                    }else if (obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg = string.Format("{0}解绑机器人失败:{1}", s_steam_uid, errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return "";
        }

        /// <summary>
        /// Validates tradeLink for botSteamId under the seller's steam id. Returns true only for
        /// code 1; anything else, including transport errors and exceptions, returns false and is
        /// logged with the bot's id.
        /// </summary>
        public bool checkTradeLink(string evsanoSteamId, string botSteamId,string tradeLink, ref int statu)
        {
            string errMsg = "";
            try
            {
                String url = String.Format("{0}{1}", Global.evsanoAPIDomain, igexCheckTradeLinkAPI);
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("steam_uid", evsanoSteamId);
                postData.Add("s_steam_uid", botSteamId);
                postData.Add("trade_link", tradeLink);
                string param = JsonConvert.SerializeObject(postData);
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(url, appIdParam, headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    // No message field is read, so the only detail kept for the log is the raw
                    // body.
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {                                               
                        return true;
                    }else if (obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg = string.Format("{0}验证交易暂挂失败:{1}", botSteamId, errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return false;
        }

        /// <summary>
        /// Fetches app settings with an encrypted type "2" request and no token. Returns data as
        /// AppParam on code 1, and otherwise null after logging. msg is set only for a 200 reply
        /// whose code is not 1 and whose body contains siteDisabled, or whose webException is a
        /// trust failure.
        /// </summary>
        public AppParam getAppParam(ref string msg)
        {
            string errMsg = "";
            try
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                    postData.Add("type", "2");
                    string param = JsonConvert.SerializeObject(postData);
                
                string appIdParam = grantEncryptData(param);
                var webResult = httpClass.Request_Json(Global.GET_APP_PARAM, appIdParam);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {
                        return obj["data"].ToObject<AppParam>();
                    }else if (webResult.content.IndexOf("siteDisabled") > 0)
                    {
                        msg = "siteDisabled";
                    }
                    else if (webResult.webException != null && webResult.webException.Status == WebExceptionStatus.TrustFailure)
                    {
                        msg = "TrustFailure";
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg = string.Format("初始化系统参数:{0}", errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return null;
        }

        /// <summary>
        /// Fetches a proxy string by posting an empty body with the token header through
        /// Request_Post_String, without the encryption envelope. Returns data as text on code 1,
        /// and "" after logging otherwise, with 401 in statu for code 40001.
        /// </summary>
        public string getSockProxy(ref int statu)
        {
            string errMsg = "";
            try
            {
                Dictionary<string, string> headDatas = new Dictionary<string, string>();
                headDatas.Add("token", EvsanoSession.token);
                var webResult = httpClass.Request_Post_String(Global.GET_SOCKS_PROXY, "", headDatas);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    // data is returned as raw token text, so an object or array comes back in its
                    // JSON form.
                    if (obj["code"].ToString() == "1")
                    {
                        return obj["data"].ToString();
                    }else if (obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg = string.Format("getSockProxy失败:{0}", errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return "";
        }

        /// <summary>
        /// Posts to the same GET_SOCKS_PROXY URL as getSockProxy, but through Request_Json with an
        /// area value of "114" and the token header. Return values and statu handling are the same:
        /// data text on code 1, and "" after logging otherwise.
        /// </summary>
        public string getVPNProxy(ref int statu)
        {
            string errMsg = "";
            try
            {
                Dictionary<string, string> paramData = new Dictionary<string, string>();
                paramData.Add("area", "114");
                string param = JsonConvert.SerializeObject(paramData);
                string appIdParam = grantEncryptData(param);
                Dictionary<string, string> headData = new Dictionary<string, string>();
                headData.Add("token", EvsanoSession.token);
                // The body posted here is the envelope of the serialized area dictionary.
                var webResult = httpClass.Request_Json(Global.GET_SOCKS_PROXY, appIdParam, headData);
                errMsg = webResult.content;
                if (webResult.status == 200)
                {
                    JObject obj = JObject.Parse(webResult.content);
                    if (obj["code"].ToString() == "1")
                    {
                        return obj["data"].ToString();
                    }else if (obj["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            errMsg = string.Format("getSockProxy失败:{0}", errMsg);
            FileOperator.writeRunLog(errMsg, true);
            return "";
        }

        /// <summary>
        /// Reports a trade offer's outcome, given as trade_offer_id plus a caller-chosen status
        /// string, for a seller order. Returns true only on code 1, which also resets statu to 0
        /// and sets a fixed success message. Otherwise msg gets the server message, the raw body,
        /// or the exception text with stack trace, and is then prefixed and logged.
        /// </summary>
        public bool acceptQuotation(string steam_uid, string seller_order_id,string tradeofferid,string status, ref int statu,ref string msg)
        {
            bool res = false;
            try
            {
                Dictionary<string, string> dictionaryData = new Dictionary<string, string>();
                dictionaryData.Add("steam_uid", steam_uid);
                dictionaryData.Add("seller_order_id", seller_order_id);
                dictionaryData.Add("trade_offer_id", tradeofferid);
                dictionaryData.Add("status", status);
                var jsonParam = JsonConvert.SerializeObject(dictionaryData);//将需要发送的数据解析成Json
                string param = grantEncryptData(jsonParam);
                Dictionary<string, string> headAuth = new Dictionary<string, string>();
                headAuth.Add("token", EvsanoSession.token);
                var webResult = httpClass.Request_Json(Global.EVSANO_ACCEPT_QUOTATION, param, headAuth);
                if (webResult.status == 200)
                {
                    var json = JObject.Parse(webResult.content);
                    if (json["code"].ToString() == "1")
                    {
                        res = true;
                        statu = 0;
                        msg = "通知服务端成功";
                    }
                    else if (json["code"].ToString().Equals("40001"))
                    {
                        // On code 40001 msg is left as the caller passed it, so the logged text is
                        // just the prefix and that value.
                        statu = 401;
                    }
                    else
                    {
                        msg = json["message"] != null ? json["message"].ToString() : webResult.content;
                    }                    
                }
                else
                {
                    msg = webResult.content;
                }

            }
            catch (Exception e)
            {
                // The stack trace is included in msg itself, so the caller receives it as well as
                // the log.
                msg = e.Message + e.StackTrace;
            }
            if (!res)
            {
                msg = string.Format("acceptQuotation失败:{0}", msg);
                FileOperator.writeRunLog(msg, true);
            }
            return res;
        }

        //是否允许发送报价
        public bool orderapply(string steam_uid, string seller_order_id, ref int statu, ref string msg)
        {
            // Starts false; only a code 1 reply sets it to true, clears statu to 0 and writes a
            // fixed success msg. Two texts are kept: msg for the caller, and content for the log,
            // which also includes the stack trace when an exception occurs.
            bool res = false;
            string content = "";
            try
            {
                Dictionary<string, string> dictionaryData = new Dictionary<string, string>();
                dictionaryData.Add("steam_uid", steam_uid);
                dictionaryData.Add("seller_order_id", seller_order_id);
                var jsonParam = JsonConvert.SerializeObject(dictionaryData);//将需要发送的数据解析成Json
                string param = grantEncryptData(jsonParam);
                Dictionary<string, string> headAuth = new Dictionary<string, string>();
                headAuth.Add("token", EvsanoSession.token);
                // Asks the service whether an offer may be sent for seller_order_id; the service's
                // answer becomes the return value.
                var webResult = httpClass.Request_Json(Global.EVSANO_DELIVERY_ORDER_APPLY, param, headAuth);
                if (webResult.status == 200)
                {
                    var json = JObject.Parse(webResult.content);
                    if (json["code"].ToString() == "1")
                    {
                        res =true;
                        statu = 0;
                        msg = "通知服务端成功";
                    }
                    else if (json["code"].ToString().Equals("40001"))
                    {
                        // Unlike acceptQuotation, code 40001 here also sets a fixed message
                        // alongside statu 401.
                        statu = 401;
                        msg = "IGXE登录信息已过期";
                    }
                    else
                    {
                        msg = json["message"] != null ? json["message"].ToString() : webResult.content;
                    }
                }
                else
                {
                    // Non-200 replies get a fixed message, so the raw body is kept in neither msg
                    // nor content.
                    msg = "查询服务端是否允许发送报价失败";
                }
                // content copies msg, so on non-exception paths the log text matches what the
                // caller sees.
                content = msg;

            }
            catch (Exception e)
            {
                msg = e.Message;
                content = e.Message + e.StackTrace;
            }
            if (!res)
            {
                // The log line names the seller order id followed by the content text.
                FileOperator.writeRunLog(string.Format("orderapply失败:订单号{0},{1}", seller_order_id, content), true);
            }
            return res;
        }
    }
}

/*
 * Client for a remote bot service covering password and SMS login, account and binding checks,
 * binding upload and query, order lists and delivery, trade-offer result reports, upgrade and app
 * settings, and proxy lookup. Most methods follow one path: build a dictionary or JObject payload,
 * serialize it, wrap it with grantEncryptData, post it through the single shared HttpClass, then
 * read the JSON "code" field. Shared state comes from the static EvsanoSession (token, steamId)
 * and Global (domain and full URLs), so token-bearing calls depend on those being filled first.
 * Failure paths write a line through FileOperator.writeRunLog and return a sentinel value rather
 * than throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Common;
using TelroRex.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;

namespace TelroRex
{
    /// <summary>
    /// Wraps the bot service's client endpoints. Every JSON call goes through grantEncryptData, and
    /// most send the session token from EvsanoSession in a "token" header. A server "code" of "1"
    /// means success. Calls that take a status ref set it to 401 when the server answers "40001";
    /// otherwise they leave it unchanged.
    /// </summary>
    public class EvsanoAPI
    {
        /// <summary>
        /// Relative paths; each is joined onto Global.evsanoAPIDomain with string.Format, while the
        /// order, upgrade, app-param and proxy methods use full URLs taken directly from Global.
        /// </summary>
        private const string uploadAPI = "/rest/bot/client/bot_bind";

        private const string searchBindingInfoAPI = "/rest/bot/client/query_bind";

        private const string checkBindingAPI = "/rest/bot/client/check_bind";

        private const string evsanoLoginAPI = "/rest/bot/client/login";

        private const string evsanoPhoneLoginAPI = "/rest/bot/client/phone_login";

        private const string evsanoCheckUserAPI = "/rest/bot/client/check_user";

        private const string torvazaSendSMSAPI = "/rest/bot/client/send_code";

        private const string torvazaCheckTradeLinkAPI = "/rest/bot/client/check_trade_link";

        /// <summary>
        /// One instance serves every request of this object, so any state HttpClass keeps between
        /// requests is shared across all the methods below.
        /// </summary>
        private HttpClass httpClass = new HttpClass(null);

        /// <summary>
        /// Hybrid envelope: the plain JSON is AES-encrypted under a key freshly requested for this
        /// call, and that key is RSA-encrypted with the key returned by DllInvoke.getRasKey(). The
        /// result is a JSON object {"auth_code": encrypted key, "param": encrypted payload}, so the
        /// server needs the matching RSA private key to recover the AES key before it can read
        /// param.
        /// </summary>
        private string grantEncryptData(string data)
        {
            string randomKey = AESData.GetRandomAESKey();
            string content = AESData.AesEncrypt(data, randomKey);
            // Encrypts the AES key string itself, not the data; the key must be the same one used
            // just above or the server cannot decrypt param.
            string authCode = RSAData.RSAEncrypt_JavaKey(DllInvoke.getRasKey(), randomKey);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("auth_code", authCode);
            dictionary.Add("param", content);
            return JsonConvert.SerializeObject(dictionary);
        }

        /// <summary>
        /// Password login without a token header. The result starts with code -1, so a non-200
        /// reply or an exception still returns an object whose code marks failure; only a 200 reply
        /// replaces it with what the server sent.
        /// </summary>
        public EvsanoLoginResult loginEvsano(string username, string password, string m_code)
        {
            EvsanoLoginResult loginResult = new EvsanoLoginResult
            {
                code = -1
            };
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, evsanoLoginAPI);
                Dictionary<string, string> pdata = new Dictionary<string, string>
                {
                    { "username", username },
                    { "password", password },
                    { "m_code", m_code }
                };
                string data = JsonConvert.SerializeObject(pdata);
                string encryData = grantEncryptData(data);
                WebResult res = httpClass.Request_Json(url, encryData);
                if (res.status == 200)
                {
                    // Deserializing replaces the whole preset object, so code and message now come
                    // from the server and the -1 default is gone.
                    loginResult = JsonConvert.DeserializeObject<EvsanoLoginResult>(res.content);
                    // Compares against 400001 (six digits) and swaps the server message for a
                    // fixed prompt; the 40001 check used by the token calls is not applied here.
                    if (loginResult.code == 400001)
                    {
                        loginResult.message = "输入错误，请重新输入";
                    }
                }
                else
                {
                    // Non-200 replies get a fixed message instead of the raw body, unlike
                    // phoneLoginEvsano, which keeps the body.
                    loginResult.message = "登录失败，请检查是否能访问IGXE官网";
                }
            }
            catch (Exception ex)
            {
                // Exception text becomes the message, and the code stays -1 unless deserialization
                // had already replaced the object.
                loginResult.message = ex.Message;
            }
            // Every non-success code is logged with the username, including server-reported codes
            // from a 200 reply.
            if (loginResult.code != 1)
            {
                string error = string.Format("{0}登录Igxe失败:{1}", username, loginResult.message);
                FileOperator.writeRunLog(error);
            }
            return loginResult;
        }

        /// <summary>
        /// Returns the server code from any 200 reply, success or not, and returns -1 only when the
        /// request fails or throws. errMsg carries the raw body by default and is replaced by the
        /// server "message" when one is present.
        /// </summary>
        public int sendSMSCode(string username, string phone, ref string errMsg)
        {
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, torvazaSendSMSAPI);
                Dictionary<string, string> pdata = new Dictionary<string, string>
                {
                    { "username", username },
                    { "phone", phone }
                };
                string data = JsonConvert.SerializeObject(pdata);
                string encryData = grantEncryptData(data);
                WebResult res = httpClass.Request_Json(url, encryData);
                // Set before the status check so a non-200 reply still leaves the raw body in
                // errMsg for the log line below.
                errMsg = res.content;
                if (res.status == 200)
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(res.content);
                    // Throws if "code" is missing or not numeric; the catch then puts the
                    // exception text into errMsg and the method returns -1.
                    int code = Convert.ToInt32(json["code"].ToString());
                    if (json["message"] != null)
                    {
                        errMsg = json["message"].ToString();
                    }
                    // Returning here skips the log, so a 200 reply carrying a failure code is not
                    // written to the run log.
                    return code;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // Reached only on a non-200 status or an exception.
            string error = string.Format("{0}登录Igxe发送手机验证码失败:{1}", username, errMsg);
            FileOperator.writeRunLog(error);
            return -1;
        }

        /// <summary>
        /// SMS-code login. Uses Dictionary&lt;string, object&gt; so the int code serializes as a
        /// JSON number while the other fields stay strings.
        /// </summary>
        public EvsanoLoginResult phoneLoginEvsano(string username, string phone, string m_code, int code)
        {
            EvsanoLoginResult loginResult = new EvsanoLoginResult
            {
                code = -1
            };
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, evsanoPhoneLoginAPI);
                Dictionary<string, object> pdata = new Dictionary<string, object>
                {
                    { "username", username },
                    { "phone", phone },
                    { "code", code },
                    { "m_code", m_code }
                };
                string data = JsonConvert.SerializeObject(pdata);
                string encryData = grantEncryptData(data);
                WebResult res = httpClass.Request_Json(url, encryData);
                // Preset to the raw body, so a non-200 reply carries the body out as the message
                // and into the log.
                loginResult.message = res.content;
                if (res.status == 200)
                {
                    // On 200 the server object replaces the preset one, including its code.
                    loginResult = JsonConvert.DeserializeObject<EvsanoLoginResult>(res.content);
                    // Same 400001 prompt substitution as loginEvsano.
                    if (loginResult.code == 400001)
                    {
                        loginResult.message = "输入错误，请重新输入";
                    }
                }
            }
            catch (Exception ex)
            {
                loginResult.message = ex.Message;
            }
            if (loginResult.code != 1)
            {
                string error = string.Format("{0}短信验证码登录Igxe失败:{1}", username, loginResult.message);
                FileOperator.writeRunLog(error);
            }
            return loginResult;
        }

        /// <summary>
        /// Return values: 404 when the body mentions siteDisabled, 401 for code 40001 while a token
        /// is set, otherwise the server code as an int. A non-200 reply or an exception returns 1,
        /// the same value as a success code, so callers cannot tell a failed check from code 1.
        /// </summary>
        public int checkEvsanoUser(string username)
        {
            string res = "";
            try
            {
                // Needs EvsanoSession.steamId and token set beforehand; both are read here, not
                // passed in.
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, evsanoCheckUserAPI);
                Dictionary<string, object> pdata = new Dictionary<string, object>
                {
                    { "username", username },
                    { "steam_uid", EvsanoSession.steamId }
                };
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string data = JsonConvert.SerializeObject(pdata);
                string encryData = grantEncryptData(data);
                WebResult result = httpClass.Request_Json(url, encryData, headers);
                res = result.content;
                if (result.status == 200)
                {
                    // IndexOf(...) > 0 matches only when the text appears after the first
                    // character. The check runs before JSON parsing, so a non-JSON body containing
                    // it still yields 404.
                    if (result.content.IndexOf("siteDisabled") > 0)
                    {
                        return 404;
                    }
                    JObject responseObj = JObject.Parse(result.content);
                    // With an empty or null token, a 40001 reply falls through and is returned as
                    // 40001 rather than 401.
                    if (!string.IsNullOrEmpty(EvsanoSession.token) && responseObj["code"] != null && responseObj["code"].ToString().Equals("40001"))
                    {
                        return 401;
                    }
                    // The explicit int conversion throws when "code" is missing, which lands in
                    // the catch and ends with the fallback 1.
                    return (int)responseObj["code"];
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            string error = string.Format("{0}检查账号是否可用失败:{1}", username, res);
            FileOperator.writeRunLog(error);
            return 1;
        }

        /// <summary>
        /// Returns true (treated as bound) by default; only a 200 reply with code "1" makes it
        /// false. So a network failure, an exception or any other code all report the account as
        /// already bound, and all of them are logged.
        /// </summary>
        public bool isExistsBinding(string account, ref string msg, ref int status)
        {
            bool flag = true;
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, checkBindingAPI);
                Dictionary<string, string> pdata = new Dictionary<string, string>
                {
                    { "account", account },
                    { "steam_uid", EvsanoSession.steamId }
                };
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string data = JsonConvert.SerializeObject(pdata);
                string encryData = grantEncryptData(data);
                WebResult result = httpClass.Request_Json(url, encryData, headers);
                // Raw body is the default message; it is replaced by the server "message" only
                // when the code is not "1".
                msg = result.content;
                if (result.status == 200)
                {
                    JObject responseObj = (JObject)JsonConvert.DeserializeObject(result.content);
                    // ToString on a missing "code" throws; the catch keeps flag true.
                    if (responseObj != null && responseObj["code"].ToString().Equals("1"))
                    {
                        flag = false;
                    }
                    else if (responseObj != null && responseObj["message"] != null)
                    {
                        msg = responseObj["message"].ToString();
                    }
                    // Checked independently of the branch above; status is left untouched for any
                    // code other than 40001.
                    if (responseObj["code"] != null && responseObj["code"].ToString().Equals("40001"))
                    {
                        status = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            if (flag)
            {
                string error = string.Format("{0}检查账号是否已绑定:{1}", account, msg);
                FileOperator.writeRunLog(error);
            }
            return flag;
        }

        /// <summary>
        /// Uploads the serialized binding info through grantEncryptData with the token header.
        /// Returns true only on code "1"; postRes holds the raw body, the server message or the
        /// exception text, and a failure is logged under bindingInfo.bot_name.
        /// </summary>
        public bool postAccountSetInfo(SteamAccountBindingInfo bindingInfo, ref string postRes, ref int status)
        {
            bool flag = false;
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, uploadAPI);
                // Every public property of bindingInfo goes into the payload under the names
                // Json.NET gives it.
                string data = JsonConvert.SerializeObject(bindingInfo);
                string key = AESData.GetRandomAESKey();
                string nResult = AESData.AesEncrypt(data, key);
                NameValueCollection postValus = new NameValueCollection
                {
                    { "param", nResult },
                    { "steam_uid", EvsanoSession.steamId }
                };
                // The request body is the envelope of the plain serialized data.
                string encryData = grantEncryptData(data);
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                WebResult result = httpClass.Request_Json(url, encryData, headers);
                postRes = result.content;
                if (result.status == 200)
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(result.content);
                    // The null check on "code" means a reply without it counts as failure instead
                    // of throwing.
                    if (json["code"] != null && json["code"].ToString().Equals("1"))
                    {
                        flag = true;
                    }
                    else if (json["message"] != null)
                    {
                        postRes = json["message"].ToString();
                    }
                    if (json["code"] != null && json["code"].ToString().Equals("40001"))
                    {
                        status = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                postRes = ex.Message;
            }
            if (!flag)
            {
                string error = string.Format("{0}提交绑定后的数据到服务器失败:{1}", bindingInfo.bot_name, postRes);
                FileOperator.writeRunLog(error);
            }
            return flag;
        }

        /// <summary>
        /// Queries bound bots and decrypts the reply. Never returns null: the decoded array comes
        /// back on code "1", and an empty array on every other path. steamId and status are
        /// optional and are sent as JSON nulls when omitted. Only a non-200 reply or an exception
        /// is logged; a 200 reply with a failure code is not.
        /// </summary>
        public EvsanoUserSteamBindingData[] queryBuildUserBot(string masterSteamId, string evsanoUserName, int type, ref string errMsg, ref int resStatu, string steamId = null, string status = null)
        {
            bool flag = false;
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, searchBindingInfoAPI);
                Dictionary<string, string> pdata = new Dictionary<string, string>
                {
                    { "steam_uid", masterSteamId },
                    { "username", evsanoUserName },
                    { "type", type.ToString() },
                    { "s_steam_uid", steamId },
                    { "status", status }
                };
                string data = JsonConvert.SerializeObject(pdata);
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string encryData = grantEncryptData(data);
                WebResult result = httpClass.Request_Json(url, encryData, headers);
                errMsg = result.content;
                if (result.status == 200)
                {
                    JObject responseObj = (JObject)JsonConvert.DeserializeObject(result.content);
                    if (responseObj["code"].ToString().Equals("1"))
                    {
                        // Drops JSON nulls when filling EvsanoUserSteamBindingData, so missing
                        // fields keep their defaults.
                        JsonSerializerSettings jsonSerialSetting = new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        };
                        // Derives the response key from the inputs. The first and last three
                        // characters of masterSteamId are dropped, then "#" and the username are
                        // appended, MD5-hashed, lowercased and cut to 16 characters. Example:
                        // "ABC123456XYZ" (length 12) gives Substring(3, 6) = "123456", hashing
                        // "123456#user". An id shorter than 6 characters makes Substring throw, so
                        // the call ends in the catch with an empty array.
                        string key = MD5Data.MD5sEncrypt((masterSteamId.Substring(3, masterSteamId.Length - 6) + "#" + evsanoUserName)).ToLower();
                        key = key.Substring(0, 16);
                        // The data field must be AES ciphertext made with that same derived key;
                        // the decrypted text is then read as a JSON array.
                        string res = AESData.AesDecrypt(responseObj["data"].ToString(), key);
                        return JsonConvert.DeserializeObject<EvsanoUserSteamBindingData[]>(res, jsonSerialSetting);
                    }
                    // Code "-1" with an empty data string gives errMsg "no data"; any other
                    // non-success code leaves the raw body in errMsg.
                    if (responseObj["code"].ToString().Equals("-1") && responseObj["data"].ToString().Equals(""))
                    {
                        errMsg = "no data";
                    }
                    if (responseObj["code"] != null && responseObj["code"].ToString().Equals("40001"))
                    {
                        resStatu = 401;
                    }
                    // Marks that a 200 reply came back, which suppresses the log line even when
                    // the code was not "1".
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            if (!flag)
            {
                string error = string.Format("{0}查询绑定信息失败:{1}", evsanoUserName, errMsg);
                FileOperator.writeRunLog(error);
            }
            return new EvsanoUserSteamBindingData[0];
        }

        /// <summary>
        /// Returns the parsed list (possibly empty) on code "1" and null otherwise. The log gets
        /// the raw body on a non-200 or non-success reply, and a message with steamId on an
        /// exception.
        /// </summary>
        public IList<EvsanoOrderData> getEvsanoOrder(string steamId, ref int statu)
        {
            string res = "";
            try
            {
                JObject data = new JObject();
                data["steam_uid"] = steamId;
                // Type "1" and type "2" (getFaileEvsanoOrder) share one URL; the type picks
                // which order list is returned.
                data["type"] = "1";
                Dictionary<string, string> pheaders = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string encryData = grantEncryptData(data.ToString());
                WebResult result = httpClass.Request_Json(Global.EVSANO_ORDER_LIST_API_URL, encryData, pheaders);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        // The data field is serialized and parsed again as a JArray; a non-array
                        // value throws into the catch.
                        JArray arryType = JArray.Parse(json["data"].ToString());
                        List<EvsanoOrderData> myorderdates = new List<EvsanoOrderData>();
                        // Casting each element to JObject throws if the array holds anything other
                        // than objects, and the method then returns null.
                        foreach (JObject item in arryType)
                        {
                            EvsanoOrderData model = item.ToObject<EvsanoOrderData>();
                            myorderdates.Add(model);
                        }
                        return myorderdates;
                    }
                    if (json["code"] != null && json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                res = string.Format("{0}获取igxe除开失败的订单异常:{1}", steamId, ex.Message);
                Common.ToolClass.ConsoleOutput(res);
            }
            FileOperator.writeRunLog(res);
            return null;
        }

        /// <summary>
        /// Same list-fetch pattern as getEvsanoOrder, keyed by seller_order_id, on its own URL.
        /// errMsg keeps the raw body unless an exception replaces it with a formatted message, and
        /// that value is logged before null is returned.
        /// </summary>
        public List<EvsanoSendTradeOfferOrderData> getEvsanoSendOrder(string masterSteamId, string seller_order_id, ref string errMsg, ref int statu)
        {
            try
            {
                JObject data = new JObject();
                data["steam_uid"] = masterSteamId;
                data["seller_order_id"] = seller_order_id;
                Dictionary<string, string> pheaders = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string encryData = grantEncryptData(data.ToString());
                WebResult result = httpClass.Request_Json(Global.EVSANO_SEND_ORDER_LIST_API_URL, encryData, pheaders);
                errMsg = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        JArray arryType = JArray.Parse(json["data"].ToString());
                        List<EvsanoSendTradeOfferOrderData> myorderdates = new List<EvsanoSendTradeOfferOrderData>();
                        foreach (JObject item in arryType)
                        {
                            EvsanoSendTradeOfferOrderData model = item.ToObject<EvsanoSendTradeOfferOrderData>();
                            myorderdates.Add(model);
                        }
                        return myorderdates;
                    }
                    if (json["code"] != null && json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = string.Format("{0}获取需要助手发送报价的订单异常:{1}", masterSteamId, ex.Message);
                Common.ToolClass.ConsoleOutput(errMsg);
            }
            FileOperator.writeRunLog(errMsg);
            return null;
        }

        /// <summary>
        /// Reports a trade-offer result, making up to three attempts with no delay. Return values:
        /// 1 on code "1", -2 on code "-2", and -1 right away for any other code except 40001. Only
        /// a 40001 code, a non-200 reply or an exception moves on to another attempt; after three
        /// of those it returns -1.
        /// </summary>
        public int notifyEvsanoAPI(SendTradeOfferResult sendResult, ref string errMsg, ref int statu)
        {
            int index = 1;
            while (index <= 3)
            {
                try
                {
                    Common.ToolClass.ConsoleOutput("发送报价完成调用服务器开始");
                    string data = JsonConvert.SerializeObject(sendResult);
                    // The header is rebuilt inside the loop, so each attempt reads
                    // EvsanoSession.token again and picks up a token replaced in the meantime.
                    Dictionary<string, string> pheaders = new Dictionary<string, string>
                    {
                        { "token", EvsanoSession.token }
                    };
                    string encryData = grantEncryptData(data);
                    // sendResult is serialized on each attempt, so any change to it from another
                    // thread between attempts would be sent.
                    WebResult result = httpClass.Request_Json(Global.SEND_TRADEOFFER_RESULT_API_URL, encryData, pheaders);
                    if (result.status == 200)
                    {
                        JObject json = JObject.Parse(result.content);
                        Common.ToolClass.ConsoleOutput("发送报价完成调用服务器结果：" + result.content);
                        if (json["code"].ToString() == "1")
                        {
                            return 1;
                        }
                        if (json["code"].ToString() == "-2")
                        {
                            errMsg = "APIKEY错误";
                            return -2;
                        }
                        // 40001 sets statu to 401 and retries but leaves errMsg unchanged, so the
                        // log line below repeats the caller's value or the previous attempt's
                        // message.
                        if (json["code"].ToString().Equals("40001"))
                        {
                            statu = 401;
                        }
                        else
                        {
                            errMsg = "服务端发货错误！";
                            return -1;
                        }
                    }
                    else
                    {
                        ToolClass.ConsoleOutput("发送报价完成调用服务器无结果 第" + index + "次循环");
                        // Non-200 attempts keep the raw body as errMsg for the log and for the
                        // caller if all attempts fail.
                        errMsg = result.content;
                    }
                }
                catch (Exception ex)
                {
                    errMsg = string.Format("{0}通知发送报价结果异常:{1}", sendResult.sender_steam_id, ex.Message);
                    ToolClass.ConsoleOutput(errMsg);
                }
                index++;
                // Runs after every attempt that did not return, so a fully failed call writes
                // three log lines.
                FileOperator.writeRunLog(errMsg);
            }
            return -1;
        }

        /// <summary>
        /// Same flow as getEvsanoOrder apart from the type; null comes back on any non-success
        /// path.
        /// </summary>
        public IList<EvsanoOrderData> getFaileEvsanoOrder(string steamId, ref int statu)
        {
            string res = "";
            try
            {
                JObject data = new JObject();
                data["steam_uid"] = steamId;
                // Type "2" on the shared order-list URL; see getEvsanoOrder for type "1".
                data["type"] = "2";
                Dictionary<string, string> pheaders = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string encryData = grantEncryptData(data.ToString());
                WebResult result = httpClass.Request_Json(Global.EVSANO_ORDER_LIST_API_URL, encryData, pheaders);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        JArray arryType = JArray.Parse(json["data"].ToString());
                        List<EvsanoOrderData> myorderdates = new List<EvsanoOrderData>();
                        foreach (JObject item in arryType)
                        {
                            EvsanoOrderData model = item.ToObject<EvsanoOrderData>();
                            myorderdates.Add(model);
                        }
                        return myorderdates;
                    }
                    // Unlike getEvsanoOrder, "code" is read without a null check, so a reply
                    // missing it throws and is logged as an exception.
                    if (json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ToolClass.ConsoleOutput("获取igxe失败的订单异常:" + ex.Message);
                res = string.Format("{0}获取igxe失败的订单异常：{1}", steamId, ex.Message);
            }
            FileOperator.writeRunLog(res);
            return null;
        }

        /// <summary>
        /// Sends order ids for delivery. Returns the server's data.succ value as a string on code
        /// "1" and the literal string "false" otherwise, so callers must compare strings rather
        /// than test a boolean.
        /// </summary>
        public string sendEvsanoOrder(string steamId, List<string> orderIds, ref int statu)
        {
            string res = "";
            try
            {
                JArray jArray = new JArray();
                // A null list throws here and ends in the "false" result; an empty list sends
                // "ids": [].
                foreach (string orderId in orderIds)
                {
                    jArray.Add(orderId);
                }
                JObject data = new JObject();
                data["steam_uid"] = steamId;
                data["ids"] = jArray;
                Dictionary<string, string> pheaders = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                Common.ToolClass.ConsoleOutput("发货参数:" + data.ToString());
                string encryData = grantEncryptData(data.ToString());
                WebResult result = httpClass.Request_Json(Global.EVSANO_ORDER_SEND_API_URL, encryData, pheaders);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        JObject arryType = JObject.Parse(json["data"].ToString());
                        // data is parsed as an object and must contain "succ"; a missing key
                        // throws into the catch.
                        return arryType["succ"].ToString();
                    }
                    if (json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ToolClass.ConsoleOutput("igxe的订单发货失败:" + ex.Message + ex.StackTrace);
                res = ex.Message;
            }
            // Every non-success path, including a 200 reply with another code, is logged with
            // steamId prefixed.
            res = string.Format("{0}调用Igxe接口发送报价:{1}", steamId, res);
            FileOperator.writeRunLog(res);
            return "false";
        }

        public string getUpgradeInfo()
        {
            string res = "";
            try
            {
                WebResult result = httpClass.Request_Get(Global.GET_UPGRADE_IP_URL, null);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        string ip = json["ip"].ToString();
                        string port = json["port"].ToString();
                        return ip + ":" + port;
                    }
                }
                else if (result.webException != null && result.webException.Status == WebExceptionStatus.TrustFailure)
                {
                    return "TrustFailure";
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            res = string.Format("获取升级服务器连接信息:{0}", res);
            FileOperator.writeRunLog(res);
            return "";
        }

        /// <summary>
        /// Sends the version with type "2", with no token header. Returns the data field as
        /// UpgradeInfo on code "1" and null otherwise. msg is set only on a non-200 reply whose
        /// body mentions siteDisabled, or on a trust failure; it is left unchanged in every other
        /// case.
        /// </summary>
        public UpgradeInfo getUpgradeInfoNew(string version, ref string msg)
        {
            string res = "";
            try
            {
                JObject data = new JObject();
                data["type"] = "2";
                data["versions_number"] = version;
                string encryData = grantEncryptData(data.ToString());
                WebResult result = httpClass.Request_Json(Global.GET_UPGRADE_URL, encryData);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        return json["data"].ToObject<UpgradeInfo>();
                    }
                }
                else if (result.content.IndexOf("siteDisabled") > 0)
                {
                    msg = "siteDisabled";
                }
                else if (result.webException != null && result.webException.Status == WebExceptionStatus.TrustFailure)
                {
                    msg = "TrustFailure";
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            res = string.Format("获取升级信息:{0}", res);
            FileOperator.writeRunLog(res);
            return null;
        }

        /// <summary>
        /// Asks the server to unbind bot s_steam_uid from the master account. Returns the server
        /// "msg" field on code "1" (note it is "msg", not "message") and an empty string otherwise,
        /// so an empty msg from the server looks the same as a failure.
        /// </summary>
        public string setDisabelBind(string masterSteamId, string evsanoUserName, string s_steam_uid, ref int statu)
        {
            string res = "";
            try
            {
                Dictionary<string, string> pdata = new Dictionary<string, string>
                {
                    { "steam_uid", masterSteamId },
                    { "username", evsanoUserName },
                    { "s_steam_uid", s_steam_uid }
                };
                string data = JsonConvert.SerializeObject(pdata);
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string encryData = grantEncryptData(data);
                WebResult result = httpClass.Request_Json(Global.DISABEL_BIND_URL, encryData, headers);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        return json["msg"].ToString();
                    }
                    if (json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            res = string.Format("{0}解绑机器人失败:{1}", s_steam_uid, res);
            FileOperator.writeRunLog(res);
            return "";
        }

        /// <summary>
        /// Returns true only on code "1"; every other outcome is logged under botSteamId and
        /// returns false.
        /// </summary>
        public bool checkTradeLink(string evsanoSteamId, string botSteamId, string tradeLink, ref int statu)
        {
            string res = "";
            try
            {
                string url = string.Format("{0}{1}", Global.evsanoAPIDomain, torvazaCheckTradeLinkAPI);
                Dictionary<string, string> data = new Dictionary<string, string>
                {
                    { "steam_uid", evsanoSteamId },
                    { "s_steam_uid", botSteamId },
                    { "trade_link", tradeLink }
                };
                string pdata = JsonConvert.SerializeObject(data);
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                string encryData = grantEncryptData(pdata);
                WebResult result = httpClass.Request_Json(url, encryData, headers);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        return true;
                    }
                    if (json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            res = string.Format("{0}验证交易暂挂失败:{1}", botSteamId, res);
            FileOperator.writeRunLog(res);
            return false;
        }

        /// <summary>
        /// Fetches application settings with type "2" and no token. Returns the data field as
        /// AppParam on code "1" and null otherwise.
        /// </summary>
        public AppParam getAppParam(ref string msg)
        {
            string res = "";
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>
                {
                    { "type", "2" }
                };
                string pdata = JsonConvert.SerializeObject(data);
                string encryData = grantEncryptData(pdata);
                WebResult result = httpClass.Request_Json(Global.GET_APP_PARAM, encryData);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        return json["data"].ToObject<AppParam>();
                    }
                    // Unlike getUpgradeInfoNew, these checks run only inside the 200 branch after
                    // a non-success code, so a non-200 reply never sets msg here.
                    if (result.content.IndexOf("siteDisabled") > 0)
                    {
                        msg = "siteDisabled";
                    }
                    else if (result.webException != null && result.webException.Status == WebExceptionStatus.TrustFailure)
                    {
                        msg = "TrustFailure";
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            res = string.Format("初始化系统参数:{0}", res);
            FileOperator.writeRunLog(res);
            return null;
        }

        /// <summary>
        /// Posts an empty, unencrypted body with the token header to GET_SOCKS_PROXY. Returns the
        /// data field as a string on code "1" and an empty string otherwise.
        /// </summary>
        public string getSockProxy(ref int statu)
        {
            string res = "";
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                WebResult result = httpClass.Request_Post_String(Global.GET_SOCKS_PROXY, "", headers);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        return json["data"].ToString();
                    }
                    if (json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            res = string.Format("getSockProxy失败:{0}", res);
            FileOperator.writeRunLog(res);
            return "";
        }

        /// <summary>
        /// Uses the same GET_SOCKS_PROXY URL as getSockProxy but sends an encrypted payload with a
        /// fixed area value, and returns data the same way.
        /// </summary>
        public string getVPNProxy(ref int statu)
        {
            string res = "";
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>
                {
                    { "area", "114" }
                };
                string pdata = JsonConvert.SerializeObject(data);
                string encryData = grantEncryptData(pdata);
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "token", EvsanoSession.token }
                };
                WebResult result = httpClass.Request_Json(Global.GET_SOCKS_PROXY, encryData, headers);
                res = result.content;
                if (result.status == 200)
                {
                    JObject json = JObject.Parse(result.content);
                    if (json["code"].ToString() == "1")
                    {
                        return json["data"].ToString();
                    }
                    if (json["code"].ToString().Equals("40001"))
                    {
                        statu = 401;
                    }
                }
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            // The log prefix matches getSockProxy, so failures from the two methods look alike in
            // the run log.
            res = string.Format("getSockProxy失败:{0}", res);
            FileOperator.writeRunLog(res);
            return "";
        }
    }
}

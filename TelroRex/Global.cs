/*
 * Holds the HTTP addresses the client calls. Each is read once, when the type is first used, and
 * kept for the life of the process. ReceiveThread posts trade offers to STEAM_SEND_TRADEOFFER_URL.
 */
using System.Configuration;

namespace TelroRex
{
    /// <summary>
    /// The service's address comes from the evsanoAPIDomain setting and Steam's from
    /// steamCommunityDomain; every full URL is built under them.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// Static fields are set in the order they are written, so this line must stay above the
        /// URLs that use it. A missing setting gives null, and each URL then becomes its bare path,
        /// such as /rest/bot/client/order_list.
        /// </summary>
        public static readonly string evsanoAPIDomain = ConfigurationManager.AppSettings["evsanoAPIDomain"];

        public static readonly string EVSANO_ORDER_LIST_API_URL = evsanoAPIDomain + "/rest/bot/client/order_list";
        public static readonly string EVSANO_SEND_ORDER_LIST_API_URL = evsanoAPIDomain + "/rest/bot/client/send_order_list";
        public static readonly string EVSANO_ORDER_SEND_API_URL = evsanoAPIDomain + "/rest/bot/client/order_send";
        public static readonly string SEND_TRADEOFFER_RESULT_API_URL = evsanoAPIDomain + "/rest/bot/client/trade_offer_result";
        public static readonly string EVSANO_ACCEPT_QUOTATION = evsanoAPIDomain + "/rest/bot/client/accept_quotation";
        public static readonly string EVSANO_DELIVERY_ORDER_APPLY = evsanoAPIDomain + "/rest/bot/client/order_apply";
        public static readonly string GET_UPGRADE_IP_URL = evsanoAPIDomain + "/rest/bot/client/upgrade_ip";
        public static readonly string GET_UPGRADE_URL = evsanoAPIDomain + "/rest/bot/client/upgrade";
        public static readonly string DISABEL_BIND_URL = evsanoAPIDomain + "/rest/bot/client/disable_bind";
        public static readonly string GET_APP_PARAM = evsanoAPIDomain + "/rest/bot/client/app_param";
        public static readonly string GET_SOCKS_PROXY = evsanoAPIDomain + "/rest/bot/client/socks_proxy";
        public static readonly string POST_LOG_URL = evsanoAPIDomain + "/rest/bot/client/post_log";

        /// <summary>
        /// MarketServer answers this same /tradeoffer/new/send path. Pointing steamCommunityDomain
        /// at that server therefore sends the offers there.
        /// </summary>
        public static readonly string STEAM_SEND_TRADEOFFER_URL = ConfigurationManager.AppSettings["steamCommunityDomain"] + "/tradeoffer/new/send";
    }
}

// Stand-in for Steam's trade-offer endpoint (Steam is a host that is not rebuilt): a form POST to
// /tradeoffer/new/send with partner, token and json_tradeoffer. It checks the partner and its
// trade token against steam_accounts in MarketData.json and that the offer holds assets, keeps
// the offer and answers a new tradeofferid; otherwise an strError body with status 400.
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace MarketService
{
    public partial class MarketServer
    {
        private readonly List<JObject> tradeOffers = new List<JObject>();

        private JObject SendTradeOffer(NameValueCollection form, ref int status)
        {
            JToken token = data["steam_accounts"][form["partner"] ?? ""];
            JArray assets = (JArray)JObject.Parse(form["json_tradeoffer"] ?? "{}").SelectToken("me.assets") ?? new JArray();
            string error = token == null ? "The trade partner does not exist."
                : (string)token != form["token"] ? "The trade token does not belong to the partner."
                : assets.Count == 0 ? "The trade offer holds no items." : null;
            if (error != null)
            {
                status = 400;
                return new JObject { ["strError"] = error };
            }
            JObject offer = new JObject { ["tradeofferid"] = (5000000001 + tradeOffers.Count).ToString(), ["partner"] = form["partner"], ["assets"] = assets };
            tradeOffers.Add(offer);
            return new JObject { ["tradeofferid"] = offer["tradeofferid"] };
        }
    }
}

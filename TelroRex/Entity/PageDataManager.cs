/*
 * Builds the paged list of order rows that a view binds to. The constructor fetches orders through
 * two EvsanoAPI calls and turns their status and speed codes into display text. It appends every
 * row to Lst_user, works out the page count and the list of page buttons, then binds page 1
 * through Pager. Every property setter raises PropertyChanged, so bound views refresh when a value
 * changes. Later page changes go through Pager, which reads Number and Lst_user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelroRex;
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace TelroRex.Entity
{
    /// <summary>
    /// 订单分页数据类，此类继承了Inotify接口，用于实现UI数据绑定。
    /// </summary>
    public class PageDataManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying properties. Code writes through the properties, because
        /// writing a field directly would not raise PropertyChanged.
        /// </summary>
        private int number;
        private int currentsize;
        private int total;
        private List<Pages> pages;
        private List<EvsanoOrderData> lst_user;
        private List<EvsanoOrderData> lst_bind;

        /// <summary>
        /// 每页显示大小
        /// </summary>
        public int Number
        {
            set
            {
                number = value;
                // The string passed here must match the property name exactly, or views bound to
                // that property are not told of the change.
                NotifyPropertyChanged("Number");
            }
            get { return number; }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int Currentsize
        {
            set
            {
                currentsize = value;
                NotifyPropertyChanged("Currentsize");
            }
            get { return currentsize; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int Total
        {
            set
            {
                total = value;
                NotifyPropertyChanged("Total");
            }
            get { return total; }
        }

        /// <summary>
        /// 页面列表
        /// </summary>
        public List<Pages> Pages
        {
            set
            {
                pages = value;
                NotifyPropertyChanged("Pages");
            }
            get { return pages; }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        public List<EvsanoOrderData> Lst_user
        {
            set
            {
                lst_user = value;
                NotifyPropertyChanged("Lst_user");
            }
            get { return lst_user; }
        }

        /// <summary>
        /// 绑定页数据集
        /// </summary>
        public List<EvsanoOrderData> Lst_bind
        {
            set
            {
                lst_bind = value;
                NotifyPropertyChanged("Lst_bind");
            }
            get { return lst_bind; }
        }

        /// <summary>
        /// 数据模型
        /// </summary>
        private EvsanoAPI evsanoAPI = new EvsanoAPI();

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageDataManager(string steamId,ref int statu)
        {
            // Number must be positive before the lines below run. Total divides by it, and Pager
            // multiplies by it.
            this.Number = 50;
            // The same ref statu goes to both API calls, so any value the first call writes can be
            // replaced by the second call.
            IList<EvsanoOrderData> orderDatas = evsanoAPI.getEvsanoOrder(steamId,ref statu);

            // The list is created even when orderDatas is null. In that case Total becomes 0,
            // Pages is empty and Lst_bind is empty.
            Lst_user = new List<EvsanoOrderData>();
            if (orderDatas != null)
            {
                for (int i = 0; i < orderDatas.Count; i++)
                {
                    // Each order is copied into a new object with goods_status, fetch_status and
                    // speed turned into labels. is_auto_send is computed from the raw codes,
                    // because AutoSend compares codes, not labels.
                    Lst_user.Add(new EvsanoOrderData()
                    {
                        seller_order_id = orderDatas[i].seller_order_id,
                        goods_status = GoodsSatausToString(orderDatas[i].goods_status),
                        fetch_status = FetchStatusToString(orderDatas[i].fetch_status),
                        buyer_name = orderDatas[i].buyer_name,
                        created = orderDatas[i].created,
                        speed = SpeedToString(orderDatas[i].speed),
                        trade_offer_id = orderDatas[i].trade_offer_id,
                        product_list = orderDatas[i].product_list,
                        shunt_order_code = orderDatas[i].shunt_order_code,
                        bot_steam_uid = orderDatas[i].bot_steam_uid,
                        pay_time = orderDatas[i].pay_time,
                        delivery_time = orderDatas[i].delivery_time,
                        is_auto_send = AutoSend(orderDatas[i].speed, orderDatas[i].bot_steam_uid, orderDatas[i].fetch_status, orderDatas[i].goods_status),
                    });
                }
            }

            // next_id is passed by ref but is not read afterwards. Only one call to
            // getEvsanoSendOrder is made, with an empty second argument.
            string next_id = "";
            List<EvsanoSendTradeOfferOrderData> evsanoSendOrder = evsanoAPI.getEvsanoSendOrder(steamId, "",ref next_id,ref statu);

            if (evsanoSendOrder != null)
            {
                for (int i = 0; i < evsanoSendOrder.Count; i++)
                {
                    // Each sender becomes its own row. An order with several senders gives several
                    // rows with the same seller_order_id, each holding that sender's product_list
                    // and steam id. An order with no senders adds no row.
                    for (int k = 0; k < evsanoSendOrder[i].senders.Count; k++)
                    {
                        TradeOfferSender item = evsanoSendOrder[i].senders[k];

                        // product_list and bot_steam_uid come from the sender, not the order.
                        // AutoSend also gets the sender's steam id, so is_auto_send holds that
                        // sender's id when the conditions match.
                        Lst_user.Add(new EvsanoOrderData()
                    {
                        seller_order_id = evsanoSendOrder[i].seller_order_id,
                        goods_status = GoodsSatausToString(evsanoSendOrder[i].goods_status),
                        fetch_status = FetchStatusToString(evsanoSendOrder[i].fetch_status),
                        buyer_name = evsanoSendOrder[i].buyer_name,
                        created = evsanoSendOrder[i].created,
                        speed = SpeedToString(evsanoSendOrder[i].speed),
                        trade_offer_id = evsanoSendOrder[i].trade_offer_id,
                        product_list = item.product_list,
                        shunt_order_code = evsanoSendOrder[i].shunt_order_code,
                        bot_steam_uid = item.sender_steamid,
                        pay_time = evsanoSendOrder[i].pay_time,
                        delivery_time = evsanoSendOrder[i].delivery_time,
                        is_auto_send = AutoSend(evsanoSendOrder[i].speed, item.sender_steamid, evsanoSendOrder[i].fetch_status, evsanoSendOrder[i].goods_status),
                    });

                    }

                    
                }

            }

            // Ceiling division. For example, 120 rows with Number 50 gives (120+49)/50 = 3 pages,
            // 100 rows gives 149/50 = 2, and 0 rows gives 0.
            this.Total = (Lst_user.Count() + Number - 1) / Number;
            this.Pages = new List<Pages>();
            // Adds one entry per page, numbered from 1 to Total, with Name as the page number's
            // text. The loop adds nothing when Total is 0.
            for (int i = 1; i <= Total; i++)
            {
                this.Pages.Add(new Pages()
                {
                    Name = i.ToString(),
                    PageSize = i
                });
            }
            // Set to 1 even when Total is 0, and then Pager(1) yields an empty Lst_bind. Pager
            // sets Currentsize again, so PropertyChanged fires twice for it here.
            Currentsize = 1;
            Pager(Currentsize);
        }

        /// <summary>
        /// 属性变更事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知方法
        /// </summary>
        /// <param name="Propertyname"></param>
        public void NotifyPropertyChanged(string Propertyname)
        {
            // Raises the event only when a handler is attached. With no subscribers, a property
            // change does nothing beyond storing the value.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Propertyname));
            }
        }


        /// <summary>
        /// Maps goods_status codes to Chinese labels. An unknown code is returned unchanged, and a
        /// null status falls to default and comes back as null.
        /// </summary>
        public static string GoodsSatausToString(string status)
        {
            switch (status)
            {
                case "21":
                    return "等待发货";
                case "22":
                    return "发货中";
                case "23":
                    return "发货失败";
                case "31":
                    return "等待收货";
                case "32":
                    return "收货中";
                case "33":
                    return "收货失败";
                case "34":
                    return "收货成功";
                case "41":
                    return "暂挂";
                case "61":
                    return "等待返货";
                case "62":
                    return "返货中";
                case "63":
                    return "返货失败";
                case "64":
                    return "返货成功";
                default:
                    return status;
            }
        }
        /// <summary>
        /// Codes "2" and "8" map to the same label. Unknown codes are returned unchanged, as in
        /// GoodsSatausToString.
        /// </summary>
        public static string FetchStatusToString(string status)
        {
            switch (status)
            {
                case "0":
                    return "订单已经取消";
                case "1":
                    return "待支付";
                case "2":
                    return "等待卖家发货";
                case "8":
                    return "等待卖家发货";
                case "3":
                    return "等待买家收货";
                case "4":
                    return "交易完成";
                default:
                    return status;
            }
        }
        /// <summary>
        /// Unlike the other two mappings, an unknown or null speed gives an empty string, so that
        /// row shows a blank speed instead of the raw code.
        /// </summary>
        public static string SpeedToString(string speed)
        {
            switch (speed)
            {
                case "1":
                    return "steam库发货";
                case "2":
                    return "igxe库发货";
                case "3":
                    return "直发(自动)";
                case "4":
                    return "直发";
                default:
                    return "";
            }
        }
        /// <summary>
        /// The result is non-empty only for speed "4" with fetch_status "2" or "8" and goods_status
        /// "21", which marks an order waiting for manual direct delivery. It then returns
        /// bot_steam_uid.
        /// </summary>
        public static string AutoSend(string speed,string bot_steam_uid,string fetch_status,string goods_status)
        {
            switch (speed)
            {
                case "1":
                    return "";
                case "2":
                    return "";
                case "3":
                    return "";
                case "4":
                    // For example, speed "4" with fetch_status "8", goods_status "21" and
                    // bot_steam_uid "X" returns "X". The same inputs with goods_status "22" return
                    // an empty string.
                    if (fetch_status == "2"||fetch_status=="8")
                    {
                        if (goods_status == "21")
                        {
                            return bot_steam_uid;
                        }
                    }
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// 页面绑定方法
        /// </summary>
        /// <param name="page"></param>
        public void Pager(int page)
        {
            // Currentsize is set first so that the bound current-page value follows the request.
            // The page number is not clamped: page 0 or below gives Take of zero or less, which is
            // an empty list. Lst_bind is always a new list, so its setter notifies the view.
            Currentsize = page;
            // Pages are 1-based. With Number 50 and page 2, Take(100).Skip(50) gives items 51 to
            // 100. The last page may be short, and a page past Total gives an empty list.
            Lst_bind = Lst_user.Take(Number * page).Skip(Number * (page - 1)).ToList();
        }
    }
}

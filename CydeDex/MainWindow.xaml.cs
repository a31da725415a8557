/*
 * Drives the session from login to polling. A successful login stores the session, starts one send
 * worker, shows the order panel and starts a 30-second timer whose ticks reload the orders. Each
 * reload rebuilds the page data and queues send tasks. A 401 status stops polling and returns to
 * the login form, and logging in again restarts the timer but reuses the existing worker. The page
 * selector resizes pages on whatever PageDataManager is the current DataContext.
 */
using CydeDex.thread;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TelroRex;
using TelroRex.Entity;

namespace CydeDex
{
    /// <summary>
    /// Logs the seller in, shows the order pages and feeds the send worker.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly string systemCode;

        private readonly EvsanoAPI evsanoAPI = new EvsanoAPI();

        private SendTradeOfferBySteamManager sendManager;

        private readonly DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(30) };

        public MainWindow(string systemCode)
        {
            InitializeComponent();
            this.systemCode = systemCode;
            // DispatcherTimer raises Tick on the UI thread, so each reload runs there, network
            // calls included, and can change the panels directly.
            timer.Tick += (sender, e) => loadOrders();
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            EvsanoLoginResult loginResult = evsanoAPI.loginEvsano(txtAccount.Text, txtPassword.Password, systemCode);
            if (loginResult.code != 1)
            {
                MessageBox.Show(loginResult.message);
                return;
            }
            EvsanoSession.setEvsanoSession(loginResult.steam_uid, txtAccount.Text, loginResult.persona_name, loginResult.token);
            // The worker is created once per window, so a second login after a 401 keeps queueing
            // into the same worker instead of starting another.
            if (sendManager == null)
            {
                sendManager = new SendTradeOfferBySteamManager();
                ProcessSendTradeOfferBySteam.Start(sendManager);
            }
            loginPanel.Visibility = Visibility.Collapsed;
            orderPanel.Visibility = Visibility.Visible;
            loadOrders();
            timer.Start();
        }

        /// <summary>
        /// Loads the order pages and queues one task per sender of each send order; AddTask
        /// skips the ones already queued.
        /// </summary>
        private void loadOrders()
        {
            // PageDataManager and getEvsanoSendOrder both receive statu by ref. The check below
            // sees whatever value both have left, and getEvsanoSendOrder sets it to 401 on a
            // "40001" reply.
            int statu = 0;
            PageDataManager pageData = new PageDataManager(EvsanoSession.steamId, ref statu);
            string errMsg = "";
            List<EvsanoSendTradeOfferOrderData> sendOrders = evsanoAPI.getEvsanoSendOrder(EvsanoSession.steamId, "", ref errMsg, ref statu);
            if (statu == 401)
            {
                timer.Stop();
                orderPanel.Visibility = Visibility.Collapsed;
                loginPanel.Visibility = Visibility.Visible;
                return;
            }
            DataContext = pageData;
            // Null means the send-order call failed. The page data is still shown, but nothing is
            // queued this round.
            if (sendOrders == null)
            {
                return;
            }
            foreach (EvsanoSendTradeOfferOrderData order in sendOrders)
            {
                foreach (TradeOfferSender sender in order.senders)
                {
                    sendManager.AddTask(new SendTradeOfferTask()
                    {
                        seller_order_id = order.seller_order_id,
                        sender = sender,
                        partner_steamid = order.partner_steamid,
                        partner_tradelink = order.partner_tradelink,
                        api_key = order.api_key
                    });
                }
            }
        }

        private void Page_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // as yields null when nothing is selected, which skips paging.
            Pages page = cmbPage.SelectedItem as Pages;
            if (page != null)
            {
                ((PageDataManager)DataContext).Pager(page.PageSize);
            }
        }
    }
}

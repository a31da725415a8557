/*
 * Queues trade-offer send tasks in FIFO order for consumers that poll GetTask, which returns null
 * when nothing is waiting. AddTask skips a task whose seller order and sender key is already
 * recorded, and the key stays recorded after the task is dequeued until removeOrdersList drops it.
 * AddTask2 enqueues with no key check. Every queue and key access locks on this instance.
 */
namespace CydeDex.thread
{
    class SendTradeOfferBySteamManager
    {
        // Wait for work method signals on this AutoReset object
        public System.Threading.AutoResetEvent autoEvent =
            new System.Threading.AutoResetEvent(true);

        //报价单id,避免重复发送
        private readonly System.Collections.Generic.List<string> orderids = new System.Collections.Generic.List<string>();
        private readonly System.Collections.Generic.Queue<SendTradeOfferTask> taskQueue = new System.Collections.Generic.Queue<SendTradeOfferTask>();

        //成功添加返回true,已存在返回false
        public bool AddTask(SendTradeOfferTask data)
        {
            lock (this)
            {
                var keys = getKeys(data);
                if (!this.orderids.Contains(keys))
                {
                    this.orderids.Add(keys);
                    this.taskQueue.Enqueue(data);
                    return true;
                }
            }
            return false;
        }

        //移除列表
        public bool removeOrdersList(SendTradeOfferTask data)
        {
            lock (this)
            {
                var key = getKeys(data);
                if (this.orderids.Contains(key))
                {
                    return this.orderids.Remove(key);
                }
            }
            return false;
        }

        //获取订单列表索引
        private string getKeys(SendTradeOfferTask data) { 
        
            // For seller order "A1" and sender steamid "765" the key is "A1_765", so the same
            // order sent from another account counts as a different task.
            return data.seller_order_id + "_"+data.sender.sender_steamid;
        
        }


        public bool AddTask2(SendTradeOfferTask data)
        {
            lock (this)
            {
                // Records no key, so this task neither blocks nor is blocked by tasks added
                // through AddTask.
                this.taskQueue.Enqueue(data);
                return true;
            }
        }

        public SendTradeOfferTask GetTask()
        {
            SendTradeOfferTask task = null;
            lock (this)
            {
                // The property takes the same lock again, which is allowed because Monitor locks
                // are reentrant. Checking and dequeuing under one lock stops another consumer from
                // emptying the queue in between, which would make Dequeue throw.
                if (this.IsTaskAvailable)
                {
                    task = this.taskQueue.Dequeue();
                }
            }
            return task;
        }

        public int GetTaskCount()
        {
            lock (this)
            {
                return this.taskQueue.Count;
            }
        }

        public bool IsTaskAvailable
        {
            get
            {
                lock (this)
                {
                    return this.taskQueue.Count > 0;
                }
            }
        }
    }
}

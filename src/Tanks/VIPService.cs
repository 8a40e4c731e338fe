/*
 * Lazily created singleton that buys VIP subscriptions with gold. BuySubscription takes the
 * duration in days from the enum (30, 7, otherwise 1) and the gold price from the user's VIP data
 * indexed by the enum value. It applies a matching user action's price and returns without a
 * request when gold is short. On reply it deducts gold locally and extends VIPsubscription, a
 * millisecond timestamp that HasActiveSubscription compares with server time.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Tanks
{
    public class VIPService : AbstractService
    {
        private static VIPService instance;

        protected VIPService() { }

        public static VIPService Instance
        {
            get { return instance ?? (instance = new VIPService()); }
        }

        public void BuySubscription(VIPdata data, Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
        {
            var price = 1d;
            if (data == VIPdata.GoldFor30Day) price = 30d;
            else if (data == VIPdata.GoldFor7Day) price = 7d;
            int[] vipData = Query.instance.CurrentUser.GetVIPData();
            int itemPrice = vipData[(int)data];

            UserAction action = Query.instance.GetUserActionByItem(ItemType.VIPSubscription, (int)price, true);
            if (action != null)
            {
                itemPrice = (int)action.GetPrice(itemPrice);
            }

            var u = Query.instance.CurrentUser;
            // Too little gold ends the call silently; no callback runs.
            if (u.gold < itemPrice) return;

            var data1 = new Dictionary<string, string>();
            data1.Add("n", string.Empty + (int)data);

            NetworkHelper.SendReceiveData<RequestResult>("BuySubscription",
            JsonHelper.ToJson(data1),
            delegate(RequestResult result, string str)
            {
                ProcessAction(onComplete);
                if (result != null)
                {
                    // The reply string is read as the server time in milliseconds. A subscription
                    // that is still running is extended from its current end; otherwise the new
                    // period starts at the server time. For example, 7 days adds 604,800,000 ms.
                    var res = Convert.ToDouble(str);
                    Query.instance.CurrentUser.gold -= itemPrice;

                    if (Query.instance.CurrentUser.VIPsubscription > res)
                        Query.instance.CurrentUser.VIPsubscription += price * 86400000d;
                    else 
                        Query.instance.CurrentUser.VIPsubscription = res + price * 86400000d;

                    Query.instance.MoneyChanged();
                    // A discounting action is dropped from userActions only when its counter is
                    // above zero.
                    if (action != null && action.counter > 0)
                        Query.instance.userActions.Remove(action);
                    ProcessAction(onGet, result);
                }
            }, onError, onFail);
        }

        public bool HasActiveSubscription()
        {
            return Query.instance.CurrentUser.VIPsubscription >= Query.LocalTimeToServer(Query.GetTimeNow());
        }
    }
}

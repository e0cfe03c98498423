// Stand-in for the Prime31 Google in-app billing plug-in: every purchase answers unpaid.
using System;

namespace Prime31
{
    public static class GoogleIAB
    {
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        // The store's answer for a product; only a test ever swaps it.
        public static Func<string, bool> answer = sku => false;

        public static void purchaseProduct(string sku)
        {
            Console.WriteLine("[billing] purchase " + sku);
            if (answer(sku)) purchaseSucceededEvent?.Invoke(sku);
            else { Console.WriteLine("[billing] not paid"); purchaseFailedEvent?.Invoke(sku); }
        }
    }
}

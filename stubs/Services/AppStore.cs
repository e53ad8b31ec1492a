// Stand-in for the platform app store (in-app purchases and their receipts): no store is reachable,
// so every purchase answers unpaid and nothing is owned. Only a test may make purchases succeed,
// through SetPaidForTest(true); the receipts of paid purchases are kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class AppStore
    {
        private static bool s_paidForTest;
        private static HashSet<string> s_receipts = new HashSet<string>();

        /// <summary>
        /// For tests only. Setting it back to false also drops the receipts.
        /// </summary>
        public static void SetPaidForTest(bool paid)
        {
            s_paidForTest = paid;
            if (!paid)
            {
                s_receipts.Clear();
            }
        }

        public static bool Purchase(string productID)
        {
            Debug.Log("[AppStore] purchase " + productID + (s_paidForTest ? ": paid" : ": unpaid"));
            if (s_paidForTest)
            {
                s_receipts.Add(productID);
            }
            return s_paidForTest;
        }

        public static bool HasReceipt(string productID)
        {
            return s_receipts.Contains(productID);
        }
    }
}

/*
 * Handles billing callbacks: a finished bill's second semicolon-separated field is matched against
 * each item's egamecode, and the first match is granted through PayPointItem.RecvPurchase. Query
 * results are ignored.
 */
using UnityEngine;

public class cmccSMSBehavior : cmccSDKPlugin
{
    public override void OnBillingFinish(string result)
    {
        string[] mresults = result.Split(';');
        string egamecode = mresults[1];
        Debug.Log("BillingFinish: "+egamecode);

         foreach (ItemInfo info in PayPointItem.ItemList.Values)
         {
             if (info.egamecode == egamecode)
             {
                PayPointItem.RecvPurchase(info.name);
                break;
             }
         }        
    }

    public override void OnQueryFinish(string result)
    {
    }
}

/*
 * Receives SMS payment callbacks from the SDK plugin and keeps the last result text in loginfo. A
 * success records the purchase by item name, and cancelling the item named RegisterGame exits the
 * app.
 */
using ValmeviaSDK;

public class eGameSMSBehavior : eGameSDKPlugin
{
	public string loginfo = string.Empty;

    public override void smsOK(string name)
    {
        loginfo = string.Format("sms pay ok to buy {0}", name);
        PayPointItem.RecvPurchase(name);
    }

    public override void smsFail(string name, int code)
    {
        loginfo = string.Format("sms pay fail to buy {0}, error code = {1}", name, code);
    }

    public override void smsCancel(string name, int code)
    {
        loginfo = string.Format("sms pay Cancel to buy {0}, error code = {1}", name, code);

        if (name == "RegisterGame")
        {
			AndroidCommonPlugin.Exit();
		}
    }
}

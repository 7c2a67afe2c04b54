// STAND-IN for the game's Android plug-ins: AndroidCommonPlugin (the Java bridge), the China Mobile (cmcc)
// and eGame SMS billing SDKs, and the Pxsmsunlock SMS unlock library. Not the vendors' code: a plain
// stand-in written from how src/ calls them. There is no device here: calls do nothing and answer
// defaults, the internet counts as available, Exit quits. No purchase is ever paid: StandIn.Billing
// answers a store request ("Pay" for GoogleInApp, "SmsPay" for the eGame SMS path) as cancelled through
// the callback the game listens to, unless a test has called StandIn.Billing.NextPurchaseSucceeds()
// (nothing in src or host does).
using System;
using UnityEngine;

public static class AndroidCommonPlugin
{
	static AndroidJavaObject activity;

	public static void InitAndroid()
	{
	}

	public static bool InternetAvailable()
	{
		return true;
	}

	// No device locale to read.
	public static string GetDeviceLanguage()
	{
		return string.Empty;
	}

	public static void Exit()
	{
		Application.Quit();
	}

	public static AndroidJavaObject NativeActivity
	{
		get { return activity ?? (activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerNativeActivity")); }
	}
}

// Base of cmccSMSBehavior: the SDK calls these back by name with its result string.
public class cmccSDKPlugin : MonoBehaviour
{
	public virtual void OnBillingFinish(string result)
	{
	}

	public virtual void OnQueryFinish(string result)
	{
	}
}

// Base of eGameSMSBehavior: the SDK reports each SMS payment through one of these.
public class eGameSDKPlugin : MonoBehaviour
{
	public virtual void smsOK(string name)
	{
	}

	public virtual void smsFail(string name, int code)
	{
	}

	public virtual void smsCancel(string name, int code)
	{
	}
}

public class Pxsmsunlock_handler
{
}

public class Pxsmsunlock_params
{
}

// ValmeviaSDK, ValmeviaSDK.SMS and Util are only imported by src (using directives); nothing in them is used.
namespace ValmeviaSDK.SMS
{
}

namespace Util
{
}

namespace StandIn
{
	/// <summary>Store answers. Every purchase fails unless a test asks for the next one to succeed.</summary>
	public static class Billing
	{
		static bool nextSucceeds;

		/// <summary>For tests only: the next purchase request is answered as paid (once).</summary>
		public static void NextPurchaseSucceeds()
		{
			nextSucceeds = true;
		}

		/// <summary>For tests: forget a pending NextPurchaseSucceeds.</summary>
		public static void Reset()
		{
			nextSucceeds = false;
		}

		/// <summary>Whether the purchase being answered now is paid; takes up a pending NextPurchaseSucceeds.</summary>
		internal static bool TakePurchase()
		{
			bool paid = nextSucceeds;
			nextSucceeds = false;
			return paid;
		}

		// A call on the Android activity (AndroidJavaObject.Call). A store request is answered on the next
		// frame by name, as the native side's UnitySendMessage would: "Pay" (Google in-app) reaches
		// GoogleInApp.OnPaySuccess only when paid, having no failure callback; "SmsPay" (eGame) reaches
		// egameFeeSucceed(index) or egameFeeCancel(). Other calls do nothing.
		internal static void Answer(string javaMethod, object[] args)
		{
			string item = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
			string callback;
			if (javaMethod == "Pay")
				callback = "OnPaySuccess";
			else if (javaMethod == "SmsPay")
				callback = "egameFeeSucceed";
			else
				return;
			bool paid = TakePurchase();
			Action answer = null;
			answer = () =>
			{
				Engine.OnFrame -= answer;
				if (paid)
				{
					Engine.Broadcast(callback, item);
					return;
				}
				Debug.Log("Store: purchase of " + item + " cancelled");
				if (javaMethod == "SmsPay")
					Engine.Broadcast("egameFeeCancel");
			};
			Engine.OnFrame += answer;
		}
	}
}

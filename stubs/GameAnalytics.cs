// Stand-in for the GameAnalytics Unity SDK (old GA_* API), written for this port: it is NOT the SDK's
// code. Nothing leaves the process: each event is one Debug log line ("GA design NAME [VALUE]",
// "GA business NAME CURRENCY AMOUNT", "GA queue CATEGORY k=v ..."); GA_Queue.ForceSubmit logs
// "GA submit". GA_User is the project's own class (src/), so it is not here.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class GA
{
	static readonly GA_API api = new GA_API();

	public static GA_API API { get { return api; } }
}

public class GA_API
{
	public GA_Design Design = new GA_Design();
	public GA_Business Business = new GA_Business();
}

public class GA_Design
{
	public void NewEvent(string eventName) { GA_Queue.Add("GA design " + eventName); }

	public void NewEvent(string eventName, float eventValue)
	{
		GA_Queue.Add("GA design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
	}
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount)
	{
		GA_Queue.Add("GA business " + eventName + " " + currency + " " + amount);
	}
}

public class GA_Submit
{
	public enum CategoryType { GA_User }
}

public class GA_ServerFieldTypes
{
	public enum FieldType { Gender, Birth_year, Friend_Count }

	public static Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string>
	{
		{ FieldType.Gender, "gender" }, { FieldType.Birth_year, "birth_year" }, { FieldType.Friend_Count, "friend_count" }
	};
}

public class GA_Queue
{
	internal static void Add(string line) { Debug.Log(line); }

	public static void AddItem(Dictionary<string, object> parameters, GA_Submit.CategoryType type, bool stack)
	{
		Add("GA queue " + type + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
	}

	public static void ForceSubmit() { Debug.Log("GA submit"); }
}

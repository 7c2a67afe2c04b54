using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// class for unit test case
/// </summary>
public class TestCase
{
	private TestDelegate m_TestList;
	private Dictionary<string, TestDelegate> m_TestGroup = new Dictionary<string, TestDelegate>();

	/// <summary>
	/// add a test case observer
	/// </summary>
	/// <param name="name">group name, used to target observer</param>
	/// <param name="del">test delegate, it must reference to an function which return void and has no parameter </param>
	public void AddTest(string name, TestDelegate del)
	{
		// Every delegate joins the combined list, including ones whose name is already taken, so
		// Run() calls them all.
		this.m_TestList = (TestDelegate)Delegate.Combine(this.m_TestList, del);
		// Only the first delegate per name is kept; later ones under that name run only through
		// Run().
		if (!this.m_TestGroup.ContainsKey(name))
		{
			this.m_TestGroup.Add(name, del);
		}
	}

	/// <summary>
	/// run the test case
	/// </summary>
	public void Run()
	{
		// Throws if no test was ever added, because the combined list is then null.
		this.m_TestList();
	}

	/// <summary>
	/// run the group test case by the name
	/// </summary>
	public void Run(string name)
	{
		if (this.m_TestGroup.ContainsKey(name))
		{
			// An unknown name does nothing.
			this.m_TestGroup[name]();
		}
	}

	/// <summary>
	/// generate test error result
	/// </summary>
	public string ErrorOutput(string msg)
	{
		// GetType gives the runtime subclass, e.g. "ERROR:TestUnit{msg}".
		string text = "ERROR:" + base.GetType().ToString() + "{" + msg + "}";
		Debug.LogError(text);
		return text;
	}

	/// <summary>
	/// generate test log result
	/// </summary>
	public string LogOutput(string msg)
	{
		string text = "LOG:" + base.GetType().ToString() + "{" + msg + "}";
		Debug.Log(text);
		return text;
	}

	/// <summary>
	/// generate test pass result
	/// </summary>
	public string SuccessOutput(string msg)
	{
		string text = "SUCCESS:" + base.GetType().ToString() + "{" + msg + "}";
		Debug.LogWarning(text);
		return text;
	}
}

/*
 * Names each instance from a shared counter and exposes ImpSelect through Select.
 */
using UnityEngine;

public class MockDeployObject : DeployObject
{
	public MockDeployObject()
	{
	}
	
	private static int count = 0;

	void Awake()
	{
		name = "MockDeployObject"+count;
		count++;
	}
	
	void OnEnable()
	{
	}
	
	void Update()
	{
	}
	
	public void Select()
	{
		ImpSelect();
	}
}

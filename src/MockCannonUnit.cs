using UnityEngine;

/// <summary>
/// Test double for a cannon: the real UnitCannonObject area update (a cannon holds a hex but takes
/// no base), with the move done at once as MockUnit does.
/// </summary>
public class MockCannonUnit : UnitCannonObject
{
	public override void Start()
	{
	}

	void Update()
	{
	}

	public override void OnDisable()
	{
	}

	public override void TakeMove(HexArea to)
	{
		ResetAreaInfo();
		UnitGeneral.Position = to;
		transform.position = to.HexPos.Pos();
		UpdateAreaInfo();
	}
}

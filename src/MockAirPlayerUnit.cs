/*
 * Mock air unit: Init builds a MockPlayerGeneral and registers this object as the air occupant of
 * its position. The show and hide overrides only flip public flags, so a test can check which
 * calls were made. ShowAttack wires every target's selection to NotifySelect, which marks the
 * general as having attacked.
 */
using UnityEngine;

public class MockAirPlayerUnit : UnitAirObject
{
	public MockAirPlayerUnit()
	{
		count++;
	}
	public static int count = 0;
	void Awake()
	{
		// Reads count after the constructor has raised it, so a single instance is named
		// "MockAirPlayerUnit1".
		gameObject.name = "MockAirPlayerUnit"+count;
	}
	// Use this for initialization
	void Start () 
	{
        
	}
    void OnDisable()
	{
	}
    public void OnEnable()
    {
        SelectCB = ImpTapSelect;
    }
	// Update is called once per frame
	void Update () 
	{

	}
		
	public void Init(PlayerIDType id, Unit.TypeID unittype, string uid, int x, int y)
	{
		UnitGeneral = new MockPlayerGeneral(id, unittype, x, y);
        // Registers this unit in the position's Air slot rather than its Land or Sea slot.
        UnitGeneral.Position.Air = this;
		UnitGeneral.Troop = uid;
	}
	
	public bool showMove = false;
	public bool showAttack = false;
	public bool showInfo = false;
	public override void HideMovement()
	{
		showMove = false;
	}
	public override void HideAttack()
	{
		showAttack = false;
	}
	public override void ShowAttack()
	{
		showAttack = true;
		// After this loop, selecting any listed target calls NotifySelect.
		for(int i=0;i<TargetList.Count;i++)
			TargetList[i].RegisterSelectedDelegate(NotifySelect);
	}
	public override void NotifySelect(UnitBase target)
	{
		UnitGeneral.Attack = true;
	}
	
	public override void ShowMovement()
	{
		showMove = true;
	}
	public override void ShowPosition()
	{
	}

    public override void ShowAttackIcon(bool flag)
    {
    }
    public override void TakeMove(HexArea to)
    {
        // Clears the old hex's record before Position changes, and UpdateAreaInfo then records the
        // new hex.
        ResetAreaInfo();
		
		UnitGeneral.Position = to;

        Vector3 pos = to.HexPos.Pos();
        // Air units sit 70 units above the hex centre.
        pos.y += 70.0f;
        transform.position = pos;

        UpdateAreaInfo();
    }
}

/*
 * Mock ground or naval unit whose Init builds a MockPlayerGeneral and registers the unit in its
 * position's Sea slot for battleships and carriers, and in the Land slot otherwise.
 */
using UnityEngine;

public class MockPlayerUnit : UnitBase
{
	public MockPlayerUnit()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
    void OnDisable()
	{
	}
	// Update is called once per frame
	void Update () {
	}

	public void Init(PlayerIDType id, Unit.TypeID unittype, string uid, int x, int y)
	{
		UnitGeneral = new MockPlayerGeneral(id, unittype, x, y);

		if(unittype==Unit.TypeID.EM_BATTLESHIP || unittype==Unit.TypeID.EM_CARRIER)
			UnitGeneral.Position.Sea = this;
		else
			UnitGeneral.Position.Land = this;

		// Stores the uid string as the general's Troop.
		UnitGeneral.Troop = uid;
	}

    public override void ShowAttackIcon(bool flag)
    {
    }
}

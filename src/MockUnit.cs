/*
 * Mock unit that records show and hide calls in public flags instead of drawing anything.
 * Selection info sets showInfo and disabling clears it, and MockUnitManager.Deploy creates these
 * on bare GameObjects.
 */
using UnityEngine;

public class MockUnit : UnitBase
{
	public MockUnit()
	{
		count++;
	}
	
	public bool showMove = false;
	public bool showAttack = false;
	public bool showInfo = false;
	
	public static int count = 0;

	void Awake()
	{
		// The constructor has already raised count, so the first instance is named "MockUnit1".
		gameObject.name = "MockUnit"+count;
	}
	
	// Use this for initialization
	void Start () 
	{
	}

    public override void Initialize()
    {
    }

    // Update is called once per frame
	void Update () {
	}

    void OnDisable()
	{
		showInfo = false;
    }

	public void OnEnable()
	{
		// Set again on every enable so that tapping the unit goes through ImpTapSelect.
		SelectCB = ImpTapSelect;
	}
		
	public override void HideMovement()
	{
		showMove = false;
	}
	public override void HideAttack()
	{
		showAttack = false;
	}

    protected override void SelectUnitInfo()
    {
		showInfo = true;
    }

	public override void ShowAttack()
	{	
		showAttack = true;

		// Each target selected afterwards calls NotifySelect, which marks the general as having
		// attacked.
		for(int i=0;i<TargetList.Count;i++)
		{
			TargetList[i].RegisterSelectedDelegate(NotifySelect);
		}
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
        ResetAreaInfo();
        UnitGeneral.Position = to;
        // Unlike the air mock, no height offset is added.
        transform.position = to.HexPos.Pos();
        UpdateAreaInfo();
    }
}

/*
 * Drives the online mode screen: it shows the player's own record or a leaderboard in four text
 * columns and starts matchmaking. Start binds the buttons and registers two receive callbacks with
 * PanzerClient, and OnEnable connects each time the screen is shown. The query buttons only send
 * requests. The results arrive later through the callbacks, which rewrite the columns and set the
 * camera's vertical scroll bounds.
 */
using UnityEngine;
using System.Collections;


public class GUIOnlineMode : MonoBehaviour {

	/// <summary>
	/// Signature PanzerClient uses to deliver one player's name, wins, losses and score.
	/// </summary>
	public delegate void RecvPlayerData(string name, int win, int lost, int score);

	public exSpriteFont Title;
	public exSpriteFont PlayerBtnText;
	public exSpriteFont LbBtnText;
	public exSpriteFont LbDaysBtnText;
	public exSpriteFont MatchBtnText;
	public exSpriteFont ColumnName;
	public exSpriteFont ColumnWin;  
	public exSpriteFont ColumnLost;
	public exSpriteFont ColumnScore;
  public UIButton PlayerInfoBtn;
  public UIButton LeadBoardBtn;
	public UIButton LeadBoardDaysBtn;
	public UIButton MatchBtn;
  public MoveCamera movecamera;
	
	void Start () {

		PlayerBtnText.text = StringTable.PlayerInfoBtn;
		LbBtnText.text = StringTable.LeadBoardBtn;
		LbDaysBtnText.text = StringTable.LeadBoardDaysBtn;
		MatchBtnText.text = StringTable.MatchBtn;
		Title.text = StringTable.OnlineModeTitle;

  	PlayerInfoBtn.SetInputDelegate(PlayerInfoBtnCB);
	  LeadBoardBtn.SetInputDelegate(LeadBoardBtnCB);	
		LeadBoardDaysBtn.SetInputDelegate(LeadBoardDaysBtnCB);
    MatchBtn.SetInputDelegate(MatchBtnCB);
    
    ColumnName.text = StringTable.ColumnName;
		ColumnWin.text = StringTable.ColumnWin;
		ColumnLost.text = StringTable.ColumnLost;
    ColumnScore.text = StringTable.ColumnScore;

		// The callbacks are registered once, in Start, and are the only place where the columns
		// get result data.
		PanzerClient.GetIt().RegisterDelegatePlayerData(new RecvPlayerData(RecvPlayerDataDel));
		PanzerClient.GetIt().RegisterDelegateLBData(new RecvLeadBoardData(RecvLeadBoardDataDel));
	}

	void OnEnable(){
		PanzerClient.GetIt().Connect();
	}

	/// <summary>
	/// Shows a single row under each column header and sets the vertical scroll range to 384 up and
	/// -384 down.
	/// </summary>
	void RecvPlayerDataDel(string name, int win, int lost, int score)
	{
		ColumnName.text = StringTable.ColumnName + "\n" + name;
		ColumnWin.text = StringTable.ColumnWin + "\n" + win.ToString();
		ColumnLost.text = StringTable.ColumnLost + "\n" + lost.ToString();
    ColumnScore.text = StringTable.ColumnScore + "\n" + score.ToString();

    movecamera.ResetCamera();
    movecamera.Up = 384f;
    movecamera.Down = -384f;

	}


  void PlayerInfoBtnCB(ref POINTER_INFO ptr)
  {
    	if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
	    	return;

		PanzerClient.GetIt().QueryPlayerData();	    
  }
	
	void LeadBoardBtnCB(ref POINTER_INFO ptr) {

    	if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
	    	return;
	    	
		// Asks for 100 leaderboard entries, which arrive through RecvLeadBoardDataDel.
		PanzerClient.GetIt().QueryLeadBoard(100);
	}
	
	
	/// <summary>
	/// Each ArrayList element must be a Hashtable with a string "name" and int "win", "lost" and
	/// "score". Any other type makes the casts throw.
	/// </summary>
	public delegate void RecvLeadBoardData(ArrayList data);
	void RecvLeadBoardDataDel(ArrayList data)
	{
		// The headers are reset first because the loop appends to them. An empty list leaves only
		// the headers.
		ColumnName.text = StringTable.ColumnName;
		ColumnWin.text = StringTable.ColumnWin;
		ColumnLost.text = StringTable.ColumnLost;
    ColumnScore.text = StringTable.ColumnScore;

      movecamera.ResetCamera();
      movecamera.Up = 384f;
    for(int i=0;i<data.Count;i++)
    {
      Hashtable tb = (Hashtable)data[i] ;
      string name = (string)tb["name"];
      int win = (int)tb["win"];
      int lost = (int)tb["lost"];
      int score = (int)tb["score"];

      int index = i + 1;
      // Rows are numbered from 1, so the first entry reads "1.name".
      ColumnName.text += ("\n" + index.ToString() + "." + name);
      ColumnWin.text +=  ("\n" + win.ToString());
      ColumnLost.text += ("\n" + lost.ToString());
      ColumnScore.text += ("\n" + score.ToString());

     // Down, reset by ResetCamera above, is lowered by 30 per row: 100 rows lower it by 3000.
     movecamera.Down -= 30f;
    }
	}
	
	void LeadBoardDaysBtnCB(ref POINTER_INFO ptr) {
   	if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
	    	return;
		// Same request as the leaderboard button, but passes 30 as well as 100 for the days
		// variant.
		PanzerClient.GetIt().QueryLeadBoardInDays(100, 30);
	}
	void MatchBtnCB(ref POINTER_INFO ptr) {

		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		// Starts a match only when connected and no match has begun. When disconnected it
		// reconnects instead, and when a match has already begun it does nothing.
		if(PhotonNetwork.connected == true && PanzerClient.GetIt().beginmatch == false)
		{
			StartCoroutine(PanzerClient.GetIt().BeginPlayerMatch());
		}
		else if(PhotonNetwork.connected == false)
		{
			PanzerClient.GetIt().Connect();
		}
	}
}

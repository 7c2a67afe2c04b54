// The online screen of GameStartScene (J47-J50), built as the code finds it: GUIOnlineMode on OnlineUI
// with its record, leaderboard and match buttons, the four columns and the list camera; the screen's back
// button "BackToProfile" (PanzerClient.ExitNetModeBtn: leaving disconnects); the PanzerClient object
// (PhotonView), kept across loads, which menus and battles reach through PanzerClient.GetIt().
using UnityEngine;
using StandIn;
using static Scenes;

public static class OnlineScene
{
	/// <summary>Fills the hidden OnlineUI screen. Call after MenuScenes.Popups(): PanzerClient.Start reads
	/// GUIPopup.GetIt(), which GUIPopup sets in its own Start, and Starts run in hierarchy order.</summary>
	public static void Build(GameObject online, GameObject mode, CutScene cut, LoadingBar bar)
	{
		var ui = online.AddComponent<GUIOnlineMode>();
		ui.Title = Font("Title", online);
		ui.PlayerInfoBtn = Button("PlayerInfoBtn", online); ui.PlayerBtnText = Font("PlayerBtnText", ui.PlayerInfoBtn);
		ui.LeadBoardBtn = Button("LeadBoardBtn", online); ui.LbBtnText = Font("LbBtnText", ui.LeadBoardBtn);
		ui.LeadBoardDaysBtn = Button("LeadBoardDaysBtn", online); ui.LbDaysBtnText = Font("LbDaysBtnText", ui.LeadBoardDaysBtn);
		ui.MatchBtn = Button("MatchBtn", online); ui.MatchBtnText = Font("MatchBtnText", ui.MatchBtn);
		ui.ColumnName = Font("ColumnName", online); ui.ColumnWin = Font("ColumnWin", online);
		ui.ColumnLost = Font("ColumnLost", online); ui.ColumnScore = Font("ColumnScore", online);
		ui.movecamera = ListCamera("ListCamera", online); // scrolls the columns (drag, swipe)

		// back to the single/online choice; ConfirmReconnect presses it by name
		var back = Add<BackSelect>("BackToProfile", online);
		back.FromUIPart = online; back.ToUIPart = mode; back.cutscene = cut; back.NetWorkSelectUI = mode;
		back.BackText = Font("BackText", back);

		// PanzerClient's loops (an online battle's turn countdown and result check) run until the battle ends:
		// alone they keep no command waiting for the screen to settle.
		Core.Background = mb => mb is PanzerClient;
		// A client kept from a battle left through the options menu gives way to this scene's own.
		if (PanzerClient.GetIt() != null) Object.Destroy(PanzerClient.GetIt().gameObject);
		var client = Add<PhotonView>("PanzerClient").gameObject.AddComponent<PanzerClient>();
		client.loadBar = bar;
		client.ExitNetModeBtn = Bound(back, "ButtonAction");
	}

	/// <summary>The battle HUD's online part: the turn countdown (CountDonwTime hides itself offline).</summary>
	public static void Battle(InGameUI ui)
	{
		var t = Add<CountDonwTime>("CountDownTime", ui);
		t.TimeSecond = Font("TimeSecond", t);
	}
}

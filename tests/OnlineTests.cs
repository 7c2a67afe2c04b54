// Issue 11, online mode J47-J50 on the Photon stand-in, driven from the menus through the online screen.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

public class OnlineTests
{
	// A new process; the other clients the stand-in's server saw earlier (test data); then slot 1 (Germany)
	// up to the single/online choice, with the tutorial marked done through the profile.
	static Commands Boot(params string[] winners)
	{
		var h = Play.Boot(before: () => { for (int i = 0; i < winners.Length; i++) Other(winners[i], i + 1); });
		GermanProfile(h);
		return h;
	}

	// Another client (before any game object exists, so nobody hears the answers): logs in, wins one battle, leaves.
	static void Other(string name, int id)
	{
		PhotonNetwork.ConnectUsingSettings("1.0");
		Engine.Run(0.2f);
		PhotonNetwork.GetPeer().OpCustom(210, new Dictionary<byte, object> { { 205, name } }, true);
		PhotonNetwork.GetPeer().OpCustom(245, new Dictionary<byte, object> { { 204, id }, { 199, true } }, true);
		PhotonNetwork.Disconnect();
		Engine.Run(0.2f);
	}

	[Fact]
	public void J47_OnlineConnectsLogsInAndShowsTheTable()
	{
		var h = Boot("Rival");
		var s = h.Run("tap OnlineBtn");
		string name = PlayerPrefs.GetString("PlayerName");
		Assert.StartsWith("Player", name);
		Assert.True(PhotonNetwork.connected);
		Assert.Contains("OnLoginPlayer id = 2 name = " + name, s);
		Assert.Contains(StringTable.MatchBtn, s);
		s = h.Run("tap PlayerInfoBtn");
		Assert.Contains(StringTable.ColumnName + "\n" + name, s);
		Assert.Contains(StringTable.ColumnScore + "\n0", s);
		s = h.Run("tap LeadBoardBtn");
		Assert.Contains(StringTable.ColumnName + "\n1.Rival\n2." + name, s);
		Assert.Contains(StringTable.ColumnWin + "\n1\n0", s);
		Assert.Contains(StringTable.ColumnScore + "\n1000\n0", s);
		s = h.Run("tap LeadBoardDaysBtn"); // only who fought in the last 30 days
		Assert.Contains(StringTable.ColumnName + "\n1.Rival", s);
		Assert.DoesNotContain(StringTable.ColumnName + "\n1.Rival\n2.", s);
	}

	[Fact]
	public void LeavingOnlineModeDisconnects()
	{
		var h = Boot();
		Do(h, "tap OnlineBtn");
		var s = h.Run("tap BackToProfile");
		Assert.False(PhotonNetwork.connected);
		Assert.Contains("[SingleBtn]", s);
		Assert.Contains("Disconnect", s);
	}

	[Fact]
	public void LostConnectionInTheMenuShowsItsPopup()
	{
		var h = Boot();
		Do(h, "tap OnlineBtn", "tap MatchBtn");
		PhotonServer.DropConnection();
		var s = h.Run("wait 1");
		Assert.Contains(StringTable.DisconnectToServer, s);
		Assert.Equal(GameEnterPoint.EM_NETMODE_SELECT, GameStart.EntryType);
		Assert.False(PanzerClient.GetIt().beginmatch);
		Assert.False(PhotonNetwork.connected);
		GameStart.EntryType = GameEnterPoint.EM_GAME_START;
	}

	[Fact]
	public void J48_MatchOpensARoomCancelLeavesAndTheAiComesAfter30s()
	{
		var h = Boot();
		Do(h, "tap OnlineBtn");
		var s = h.Run("tap MatchBtn");
		Assert.Contains(StringTable.netWaitMsg, s);
		Room room = PhotonNetwork.room;
		string map = (string)room.customProperties["map"];
		Assert.Contains(map, CampaignInfo.GerNetBattleMap);
		Assert.Equal(map == "Ardennes" ? NationID.EM_ALI : NationID.EM_SUV, room.customProperties["Nation"]);
		Assert.True(PhotonNetwork.player.isMasterClient);
		h.Run("tap MiddleBtn"); // Cancel
		Assert.Null(PhotonNetwork.room);
		Assert.Empty(PhotonNetwork.GetRoomList());

		Do(h, "tap MatchBtn", "wait 19");
		Assert.True(PhotonNetwork.room.open);
		h.Run("wait 1.5");
		Assert.False(PhotonNetwork.room.open); // closed to late comers
		Assert.NotEqual("Campaign", Engine.LoadedScene);
		map = (string)PhotonNetwork.room.customProperties["map"];
		h.Run("wait 10");
		Assert.Equal(map, Campaign.DataFile);
		Assert.True(PanzerClient.GetIt().NetWorkMode() && PanzerClient.GetIt().Droid());
		Assert.Equal(PlayerControl.AI_PLAYER, PlayerManager.GetIt().GetPlayerControl(PlayerIDType.EM_PLAYER_2));
		Assert.Equal("Campaign", Engine.LoadedScene);
	}

	// The path with a second human, followed as far as one client goes: another client's room is joined
	// (this one plays player 2); as master, the joiner's arrival starts MatchSuccess and the battle load.
	[Fact]
	public void SecondPlayer_JoinerIsPlayer2AndTheMasterMovesToTheBattle()
	{
		var h = Boot();
		Do(h, "tap OnlineBtn");
		var rival = new Room { name = "RoomRival", maxPlayers = 2 };
		rival.properties["map"] = "Europe"; rival.properties["Nation"] = NationID.EM_GER;
		rival.players.Add(new PhotonPlayer { ID = 1, name = "Rival" });
		PhotonServer.rooms.Add(rival);
		h.Run("tap MatchBtn");
		Assert.Same(rival, PhotonNetwork.room);
		Assert.False(PhotonNetwork.player.isMasterClient);
		Assert.Equal(PlayerIDType.EM_PLAYER_2, PlayerManager.GetIt().GetLocalPlayer());
		h.Run("tap MiddleBtn");
		Assert.Equal(PlayerIDType.EM_PLAYER_1, PlayerManager.GetIt().GetLocalPlayer());

		PhotonServer.rooms.Clear();
		Do(h, "tap MatchBtn");
		string map = (string)PhotonNetwork.room.customProperties["map"];
		Engine.Broadcast("OnPhotonPlayerConnected", new PhotonPlayer { ID = 2, name = "Rival" });
		h.Run("wait 1");
		Assert.False(PhotonNetwork.room.open);
		Assert.True(PanzerClient.GetIt().NetWorkMode());
		Assert.False(PanzerClient.GetIt().Droid());
		Assert.Equal(PlayerControl.NONE_PLAYER, PlayerManager.GetIt().GetPlayerControl(PlayerIDType.EM_PLAYER_2));
		Assert.Equal(map, Campaign.DataFile);
	}

	// online with two generals, no opponent: the AI stands in after 30 s and the room's map has loaded
	static Commands Arrived()
	{
		var h = Boot();
		GeneralMgr.GetIt().ReleaseGeneral(); // generals of an earlier test in this process
		Recruit(0, Unit.TypeID.EM_APC, "GPanzer1");
		Recruit(1, Unit.TypeID.EM_CANNON, "GCannon1");
		Do(h, "tap OnlineBtn", "tap MatchBtn", "wait 31", "wait 65");
		return h;
	}

	[Fact]
	public void J49_ReadyDeployMoveAttackAndTimedTurnsAgainstTheAi()
	{
		var h = Arrived();
		Assert.Equal("Europe", Campaign.DataFile);
		var s = h.Run("tap TurnOverBtn");
		Assert.Contains(StringTable.NetReadyFirst, s);
		s = Do(h, "tap MiddleBtn", "tap NetReadyBtn");
		Assert.Contains(StringTable.NetDeployLeastOne, s);
		s = Do(h, "tap MiddleBtn", "tap DeployObject 1", "map 0 -4", "tap DeployConfirm", "tap DeployObject 1", "map 2 -4", "tap DeployConfirm", "tap DeployBtn");
		UnitBase apc = Named("Rundstedt");
		Assert.NotNull(apc.GetComponent<PhotonView>().viewID);
		Assert.Same(apc.GetComponent<PhotonView>().viewID, apc.UnitGeneral.NetId);
		Assert.False(Campaign.GetIt().IsCampaign()); // online, closing the panel does not begin
		s = h.Run("tap NetReadyBtn");
		Assert.True(Campaign.GetIt().IsCampaign());
		Assert.DoesNotContain("[NetReadyBtn] " + StringTable.NetReady, s);
		Assert.Contains("59", s); // the countdown

		s = Do(h, "map 0 -4", "map 0 -2");
		Assert.Contains(s, l => l.StartsWith("unit GPanzer1 Rundstedt EM_PLAYER_1 at 0,-2 "));
		Assert.DoesNotContain("panel SkillBtnPanel", s); // no skills online
		s = h.Run("map 0 -2"); // the general's window: promote and supply are not for online
		Assert.Contains(StringTable.InNetWork, Do(h, "tap PromptBtn"));
		Assert.Contains(StringTable.InNetWork, Do(h, "tap MiddleBtn", "tap SupplyBtn"));
		Do(h, "tap MiddleBtn", "tap CloseBtn");

		s = Do(h, "wait 60", "wait"); // the 60 s are up: the turn passes to the AI, which plays and gives it back
		Assert.Equal(PlayerIDType.EM_PLAYER_1, PlayerManager.GetIt().GetCurrentPlayer());
		Assert.Contains(string.Format(StringTable.PlayerTurn, 1), s);
		Assert.Contains(CountDonwTime.GetIt().TimeSecond.text, s);
		Assert.InRange(int.Parse(CountDonwTime.GetIt().TimeSecond.text), 50, 59);
		UnitBase tank = Named("Timoshenko");
		int hp = tank.UnitGeneral.CurrentHp;
		Do(h, "map 0 -2", "map 1 -3"); // the AI's tank came next to it: attack
		Assert.True(tank.UnitGeneral.CurrentHp < hp);
		Assert.False(UIInputManager.GetIt().GetLock());
		Assert.True(PanzerClient.GetIt().GetPlayerInputEnable());
	}

	[Fact]
	public void J50_TheResultIsSentAwardedAndSeenInTheRecordNextTime()
	{
		var h = Arrived();
		string name = PlayerPrefs.GetString("PlayerName");
		Do(h, "tap DeployObject 1", "map 0 -4", "tap DeployConfirm", "tap DeployBtn", "tap NetReadyBtn");
		Named("Rundstedt").UnitGeneral.CurrentHp = 1; // test data: a worn-out unit, the only one
		var s = Do(h, "tap TurnOverBtn", "wait 2"); // the AI destroys it: lost
		Assert.Contains(StringTable.CampaignFailText, s);
		Assert.Contains("+100", s);
		Assert.False(Campaign.GetIt().IsCampaign());
		int points = Profile.ProfileGamePoints;
		s = Do(h, "tap okBtn", "wait");
		Assert.Equal(points + 100, Profile.ProfileGamePoints);
		Assert.Equal("GameStartScene", s[0]);
		Assert.False(PhotonNetwork.connected);

		s = Do(h, "tap Back", "tap OnlineBtn", "tap PlayerInfoBtn"); // the same name logs in again
		Assert.Contains(StringTable.ColumnName + "\n" + name, s);
		Assert.Contains(StringTable.ColumnWin + "\n0", s);
		Assert.Contains(StringTable.ColumnLost + "\n1", s);
		Assert.Contains(StringTable.ColumnScore + "\n100", s);
	}

	[Fact]
	public void J50_AWinIsSentWithTheWinnersAward()
	{
		var h = Arrived();
		Do(h, "tap DeployObject 1", "map 0 -4", "tap DeployConfirm", "tap DeployBtn", "tap NetReadyBtn");
		foreach (var u in UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_2).ToArray())
			UnitManager.GetIt().UnDeploy(u); // test data: the enemy is gone
		var s = h.Run("wait 2.5"); // CheckForVictory polls once a second and reports after its next wait
		Assert.Contains(StringTable.VictoryText, s);
		Assert.Contains("+1000", s);
		Assert.True(PhotonServer.players[0].results[0].Value);
	}

	[Fact]
	public void LostConnectionInBattleEndsItAndReturnsToTheModeChoice()
	{
		var h = Arrived();
		Do(h, "tap DeployObject 1", "map 0 -4", "tap DeployConfirm", "tap DeployBtn", "tap NetReadyBtn");
		PhotonServer.DropConnection();
		var s = h.Run("wait 1");
		Assert.Contains(StringTable.DisconnectToServer, s);
		Assert.False(Campaign.GetIt().IsCampaign());
		s = Do(h, "tap MiddleBtn", "wait");
		Assert.Equal("GameStartScene", s[0]);
		Assert.Contains("[SingleBtn]", s);
		Assert.Contains("[OnlineBtn]", s);
		Assert.False(PanzerClient.GetIt().NetWorkMode());
		GameStart.EntryType = GameEnterPoint.EM_GAME_START;
	}
}

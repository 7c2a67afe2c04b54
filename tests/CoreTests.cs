// Issues 2-4: the game's own start-up code, the text table, the battle rules and the own classes,
// run on the stand-in engine.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

public class CoreTests
{
	[Fact]
	public void MuteFlagsAreReadBackOnTheSecondStart()
	{
		Engine.Reset();
		rgGameRunTimeData.MusicMute = rgGameRunTimeData.SfxMute = false;
		rgGameRunTimeData.Startup();          // first start: defaults written
		rgGameRunTimeData.SetGameTimes();
		rgGameRunTimeData.SetMusicMute(true);
		rgGameRunTimeData.MusicMute = false;  // a new process
		rgGameRunTimeData.Startup();
		Assert.True(rgGameRunTimeData.MusicMute);
		Assert.False(rgGameRunTimeData.SfxMute);
	}

	[Fact]
	public void StringTableFillsEachFieldFromItsRow()
	{
		Engine.Reset();
		if (!StringTable.Inited) StringTable.InitString();
		Assert.True(StringTable.Inited);
		Assert.Equal("Infantry", StringTable.GTroop1Name);
		Assert.Contains("Munich", StringTable.CampaignDesc["Munich"]);
		Assert.Contains("7", string.Format(StringTable.PlayerTurn, 7));
		Assert.Equal("Stalingrad", StringTable.SovCampaignName[5]); // the last row: nothing missing or shifted
		Assert.Equal("Rommel", StringTable.GerSpecialGeneralName[0]);
		Assert.Equal(new[] { "Boot Camp", "Operation Vulture", "Rhineland", "Danzig", "Maginot Line", "Dunkirk", "Narvik" }, StringTable.GermanyCampaignName);
		StringTable.InitString(); // again, as after a language change: filled anew
		Assert.Equal("Infantry", StringTable.UnitType[Unit.TypeID.EM_INFANTRY]);
	}

	[Fact]
	public void GameDataKeepsTheAttackMatrixAndTheWars()
	{
		InitTestEnv();
		Assert.True(GameData.isAttackEnable(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_TANK));
		Assert.False(GameData.isAttackEnable(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_BOMBER));
		Assert.True(GameData.isAttackEnable(Unit.TypeID.EM_AAGUN, Unit.TypeID.EM_BOMBER));
		GameData.EnableBattle(PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2, true);
		Assert.True(GameData.isBattleEnable(PlayerIDType.EM_PLAYER_2, PlayerIDType.EM_PLAYER_1));
		Assert.False(GameData.isBattleEnable(PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_3));
		GameData.EnableBattle(PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2, false);
		Assert.False(GameData.isBattleEnable(PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2));
	}
}

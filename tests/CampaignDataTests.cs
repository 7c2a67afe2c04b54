// Issue 6, campaign data: every data file the code loads is a CampaignData that Campaign.Initialize can
// build a battle from, and the tutorial maps hold the hexes TutorialFSM points at.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

public class CampaignDataTests
{
	// The hexes of a loaded map, keyed as HexAreaManager keys them; each hex is listed once.
	static Dictionary<string, HexArea> Hexes(CampaignData d)
	{
		var all = new Dictionary<string, HexArea>();
		foreach (var a in d.Areas.Concat(d.BasePoint).Concat(d.Airport).Concat(d.DeployArea))
			all.Add(a.HexPos.Key(), a);
		return all;
	}

	[Fact]
	public void EveryCampaignAndNetMapLoadsAsAPlayableMap()
	{
		InitTestEnv(players: false);
		// "Europe" is Campaign.DataFile's default
		var names = CampaignSelect.GermanyCampaignName.Concat(CampaignSelect.AliCampaignName).Concat(CampaignSelect.SovCampaignName)
			.Concat(CampaignInfo.GerNetBattleMap).Concat(CampaignInfo.AliNetBattleMap).Concat(CampaignInfo.SovNetBattleMap)
			.Concat(new[] { "Europe" }).Distinct();
		foreach (var name in names)
		{
			var d = Resources.Load(name) as CampaignData;
			Assert.True(d != null, name);
			Assert.Empty(Engine.TakeLog()); // every field named in the file exists
			Assert.Equal(name.StartsWith("tutorial"), d.mapName.Contains("Tutorial"));
			Assert.NotNull((Resources.Load("SavedMap/" + d.mapName, typeof(MapInfo)) as MapInfo).Infos);
			Assert.True(0 < d.PerfectVictory && d.PerfectVictory <= d.Victory && d.Victory <= d.PoorVictory && d.AddFailTurn > 0, name);
			Assert.Contains(PlayerIDType.EM_PLAYER_1 | PlayerIDType.EM_PLAYER_2, d.EnableBattlePlayerList);

			// the whole TitleMap grid, and nothing else: AI.FindPath looks up every neighbour in range
			TitleMap.TitleWidth = d.mapWidth;
			TitleMap.TitleHeight = d.mapHeight;
			TitleMap.Initialize();
			var hexes = Hexes(d);
			int grid = 0;
			for (int x = -TitleMap.col; x <= TitleMap.col; x++)
				for (int y = -TitleMap.row; y <= TitleMap.row; y++)
					if ((x + y) % 2 == 0) { grid++; Assert.True(hexes.ContainsKey(x + "-" + y), name + " " + x + "," + y); }
			Assert.Equal(grid, hexes.Count);

			Assert.Contains(d.BasePoint, b => b.AreaType == StrongPointType.EM_FORTRESS && b.CurrentPlayer == PlayerIDType.EM_PLAYER_1);
			Assert.Contains(d.BasePoint, b => b.AreaType == StrongPointType.EM_FORTRESS && b.CurrentPlayer == PlayerIDType.EM_PLAYER_2);
			Assert.NotEmpty(d.Airport);
			Assert.Contains(d.DeployArea, p => p.InitDeploy && p.canLandDeploy && p.Player == PlayerIDType.EM_PLAYER_1);
			foreach (var p in d.DeployArea.Where(p => !p.InitDeploy))
				Assert.True(hexes[p.BasePos.Key()] is HexBasePoint && hexes[p.BasePos.Key()].AreaType != StrongPointType.EM_DEPLOY, name);

			var land = new HashSet<string>();
			Assert.Contains(d.Generals, g => g.player == PlayerIDType.EM_PLAYER_2);
			foreach (var g in d.Generals)
			{
				var unit = UnitMgr.GetIt().FindUnit(g.Troop);
				Assert.True(unit != null && unit.typeid == g.typeid, name + " " + g.Troop);
				Assert.Equal(g.player != PlayerIDType.EM_PLAYER_1, g.AIControl); // the AI moves only its own side
				Assert.All(g.NpcSkills, s => Assert.True(Skill.SkillTable.ContainsKey(s.SkillId)));
				Assert.True(g.typeid == Unit.TypeID.EM_BOMBER || hexes[g.Position.HexPos.Key()].landType == LandType.EM_LAND && land.Add(g.Position.HexPos.Key()), name + " " + g.Position.HexPos.Key());
			}
		}
	}

	[Fact]
	public void TutorialMapsHoldTheHexesTheTutorialPointsAt()
	{
		InitTestEnv(players: false);
		foreach (var name in new[] { CampaignSelect.GermanyCampaignName[0], CampaignSelect.AliCampaignName[0], CampaignSelect.SovCampaignName[0] })
		{
			var d = (CampaignData)Resources.Load(name);
			var hexes = Hexes(d);
			var units = d.Generals.ToDictionary(g => g.Position.HexPos.Key());
			var p1 = PlayerIDType.EM_PLAYER_1;
			// 5,-7: the bought tank deploys after the first deploy closed: a deploy point of the player's base
			var tankDeploy = (HexDeployPoint)hexes["5--7"];
			Assert.True(!tankDeploy.InitDeploy && tankDeploy.canLandDeploy && ((HexBasePoint)hexes[tankDeploy.BasePos.Key()]).CurrentPlayer == p1);
			// 5,-3: the tank's move (two steps), next to an enemy it may attack
			Assert.True(hexes["5--5"].landType == LandType.EM_LAND && !units.ContainsKey("5--5") && !units.ContainsKey("5--3"));
			Assert.Equal(PlayerIDType.EM_PLAYER_2, units["5--1"].player);
			// 4,2: the bomber deploys on the player's airport
			Assert.Equal(p1, ((HexAirPort)hexes["4-2"]).CurrentPlayer);
			// -2,6: the airborne infantry lands on empty land; -2,8: the enemy HQ the player must take
			Assert.True(hexes["-2-6"].AreaType == StrongPointType.EM_NONE && hexes["-2-6"].landType == LandType.EM_LAND && !units.ContainsKey("-2-6"));
			Assert.Equal(PlayerIDType.EM_PLAYER_2, ((HexBasePoint)hexes["-2-8"]).CurrentPlayer);
			// the player's own cannon, APC and infantry; the enemy infantry the nuclear strike aims at
			foreach (var t in new[] { Unit.TypeID.EM_CANNON, Unit.TypeID.EM_APC, Unit.TypeID.EM_INFANTRY })
				Assert.Contains(d.Generals, g => g.player == p1 && g.typeid == t);
			Assert.Contains(d.Generals, g => g.player == PlayerIDType.EM_PLAYER_2 && g.typeid == Unit.TypeID.EM_INFANTRY);
		}
	}
}

/*
 * Provides the movement and targeting helpers for computer-controlled units on a hex grid, plus
 * two classes that build small test maps in the shared tables those helpers read. AIMove and
 * FindPath grow a frontier one ring of neighbours per movement point, using NextMoveTo or
 * _NextMoveTo for each expansion and _isCanMove to check each cell's occupants and terrain. AIMove
 * must run before NextMoveTo, because it sets the static delta bounds that NextMoveTo filters
 * against. The two target finders score candidate enemies by strength ratio, and the defence
 * finder also weights distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI
{
	/// <summary>
	/// Half-extents of the box around the destination that NextMoveTo accepts cells in; AIMove sets
	/// both on each call, and delta_x starts at 0 until it does.
	/// </summary>
	static float delta_y = 0;
	static float delta_x;
	public AI()
	{
	}
	/// <summary>
	/// Hex step estimate: each step can change x by one, and vertical distance beyond x costs one
	/// step per two rows. For example, (0,0) to (2,6) gives x=2, y=6, so 2+(6-2)/2=4. For (0,0) to
	/// (5,1) the result is 5.
	/// </summary>
	public static int MinStep(TitleMap.PolyXY current,TitleMap.PolyXY moveto)
	{
		int x = Mathf.Abs(moveto.x - current.x);
		int y = Mathf.Abs(moveto.y - current.y);
		int step = 0;
		if(y>x)
		{
			step = x+(y-x)/2;
		}else {
		    step =x;
		}
		return step;
	}

	/// <summary>
	/// Adds to min_points every passable neighbour of current that lies inside the delta box and is
	/// as close to moveto as the closest candidate. Nothing is added once current equals moveto.
	/// </summary>
	public static void NextMoveTo(PlayerIDType self,TitleMap.PolyXY current,TitleMap.PolyXY moveto,
	                     ref Dictionary<string,TitleMap.PolyXY> min_points, Unit.TypeID typeid)
	{
		if(current .Key() == moveto.Key())
		{
			return;
		}
		
		Dictionary<string,TitleMap.PolyXY> next_points = new Dictionary<string, TitleMap.PolyXY>();
		TitleMap.AroundCenterPoint(current.x,current.y,ref next_points);
		
		// Starting from current's own distance means a neighbour that is no closer still counts
		// when no neighbour improves on it.
		int tmp_min = MinStep(current,moveto);
		foreach(KeyValuePair<string,TitleMap.PolyXY> kvp in next_points)
		{
			int dis = MinStep(kvp.Value,moveto);
			if(dis < tmp_min)
			{
				tmp_min = dis;
			}
		}
		foreach(KeyValuePair<string,TitleMap.PolyXY> kvp in next_points)
		{
			float dis_y = Mathf.Abs(kvp.Value.y -moveto.y);
			float dis_x = Mathf.Abs(kvp.Value.x -moveto.x);
			if(dis_y > delta_y)
			{
				continue;
			}
			if(dis_x>delta_x)
			{
				continue;
			}
			int dis = MinStep(kvp.Value,moveto);
			if(dis == tmp_min)
			{

				if( _isCanMove(kvp.Key,typeid) && !min_points.ContainsKey(kvp.Key))
				{
					min_points.Add(kvp.Key,kvp.Value);
				}
				
			}
		}
		
		// close method
		if(min_points.Count ==0 && tmp_min >1)
		{
			tmp_min++;
			
			foreach(KeyValuePair<string,TitleMap.PolyXY> kvp in next_points)
			{
				float dis_y = Mathf.Abs(kvp.Value.y -moveto.y);
			    float dis_x = Mathf.Abs(kvp.Value.x -moveto.x);
				if(dis_y > delta_y)
				{
					continue;
				}
				if(dis_x>delta_x)
				{
					continue;
				}
				int dis = MinStep(kvp.Value,moveto);
				if(dis == tmp_min)
				{
					
					if(_isCanMove(kvp.Key,typeid) && !min_points.ContainsKey(kvp.Key))
					{
						min_points.Add(kvp.Key,kvp.Value);
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Walks up to move steps toward moveto, keeping only the newest frontier each round, then
	/// returns a random cell from it. Because move is passed by ref, the caller gets back the
	/// points left over when the walk stalls.
	/// </summary>
	public static TitleMap.PolyXY AIMove(PlayerIDType self,TitleMap.PolyXY current,TitleMap.PolyXY moveto,
	                                     ref int move, Unit.TypeID typeid)
	{
		Dictionary<string,TitleMap.PolyXY> find_points = new Dictionary<string, TitleMap.PolyXY>();
		
		string curKey = current.x.ToString()+current.y.ToString();
		find_points.Add(curKey,current);
		// The +1 lets cells one row or column beyond the start-to-target rectangle through
		// NextMoveTo's filter.
		delta_y = Mathf.Abs(moveto.y-current.y)+1;
		delta_x = Mathf.Abs(moveto.x-current.x)+1;
		
		while(move > 0)
		{
			Dictionary<string,TitleMap.PolyXY> tmp_points = new Dictionary<string, TitleMap.PolyXY>();
			foreach(KeyValuePair<string,TitleMap.PolyXY> kvp in find_points)
			{
				NextMoveTo(self, kvp.Value,moveto,ref tmp_points,typeid);
			}
			
			if(tmp_points.Count ==0)
			{
				break;
			}
			
			find_points = tmp_points;
			move = move-1;
		}
		int index = 0;
		// Reseeding from the frame count and frontier size makes the choice repeat within one
		// frame for the same frontier size.
		Random.seed = Time.frameCount+find_points.Count;
		int rdn = Random.RandomRange(0,find_points.Count);
		foreach(KeyValuePair<string,TitleMap.PolyXY> kvp in find_points)
		{
			if(index==rdn)
			{
				return kvp.Value;
			}
			index++;
		}
		return null;
	}

	/// <summary>
	/// Flood-fills up to move rings of passable cells into points. Each newly reached cell has the
	/// ring number where it was first found written into HexPos.step. With move 0 only current is
	/// added.
	/// </summary>
	public static void FindPath(HexArea current, ref Dictionary<string,HexArea> points, int move, Unit.TypeID typeid)
	{
		Dictionary<string,HexArea> find_points = new Dictionary<string, HexArea>();
		find_points.Add(current.HexPos.Key(),current);
		if(move  == 0)
		{
			points.Add(current.HexPos.Key(),current);
			return; 
		}
		
		int step = 0 ;
		while(move > 0)
		{
			step++;
			Dictionary<string,HexArea> tmp_points = new Dictionary<string, HexArea>();
			foreach(KeyValuePair<string,HexArea> kvp in find_points)
			{
				_NextMoveTo(kvp.Value,ref tmp_points,step,typeid);
			}
			
			if(tmp_points.Count ==0)
			{
				break;
			}
			find_points = tmp_points;
			foreach(KeyValuePair<string,HexArea> kvp in find_points)
			{
				if(!points.ContainsKey(kvp.Key))
				{
					// Cells already in points keep their earlier, smaller step value.
					kvp.Value.HexPos.step = step;
					points.Add(kvp.Key,kvp.Value);
				}
			}
			move--;
		}
		
	}
	
	/// <summary>
	/// Adds every passable neighbour of current to min_points, with no distance filtering.
	/// </summary>
	public static void _NextMoveTo(HexArea current,ref Dictionary<string,HexArea> min_points,int step, Unit.TypeID typeid)
	{
		
		Dictionary<string,TitleMap.PolyXY> next_points = new Dictionary<string, TitleMap.PolyXY>();
		TitleMap.AroundCenterPoint(current.HexPos.x,current.HexPos.y,ref next_points);
		
	
		foreach(KeyValuePair<string,TitleMap.PolyXY> kvp in next_points)
		{
			HexArea h = HexAreaManager.AreaDataList[kvp.Value.Key()];
			if(_isCanMove(kvp.Key,typeid) && !min_points.ContainsKey(kvp.Key))
			{
				min_points.Add(kvp.Key,h);
			}
		}
		
		
	}
	/// <summary>
	/// A bomber only needs the cell's Air slot to be empty. Other units need both Land and Sea to
	/// be empty, and the terrain must not be mountain, sea or air.
	/// </summary>
	public static bool _isCanMove(string key,Unit.TypeID typeid)
	{
		HexArea tmp = HexAreaManager.AreaDataList[key];

		//air enemy
		if(typeid == Unit.TypeID.EM_BOMBER && tmp.Air ==null)
		{
			return true;
			
		}else if(typeid == Unit.TypeID.EM_BOMBER && tmp.Air !=null)
		{
			
			return false;
		}
		
		if(tmp.Land !=null || tmp.Sea !=null)
		{
			return false;
		}
		
		if(typeid != Unit.TypeID.EM_BOMBER)
		{
			if(tmp.landType ==LandType.EM_MOUNT||
			   tmp.landType == LandType.EM_SEA ||
			   tmp.landType == LandType.EM_AIR )
			{
				
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Picks the enemy with the highest ratio of own Atk×CurrentHp to the enemy's. If no ratio
	/// exceeds 0, index 0 is returned, and an empty list makes the indexing throw.
	/// </summary>
	public static UnitBase FindWeakEnemy(General general,List<UnitBase>enemies)
	{
		float bestScore = 0;
		int id = 0;
		for(int i =0;i<enemies.Count;i++)
		{
			float f = 0;
			
			f = general.Atk*general.CurrentHp*1f/(enemies[i].UnitGeneral.Atk*enemies[i].UnitGeneral.CurrentHp);
			if( f > bestScore)
			{
				bestScore = f;
				id = i;
			}
		}
		return enemies[id];
	}

	public static UnitBase FindDefenceTarget(HexArea  def_point, ref General unit)
	{
		// Returns null when nothing is found, so callers must handle a missing target.
		List<UnitBase> enemies = def_point.EnemyAround(unit.player,unit.typeid,6);

		if(enemies.Count == 0)
		{
			return null;
		}
		
		UnitBase weakEnemy =FindDefNearWeakEnemy(unit,enemies);
		return weakEnemy;
	}
	/// <summary>
	/// Weights the strength ratio by 0.35, closeness to the general by 0.15 and closeness to the
	/// defence point by 0.5. For example, ratio 2, dis1 2, dis2 1 gives 0.7+0.075+0.5=1.275. A
	/// distance of 0 makes 1f/0 infinite, so that enemy wins.
	/// </summary>
	public static UnitBase FindDefNearWeakEnemy(General general, List<UnitBase> enemies)
	{
		int id = 0;
		float bestScore = 0;
		for(int i = 0; i < enemies.Count;i++)
		{
			float score = 0 ;
			float booster = 0;
			
			score = general.Atk * general.CurrentHp*1f/(enemies[i].UnitGeneral.Atk* enemies[i].UnitGeneral.CurrentHp);
			int dis1 = MinStep(general.Position.HexPos,enemies[i].GetCoord()); // enemy to general
			int dis2 = MinStep(enemies[i].GetCoord(),general.DefTarget.HexPos);// enemy to def point

			booster = score*0.35f+ 1f/dis1*0.15f + 1f/dis2*0.5f;
		
			if(booster > bestScore)
			{
				bestScore = booster;
				id = i;
			}

		}
		
		return enemies[id];
	}


}
public class MockAIPosition
{
	public HexArea area;
	public HexArea target;
	public int movement;
	public Unit.TypeID unitType;

	/// <summary>
	/// Replaces the shared map tables with a mapWidth×mapHeight grid and stores the start and
	/// target areas. The target's land type is overwritten with land, and both coordinates must be
	/// grid cells or the lookups throw.
	/// </summary>
	public MockAIPosition(int current_x,int current_y, int target_x,int target_y,LandType land,int mapWidth,int mapHeight,int move, Unit.TypeID typeid)
	{
		TitleMap.TitleWidth = mapWidth;
		TitleMap.TitleHeight = mapHeight;
		TitleMap.Initialize();
		HexAreaManager.Initialize();
		HexAreaManager.AreaDataList.Clear();
		foreach(KeyValuePair<string,float> kvp1 in TitleMap.A)
		{
			foreach(KeyValuePair<string,float> kvp2 in TitleMap.B)
			{
				int x = System.Convert.ToInt32(kvp2.Key);
				int y = System.Convert.ToInt32(kvp1.Key);
				// Only cells whose two coordinates have the same parity are kept, which gives the
				// offset hex layout.
				if((x%2 !=0 &&y%2==0))
				{
					continue;
				}
				if((x%2 ==0 &&y%2!=0))
				{					
					continue;
				}
				
				HexArea data = new HexArea();
				// The A-key value goes into HexPos.x and the B-key value into HexPos.y.
				data.HexPos.x =y;
				data.HexPos.y =x;
				HexAreaManager.AreaDataList.Add(data.HexPos.Key(),data);
			}
		}
		
		TitleMap.PolyXY p = new TitleMap.PolyXY();
		
		p.x = current_x;
		p.y = current_y;
		
		area = HexAreaManager.AreaDataList[p.Key()];
		
		p.x =target_x;
		p.y =target_y;
		target = HexAreaManager.AreaDataList[p.Key()];
		target.landType = land;
		
		movement = move;
		unitType = typeid;
	}
	
}
public class MockArea
{
	public HexArea area;
	
	/// <summary>
	/// Clears the shared area table and leaves it holding just this one cell, so _isCanMove can be
	/// checked for that cell's occupants and terrain.
	/// </summary>
	public MockArea(int current_x,int current_y,bool air,bool land,LandType type)
	{
		area = new  HexArea();
		area.HexPos.x = current_x;
		area.HexPos.y = current_y;
		area.landType = type;
		if(air)
		{
			area.Air = new GameObject().AddComponent<MockAirPlayerUnit>();
		}
		if(land)
		{
			area.Land = new GameObject().AddComponent<MockUnit>();
		}
		
		HexAreaManager.AreaDataList.Clear();
		HexAreaManager.AreaDataList.Add(area.HexPos.Key(),area);
	}
}

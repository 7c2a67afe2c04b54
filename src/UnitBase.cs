/*
 * Drives one game unit on the hex map: its sprite animation and sounds, selection by tap, movement
 * over reachable hexes, attacks, skill effects and AI turns, all reading and writing its General
 * record. A tap goes through TapSelect and Select either to the unit's own SelectCB (select, then
 * info popup) or, when a selected unit has marked it as a target, to that unit's NotifySelect,
 * which builds the attack adapters. Moves lock UI input under "UnitMove" until the iTween callback
 * MoveFinish claims the new hex and updates the Move, Attack and AllAction flags. In network mode
 * several locally started actions are repeated on other peers through Photon RPCs that do the same
 * work without sending again. The static CurrentUnit holds the one selected unit across all
 * instances.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using EasyMotion2D;

/// <summary>
/// 单位基类
/// </summary>
public class UnitBase : MonoBehaviour
{
	public delegate void BeSelectDelegate( UnitBase unit );
	public delegate void SelectDelegate();
	/// <summary>
	/// Handles a tap on this unit when it is not an attack target: UndoSelect sets it to
	/// ImpTapSelect and ImpSelect sets it to SelectUnitInfo, so a second tap on the selected unit
	/// opens its info popup.
	/// </summary>
	protected SelectDelegate SelectCB;
	/// <summary>
	/// Set by the selected attacker's ShowAttack to its NotifySelect; Select calls it once and
	/// clears it, and HideAttack and UndoSelect clear it as well.
	/// </summary>
	private BeSelectDelegate BeSelectCB;
	public exSprite NationIcon;
	public exSpriteFont InfoText;
	public exSprite HpBar;
	public exSpriteFont TurnEnd;
	public exSprite Arrow;
	[SerializeField] private General general;
	public bool  AnimAttackFinish;

	//所有可能的点
	public Dictionary<string,HexArea> path_points = new Dictionary<string, HexArea>();

	//可以攻击的敌人
	public List<UnitBase> TargetList = new List<UnitBase>();
	private SpriteAnimation anim;
	protected SpriteRenderer animRenderer;
	
	public AudioSource AudioSfx;
	public PhotonView phView;
	private UIButton TouchButton;
	public GameObject ShieldFx;

	public General UnitGeneral{
		get{ return general;}
		set{general = value;}
	}

	public bool ActionOver{
		get{ return general.AllAction;}
		set{general.AllAction = value;}
	}

	/// <summary>
	/// The single selected unit shared by all instances; set in ImpSelect and cleared in UndoSelect
	/// only while it still points at that unit.
	/// </summary>
	public static UnitBase CurrentUnit {get;set;}

	public bool CombatOver {get;set;}

	#region AnimState
	/// <summary>
	/// Waits to the end of the frame, fetches the SpriteAnimation if not yet cached, then plays the
	/// clip that SetAnimation registered under the matching name; a state with no branch here plays
	/// nothing.
	/// </summary>
	public IEnumerator AnimState(UnitState state)
	{
		yield return new WaitForEndOfFrame();
		if(null == anim)
		{
			anim = GetComponent<SpriteAnimation>();
		}

		if(state == UnitState.EM_ANIM_ATTACK)
		{
			anim.Play("Attack");
		}
		else if(state == UnitState.EM_ANIM_EXPLOSION)
		{
			anim.Play("Explosion");
		}
		else if(state == UnitState.EM_ANIM_IDLE)
		{
			anim.Play("Idle");
		}
		else if(state == UnitState.EM_ANIM_MOVE)
		{
			anim.Play("Move");
			PlayMoveSfx();
		}
	}
	#endregion
	/// <summary>
	/// The "UnitExplosion" lock taken here is released in DestroyUnitObject, and only the local
	/// player's losses lower SurviveUnitCount.
	/// </summary>
	public void Explosion()
	{
		//need lock
		UIInputManager.GetIt().Lock("UnitExplosion");
		if(UnitGeneral.player == PlayerManager.GetIt().GetLocalPlayer())
		{
			DeployManager.SurviveUnitCount--;
		}
		StartCoroutine(AnimState(UnitState.EM_ANIM_EXPLOSION));
	}

	/// <summary>
	/// A target with larger x faces the sprite right (scale 1); equal or smaller x faces it left
	/// (-1). Example: unit at x 100 and target at x 40 give delta -60, so scale -1.
	/// </summary>
	public void FlipDirection(Vector3 to)
	{
		float delta_x = to.x - transform.localPosition.x;
		if(delta_x > 0)
		{
			animRenderer.localScale.x = 1;
		}
		else
		{
			animRenderer.localScale.x = -1;
		}
	}

	/// <summary>
	/// Cleanup order matters: ResetAreaInfo reads UnitGeneral.Position, so the hex is freed before
	/// Position is cleared, and UnitGeneral is set to null last, after which methods that read
	/// general cannot run until a new record is assigned.
	/// </summary>
	public virtual void OnDisable()
	{
		if(CurrentUnit != null && CurrentUnit.Equals(this))
		{
			UndoSelect();
		}
		if(ShieldFx!=null)
		{
			Destroy(ShieldFx);
			ShieldFx = null;
		}
		ResetAreaInfo();

		
		BeSelectCB = null;
		SelectCB = null;
		UnitGeneral.Position = null;
		UnitGeneral.Destiny = null;
		UnitGeneral.Reset();
		UnitGeneral = null;
	}

	public void OnEnable()
	{

	}
	
	/// <summary>
	/// Routes touch input from the UIButton to TapSelect; phView is fetched here, so the RPC sends
	/// below rely on Start having run.
	/// </summary>
	public virtual void Start()
	{
		TouchButton = GetComponent<UIButton>();
		TouchButton.SetInputDelegate(TapSelect);
		phView = GetComponent<PhotonView>();
	}

	/// <summary>
	/// Needs UnitGeneral and its Position set. TitleMap.A and TitleMap.B map a hex column and row,
	/// as strings, to world x and y; a coordinate with no entry keeps the transform's current
	/// value.
	/// </summary>
	public virtual void Initialize()
	{
		Vector3 tmp_pos = transform.position;
		if(TitleMap.A.ContainsKey(UnitGeneral.Position.HexPos.x.ToString()))
		{
			tmp_pos.x = TitleMap.A[UnitGeneral.Position.HexPos.x.ToString()];
		}
		if(TitleMap.B.ContainsKey(UnitGeneral.Position.HexPos.y.ToString()))
		{
			tmp_pos.y = TitleMap.B[UnitGeneral.Position.HexPos.y.ToString()];
		}
		transform.position = tmp_pos;

		// A freshly set up unit starts with its full move allowance.
		UnitGeneral.CurrentMove = UnitGeneral.MaxMove;
		// SetAnimation must run before the depth line below, since it is what assigns
		// animRenderer.
		SetAnimation();
		AudioSfx = GetComponent<AudioSource>();

		ShowAttackIcon(false);
		if(ActionOver)
		{
			ShowTurnEndIcon(true);
		}
		else
		{
			ShowTurnEndIcon(false);
		}
		SetNationIcon();
		RefreshInfoText();
		animRenderer.depth = 250;

		// A record that already carries a shield gets the pooled shield effect attached here, as
		// AddShield does, but without setting the flag or sending an RPC.
		if(UnitGeneral.isShield)
		{
			Transform prefab = PoolManager.Pools["Objects"].prefabs["Shield"];
			Transform fx = PoolManager.Pools["Objects"].Spawn(prefab, transform.position,Quaternion.identity);
			ShieldFx = fx.gameObject;
			fx.parent = this.transform;
			DefenceShield shield = fx.GetComponent<DefenceShield>();
			shield.Target = this;
		}
	}

	/// <summary>
	/// Reuses or adds the SpriteAnimation and SpriteRenderer, clears old clips, registers the
	/// troop's four clips under the names AnimState plays, then starts Idle.
	/// </summary>
	public void SetAnimation()
	{
		if(general == null)
		{
			Debug.LogError("UnitObject can not SetAnimation when general is null");
		}
		
		anim = GetComponent<SpriteAnimation>();
		if(anim==null)
		{
			anim = gameObject.AddComponent<SpriteAnimation>();
		}
		animRenderer = GetComponent<SpriteRenderer>();
		if(null == animRenderer)
		{
			animRenderer = gameObject.AddComponent<SpriteRenderer>();
		}
		anim.Clear();
		
		Unit UnitData = GetGeneralUnit();
		SpriteAnimationClip IdleClip = UnitData.GetIdleAnimClip();
		anim.AddClip(IdleClip, "Idle");
		SpriteAnimationClip AttackClip = UnitData.GetAttackAnimClip();
		anim.AddClip(AttackClip,"Attack");
		SpriteAnimationClip MoveClip = UnitData.GetMoveAnimClip();
		anim.AddClip(MoveClip,"Move");
		SpriteAnimationClip ExplosionClip = UnitData.GetExplosionAnimClip();
		anim.AddClip(ExplosionClip,"Explosion");
		
		anim.clip = IdleClip;
		anim.Play("Idle");
	}

	/// <summary>
	/// Picks the atlas sprite for the three handled nations; any other country leaves the icon as
	/// it was.
	/// </summary>
	public void SetNationIcon()
	{
		if(general.country == NationID.EM_GER)
		{
			int index = NationIcon.atlas.GetIndexByName("img_german_icon");
			NationIcon.SetSprite(NationIcon.atlas,index);
		}
		else if(general.country == NationID.EM_ALI)
		{
			int index = NationIcon.atlas.GetIndexByName("img_american_icon");
			NationIcon.SetSprite(NationIcon.atlas,index);
		}
		else if(general.country == NationID.EM_SUV)
		{
			int index = NationIcon.atlas.GetIndexByName("img_ussr_icon");
			NationIcon.SetSprite(NationIcon.atlas,index);
		}
	}

	public void ShowTurnEndIcon(bool flag) {
		if(flag) {
			TurnEnd.gameObject.active = true;
		} else {
			TurnEnd.gameObject.active = false;
		}
	}

	/// <summary>
	/// Frees the hex and the selection before UnDeploy, and reads InstId first so the record can be
	/// looked up again afterwards. A general owned by another player is deleted from GeneralMgr;
	/// the local player's is kept with Deploy set to true.
	/// </summary>
	void DestroyUnitObject()
	{
		ResetAreaInfo();
		UndoSelect();
		string Inst = general.InstId;
		UnitManager.GetIt().UnDeploy(this);
		General genData = GeneralMgr.GetIt().FindGeneral(Inst);
		if(genData!=null)
		{
			genData.Deploy = true;
			if(genData.player != PlayerManager.GetIt().GetLocalPlayer())
			{
				GeneralMgr.GetIt().DeleteGeneral(genData);
			}
		}
		UIInputManager.GetIt().UnLock("UnitExplosion");
	}


	/// <summary>
	/// 获取兵种信息
	/// </summary>
	/// <returns>兵种数据结构体</returns>
	public Unit GetGeneralUnit() {
		// Looks the troop data up by the general's Troop id on every call; nothing here caches it.
		return UnitMgr.GetIt().FindUnit(general.Troop);
	}

	public int GetAttackRange() {
		Unit unit = GetGeneralUnit();
		return unit.AttackRange;
	}

	public TitleMap.PolyXY GetCoord() {
		return UnitGeneral.Position.HexPos;
	}
	#region SFX
	/// <summary>
	/// Each sound method swaps the clip on the one shared AudioSource, so starting a new sound cuts
	/// off the one playing.
	/// </summary>
	public virtual void PlayAttackSfx()
	{
		AudioSfx.clip = GetGeneralUnit().GetUnitAttackSfx();
		AudioSfx.Play();
	}

	public void PlayRocketAttackSfx()
	{
		Debug.LogError("PlayAttackSfx");
		AudioSfx.clip = GetGeneralUnit().GetUnitRocketAttackSfx();
		AudioSfx.Play();
	}

	public virtual void PlayMoveSfx()
	{
		AudioSfx.clip = GetGeneralUnit().GetUnitMoveSfx();
		AudioSfx.Play();
	}

	public virtual void PlayExplosionSfx()
	{
		AudioSfx.clip = GetGeneralUnit().GetUnitExplosionSfx();
		AudioSfx.Play();
	}
	#endregion

	#region MoveControl
	/// <summary>
	/// Refuses once the general has moved. AI.FindPath fills path_points with the hexes reachable
	/// with CurrentMove points for this troop type, and GenHexGrid draws them.
	/// </summary>
	public virtual void ShowMovement()
	{
		if (UnitGeneral.Move)
		{
			Debug.LogError("General has move, can not ShowMovement!");
			return;
		}
		path_points.Clear();
		AI.FindPath(general.Position, ref path_points, UnitGeneral.CurrentMove, GetGeneralUnit().typeid);
		HexArea.GenHexGrid(path_points);
	}

	/// <summary>
	/// Used for finished units and other players' units: the grid shows only the unit's own hex.
	/// </summary>
	public virtual void ShowPosition()
	{
		path_points.Clear();
		path_points.Add(general.Position.HexPos.Key(),general.Position);
		HexArea.GenHexGrid(path_points);
	}

	/// <summary>
	/// Asks HexArea to hide only when a grid was shown, then always empties the list.
	/// </summary>
	public virtual void HideMovement()
	{
		if (path_points.Count != 0)
		{
			HexArea.HideMovement();
		}
		path_points.Clear();
	}

	/// <summary>
	/// Ignored once the general has moved or while any input lock is held. The "UnitMove" lock
	/// taken here is released in MoveFinish. Only a local human-controlled unit in network mode
	/// sends RemoteMove.
	/// </summary>
	public virtual void Move(HexArea to)
	{
		if(general.Move)
		{
			return;
		}
		if(UIInputManager.GetIt().GetLock())
		{
			Debug.LogWarning(this.name+"cant move because of Lock");
			return;
		}
		UIInputManager.GetIt().Lock("UnitMove");
		TakeMove(to);
		if(PanzerClient.GetIt().NetWorkMode() && !UnitGeneral.Remote && !UnitGeneral.AIControl)
		{
			phView.RPC("RemoteMove", PhotonTargets.Others, to.HexPos.Key() );
		}
	}

	/// <summary>
	/// Tweens the unit to the hex at 300 units per second and names MoveFinish on this object as
	/// the completion callback. The old hex is freed now; the new one is claimed later by
	/// UpdateAreaInfo in MoveFinish.
	/// </summary>
	public virtual void TakeMove(HexArea to)
	{
		Vector3 v3 = to.HexPos.Pos();
		FlipDirection(v3);
		v3.z = transform.localPosition.z;
		// 移动
		Hashtable setting = new Hashtable();
		setting.Add("islocal", true);
		setting.Add("position", v3);
		setting.Add("easetype", iTween.EaseType.linear);
		setting.Add("speed", 300f);
		setting.Add("delay", 0f);
		setting.Add("oncomplete", "MoveFinish");
		setting.Add("oncompletetarget",this.gameObject);
		iTween.MoveTo(this.gameObject, setting);
		// 移动动画
		ResetAreaInfo();
		StartCoroutine(AnimState(UnitState.EM_ANIM_MOVE));
		
		// Move points drop by the destination's step cost taken from path_points, so the key must
		// be there; AI and remote units skip this, and AiMove sets CurrentMove itself. Example:
		// CurrentMove 5 and a destination step of 3 leave 2.
		if(!UnitGeneral.AIControl && !UnitGeneral.Remote)
		{
			UnitGeneral.CurrentMove = UnitGeneral.CurrentMove - path_points[to.HexPos.Key()].HexPos.step;
		}
		HideAttack();
	}

	/// <summary>
	/// Runs on other peers: looks the hex up by key and replays the move under the same lock,
	/// without sending again.
	/// </summary>
	[RPC]
	public void RemoteMove(string key, PhotonMessageInfo info)
	{
		HexArea to = HexAreaManager.AreaDataList[key];
		UIInputManager.GetIt().Lock("UnitMove");
		TakeMove(to);
	}

	/// <summary>
	/// Called by iTween when the tween ends. With CanContinueMove false the move is spent; a unit
	/// that has also attacked, or finds no enemy in range after moving, ends its turn and is
	/// deselected, while otherwise ShowAttack leaves targets marked for the player.
	/// </summary>
	public virtual void MoveFinish()
	{
		UpdateAreaInfo();
		HideMovement();

		if(!CanContinueMove())
		{
			general.Move = true;
		}
		
		if(general.Attack && general.Move)
		{
			general.AllAction = true;
			ShowTurnEndIcon(true);
		}
		else if(!general.Attack && general.Move)
		{
			this.ShowAttack();
			if(TargetList.Count == 0)
			{
				general.AllAction = true;
				ShowTurnEndIcon(true);
			}
		}
		if(general.AllAction)
		{
			this.UndoSelect();
		}
		StartCoroutine(AnimState(UnitState.EM_ANIM_IDLE));
		TutorialFSM.SetEvent("MoveFinish");
		UIInputManager.GetIt().UnLock("UnitMove");
	}

	/// <summary>
	/// A hex must be in the current path_points and also pass CanMove.
	/// </summary>
	public bool CanMoveTo(HexArea area)
	{
		if(!path_points.ContainsKey(area.HexPos.Key()))
		{
			return false;
		}
		return CanMove(area);
	}

	/// <summary>
	/// Rejects a hex already holding a land or sea unit, and mountain or sea terrain; subclasses
	/// can override.
	/// </summary>
	public virtual bool CanMove(HexArea area)
	{
		#region CommonRules

		if(area.Land!=null || area.Sea!=null)
		{
			return false;
		}

		if(area.landType == LandType.EM_MOUNT || area.landType == LandType.EM_SEA)
		{
			return false;
		}
		#endregion
		return true;
	}

	/// <summary>
	/// Returning false limits a unit to one move per turn; subclasses can override to allow more.
	/// </summary>
	public virtual bool CanContinueMove()
	{
		return false;
	}

	/// <summary>
	/// Spawns the pooled AnimAgain effect on this unit and, in network mode, asks other peers to
	/// spawn the same through RPCMoveAgain, which does not send again. AirBoard, NuClearAttack and
	/// AddShield follow the same pattern.
	/// </summary>
	public void MoveAgain()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["AnimAgain"];
		Transform Fx = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		Fx.parent = this.transform;
		AgainBuffer buffer = Fx.GetComponent<AgainBuffer>();
		buffer.Target = this;
		if(PanzerClient.GetIt().NetWorkMode())
		{
			phView.RPC("RPCMoveAgain", PhotonTargets.Others);
		}
	}

	[RPC]
	public void RPCMoveAgain()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["AnimAgain"];
		Transform Fx = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		Fx.parent = this.transform;
		AgainBuffer buffer = Fx.GetComponent<AgainBuffer>();
		buffer.Target = this;
	}

	public void AirBoard()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["OnBoardLight"];
		Transform Fx = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		Fx.parent = this.transform;
		OnBoardLight light = Fx.GetComponent<OnBoardLight>();
		light.Target = this;
		if(PanzerClient.GetIt().NetWorkMode())
		{		
			phView.RPC("RPCAirBoard", PhotonTargets.Others);
		}
	}

	[RPC]
	public void RPCAirBoard()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["OnBoardLight"];
		Transform Fx = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		Fx.parent = this.transform;
		OnBoardLight light = Fx.GetComponent<OnBoardLight>();
		light.Target = this;
	}
	#endregion

	#region AttackControl
	/// <summary>
	/// Refuses once the general has attacked. Each enemy in range from the current hex gets its
	/// arrow shown and this unit's NotifySelect as its BeSelectCB, so tapping it starts the attack.
	/// </summary>
	public virtual void ShowAttack()
	{
		if (UnitGeneral.Attack)
		{
			Debug.LogError("General has attacked, can not ShowAttack!");
			return;
		}
		TargetList.Clear();
		HexArea from = general.Position;
		TargetList = from.EnemyAround(UnitGeneral.player, GetGeneralUnit().typeid, GetAttackRange());
		for (int i = 0; i < TargetList.Count; i++)
		{
			TargetList[i].ShowAttackIcon(true);
			TargetList[i].RegisterSelectedDelegate(NotifySelect);
		}
	}

	/// <summary>
	/// A bomber target is never countered; any other target is countered when it lies inside this
	/// unit's range from its current hex.
	/// </summary>
	public virtual bool EnableCountAttack(UnitBase target)
	{
		if(target.UnitGeneral.typeid == Unit.TypeID.EM_BOMBER)
		{
			return false;
		}
		HexArea from = general.Position;
		List<UnitBase> TmpList = from.EnemyAround(UnitGeneral.player, GetGeneralUnit().typeid, GetAttackRange());
		if(TmpList.Contains(target))
		{
			return true;
		}
		return false;
	}

	public virtual void ShowAttackIcon(bool flag) {
		if(Arrow == null) {
			return;
		}
		if(flag) {
			Arrow.gameObject.active = true;
		} else {
			Arrow.gameObject.active = false;
		}
	}

	/// <summary>
	/// Clears arrows and callbacks on the targets but keeps TargetList itself.
	/// </summary>
	public virtual void HideAttack()
	{
		for (int i = 0; i < TargetList.Count; i++)
		{
			TargetList[i].ShowAttackIcon(false);
			TargetList[i].RegisterSelectedDelegate(null);
		}
	}

	/// <summary>
	/// Waits delay seconds before facing the target and playing the attack clip.
	/// </summary>
	public virtual IEnumerator Attack(Vector3 to,float delay)
	{
		HideAttack();
		yield return new WaitForSeconds(delay);
		FlipDirection(to);
		StartCoroutine(AnimState(UnitState.EM_ANIM_ATTACK));
		AnimAttackFinish = false;
	}

	/// <summary>
	/// Forwards a finished combat's results to other peers, only from a local human-controlled unit
	/// in network mode.
	/// </summary>
	public void RemoteAttack(UnitBase def,int AtkLost,int DefLost,int defExp,int defSkill)
	{
		if(PanzerClient.GetIt().NetWorkMode() && !UnitGeneral.AIControl && !UnitGeneral.Remote)
		{
			phView.RPC("RemoteAttack", PhotonTargets.Others, def.phView.viewID, AtkLost,DefLost, defExp, defSkill);
		}
	}

	/// <summary>
	/// Replays the combat on the receiving peer, then restores the hp and defender exp saved
	/// beforehand and applies the losses and exp sent by the attacker's peer, so both peers end
	/// with the sender's numbers.
	/// </summary>
	[RPC]
	public void RemoteAttack(PhotonViewID id, int AtkLost,int DefLost, int defExp, int defSkill, PhotonMessageInfo info)
	{
		UnitBase def = PhotonView.Find(id.ID).GetComponent<UnitBase>();
		int AtkHp = UnitGeneral.CurrentHp;
		int DefHp = def.UnitGeneral.CurrentHp;
		int DefExp = def.UnitGeneral.Exp;
		Combat.CombatBetweenUnits(this,def);
		UnitGeneral.CurrentHp = AtkHp;
		def.UnitGeneral.CurrentHp = DefHp;
		UnitGeneral.LostUnit(AtkLost);
		def.UnitGeneral.LostUnit(DefLost);
		def.UnitGeneral.Exp = DefExp;
		def.UnitGeneral.AddExp(defExp);
	}

	/// <summary>
	/// Mirrors MoveFinish for attacks: the attack is spent unless CanContinueAttack allows more,
	/// the turn ends once both move and attack are spent, and AdapterAttackFinish goes to any
	/// component on this object that has it.
	/// </summary>
	public virtual void AttackFinish()
	{
		HideAttack();

		if(!CanContinueAttack())
		{
			general.Attack = true;
		}
		
		if(general.Attack && general.Move)
		{
			general.AllAction = true;
			ShowTurnEndIcon(true);
		}
		if(general.AllAction)
		{
			this.UndoSelect();
		}
		
		StartCoroutine(AnimState(UnitState.EM_ANIM_IDLE));
		SendMessage("AdapterAttackFinish",SendMessageOptions.DontRequireReceiver);
		RefreshInfoText();
	}

	public virtual bool CanContinueAttack()
	{
		return false;
	}

	/// <summary>
	/// Registered as a combat adapter's finish callback: a unit at 0 hp explodes; otherwise its
	/// damage sign shows after 0.5 s and its exp sign after 1.5 s.
	/// </summary>
	public void ShowAttackFinishInfo()
	{
		if(UnitGeneral.CurrentHp == 0)
		{
			Explosion();
		}
		else
		{
			StartCoroutine(ShowDamageInfo(0.5f));
			StartCoroutine(ShowExpInfo(1.5f));
		}
	}

	/// <summary>
	/// Runs on other peers after NotifySelect: builds the matching network adapter and finish
	/// callbacks there, without calling SendAttack.
	/// </summary>
	[RPC]
	public void AddAdapter(PhotonViewID id,PhotonMessageInfo info)
	{
		UnitBase target = PhotonView.Find(id.ID).GetComponent<UnitBase>();
		AttackCombatAdapterNet attacker = this.gameObject.AddComponent<AttackCombatAdapterNet>();
		attacker.Initialize(target);
		attacker.RegisterFinishCB(ShowAttackFinishInfo);
		attacker.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
	}
	#endregion


	#region SkillControl
	public void NuClearAttack()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["NuClear"];
		Transform Bomb = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		NuClearBomb nuclearBomb = Bomb.GetComponent<NuClearBomb>();
		nuclearBomb.Target = this;
		if(PanzerClient.GetIt().NetWorkMode())
		{
			phView.RPC("RPCNuClearAttack", PhotonTargets.Others);
		}
	}

	/// <summary>
	/// The receiving peer also locks input under "UseNuclearBomb" before spawning the bomb.
	/// </summary>
	[RPC]
	public void RPCNuClearAttack(PhotonMessageInfo info)
	{
		Debug.LogWarning("RPCNuClearAttack");
		UIInputManager.GetIt().Lock("UseNuclearBomb");
		Transform prefab = PoolManager.Pools["Objects"].prefabs["NuClear"];
		Transform Bomb = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		NuClearBomb nuclearBomb = Bomb.GetComponent<NuClearBomb>();
		nuclearBomb.Target = this;
	}

	/// <summary>
	/// Also sets isShield, the flag Initialize checks when setting a unit up.
	/// </summary>
	public void AddShield()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["Shield"];
		Transform fx = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		fx.parent = this.transform;
		ShieldFx = fx.gameObject;
		UnitGeneral.isShield=true;
		DefenceShield shield = fx.GetComponent<DefenceShield>();
		shield.Target = this;
		if(PanzerClient.GetIt().NetWorkMode())
		{
			phView.RPC("RPCAddShield", PhotonTargets.Others);
		}
	}

	[RPC]
	public void RPCAddShield()
	{
		Transform prefab = PoolManager.Pools["Objects"].prefabs["Shield"];
		Transform fx = PoolManager.Pools["Objects"].Spawn(prefab, GetCoord().Pos(),Quaternion.identity);
		fx.parent = this.transform;
		ShieldFx = fx.gameObject;
		UnitGeneral.isShield=true;
		DefenceShield shield = fx.GetComponent<DefenceShield>();
		shield.Target = this;
	}
	#endregion
	
	#region Select
	/// <summary>
	/// Acts only on a tap, and not when a UIInputKey on the tapped object refuses input, an input
	/// lock is held, or network play has disabled player input.
	/// </summary>
	public virtual void TapSelect(ref POINTER_INFO ptr)
	{
		// 不是 OnClick事件则返回
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(key != null)
		{
			if(!key.EnableInput())
			{
				return;
			}
		}
		
		if(UIInputManager.GetIt().GetLock())
		{
			return;
		}
		if(PanzerClient.GetIt().NetWorkMode() && !PanzerClient.GetIt().GetPlayerInputEnable())
		{
			Debug.LogWarning("GetPlayerInputEnable = false");
			return;
		}
		Select();
	}

	public void RegisterSelectedDelegate(BeSelectDelegate del)
	{
		BeSelectCB = del;
	}

	public void RegisterSelectDelegate(SelectDelegate del)
	{
		SelectCB = del;
	}

	/// <summary>
	/// Called through a target's BeSelectCB with that target; this unit is the attacker. A target
	/// outside TargetList, a bomber, or a held lock ends it. A local player's unit in network mode
	/// uses the network adapter and asks other peers to build theirs via AddAdapter; both finish
	/// callbacks are registered before SendAttack.
	/// </summary>
	public virtual void NotifySelect(UnitBase target)
	{
		
		if(!TargetList.Contains(target))
		{
			return;
		}
		if(target.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER)
		{
			return;
		}
		if(UIInputManager.GetIt().GetLock())
		{
			return;
		}
		AttackCombatAdapter Attacker;
		if(PanzerClient.GetIt().NetWorkMode() && UnitGeneral.player == PlayerManager.GetIt().GetLocalPlayer())
		{
			Attacker = this.gameObject.AddComponent<AttackCombatAdapterNet>();
			phView.RPC("AddAdapter", PhotonTargets.Others,target.phView.viewID);
		}
		else
		{
			Attacker = this.gameObject.AddComponent<AttackCombatAdapter>();
		}
		Attacker.Initialize(target);
		Attacker.RegisterFinishCB(ShowAttackFinishInfo);
		Attacker.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
		Attacker.SendAttack();
	}

	/// <summary>
	/// Clears grids and targets, gives up CurrentUnit and the map click callback only if this unit
	/// holds them, and returns its own taps to ImpTapSelect.
	/// </summary>
	public virtual void UndoSelect()
	{
		HideMovement();
		HideAttack();
		InGameUI.GetIt().HideSkillPanel();
		if (CurrentUnit != null && CurrentUnit.Equals(this))
		{
			CurrentUnit = null;
			TitleMapClick.GetIt().RegisterClickCB(null);
		}
		SelectCB = ImpTapSelect;
		BeSelectCB = null;
	}

	/// <summary>
	/// A pending BeSelectCB wins and is used once; the unit's own SelectCB runs only when none is
	/// set.
	/// </summary>
	public virtual void Select()
	{
		if (BeSelectCB != null)
		{
			Debug.Log("Do be Select func");
			BeSelectCB(this);
			BeSelectCB = null;
		}
		else if (SelectCB != null)
		{
			SelectCB();
			Debug.Log("Do Select func");
		}
		Debug.Log("Select");
	}

	/// <summary>
	/// While InGameUI's mode is on, a tap passes the unit's hex to the map click callback instead
	/// of selecting; otherwise any previous selection is undone first.
	/// </summary>
	public virtual void ImpTapSelect()
	{
		if(InGameUI.GetIt().GetMode())
		{
			TitleMapClick.GetIt().CallClickCB(UnitGeneral.Position);
			return;
		}
		if(CurrentUnit != null)
		{
			CurrentUnit.UndoSelect();
		}
		ImpSelect();
	}

	/// <summary>
	/// Shows the deploy confirmation at this unit's hex, except for another player's unit in
	/// network mode.
	/// </summary>
	void UnitAirBorne()
	{
		if(PanzerClient.GetIt().NetWorkMode()&& UnitGeneral.player != PlayerManager.GetIt().GetLocalPlayer())
		{
			return;
		}
		DeployManager.GetIt().ShowDeployConfirm(UnitGeneral.Position.HexPos.Pos());
	}

	/// <summary>
	/// Makes this the CurrentUnit and routes map clicks to ListenClickArea. Finished units and
	/// other players' units only show their own hex; the rest show reachable hexes and targets.
	/// </summary>
	protected void ImpSelect()
	{
		TutorialFSM.SetEvent("SelectUnit");
		if(!PanzerClient.GetIt().NetWorkMode())
		{
			InGameUI.GetIt().ShowSkillPanel(this);
		}
		InGameUI.GetIt().RefreshAvatar();
		SelectCB = SelectUnitInfo;
		CurrentUnit = this;
		TitleMapClick.GetIt().RegisterClickCB(ListenClickArea);
		if (UnitGeneral.AllAction || UnitGeneral.player != PlayerManager.GetIt().GetLocalPlayer())
		{
			ShowPosition();
			return;
		}
		ShowMovement();
		this.ShowAttack();
	}

	/// <summary>
	/// Another player's unit opens no popup while Profile.isTutorialOnce() returns false.
	/// </summary>
	protected virtual void SelectUnitInfo()
	{

		if(!Profile.isTutorialOnce()&&UnitGeneral.player != PlayerManager.GetIt().GetLocalPlayer())
		{
			return;
		}
		GUIPopup.GetIt().GeneralInfoPopup();
		InGameUI.GetIt().HideSkillPanel();
		TutorialFSM.SetEvent("PopInfoDialog");
	}

	/// <summary>
	/// A click outside path_points, or after the move is spent, deselects; otherwise the unit moves
	/// there.
	/// </summary>
	protected virtual void ListenClickArea(HexArea area)
	{
		if (!CanMoveTo(area))
		{
			UndoSelect();
			return;
		}
		if (UnitGeneral.Move)
		{
			UndoSelect();
			return;
		}
		Move(area);
	}
	#endregion

	#region AI
	/// <summary>
	/// Refreshes the destination, then lets AI.AIMove plan the next hex with a copy of CurrentMove;
	/// a changed step count means a move is possible. Targets are gathered around that next hex, so
	/// they match where the unit will stand. Moving is checked before attacking, and with neither
	/// left the unit's turn ends.
	/// </summary>
	public virtual ActionType CheckAIAction()
	{
		AIBehaviour();
		int step = UnitGeneral.CurrentMove;
		var next = AI.AIMove(UnitGeneral.player, UnitGeneral.Position.HexPos, UnitGeneral.Destiny.HexPos, ref step, GetGeneralUnit().typeid);
		TargetList.Clear();
		HexArea TmpArea = HexAreaManager.AreaDataList[next.Key()];
		TargetList = TmpArea.EnemyAround(UnitGeneral.player, GetGeneralUnit().typeid, GetAttackRange());
		
		UnitBase AtkTarget = null;
		if (TargetList.Count!=0)
		{
			AtkTarget = AI.FindWeakEnemy(UnitGeneral,TargetList);
		}
		
		// Example: CurrentMove 4 and AIMove leaving step at 4 means no move was planned, so the
		// attack branch is tried.
		if (!general.Move && step != UnitGeneral.CurrentMove && UnitGeneral.Destiny.HexPos.Key() != UnitGeneral.Position.HexPos.Key() && this.CanMove(TmpArea))
		{
			return ActionType.EM_MOVE;
		}
		
		if (!general.Attack && TargetList.Count!=0 && AtkTarget != null)
		{
			Debug.LogError(this.name+" Ai = EM_ATTACK");
			return ActionType.EM_ATTACK;
		}
		
		ActionOver = true;
		ShowTurnEndIcon(true);
		return ActionType.EM_END;
	}

	// 根据当前目标行为修正
	public void AIBehaviour()
	{
		// Coordinates are copied into Destiny.HexPos rather than replacing Destiny. Attack follows
		// the attack target, defence follows the unit from AI.FindDefenceTarget or stays put when
		// there is none, and stay-hold keeps the current hex.
		if(UnitGeneral.aiAction == AIAction.EM_AI_ATTACK)
		{
			if(UnitGeneral.AttackTarget.HexPos.Key() != UnitGeneral.Destiny.HexPos.Key())
			{
				UnitGeneral.Destiny.HexPos.x = UnitGeneral.AttackTarget.HexPos.x;
				UnitGeneral.Destiny.HexPos.y = UnitGeneral.AttackTarget.HexPos.y;
			}
		}
		else if(UnitGeneral.aiAction == AIAction.EM_AI_DEFENCE)
		{
			UnitBase UB = AI.FindDefenceTarget(UnitGeneral.DefTarget, ref general);
			if(UB!=null)
			{
				UnitGeneral.Destiny.HexPos.x = UB.GetCoord().x;
				UnitGeneral.Destiny.HexPos.y = UB.GetCoord().y;
			}
			else
			{
				UnitGeneral.Destiny.HexPos.x = UnitGeneral.Position.HexPos.x;
				UnitGeneral.Destiny.HexPos.y = UnitGeneral.Position.HexPos.y;
			}
		}
		else if(UnitGeneral.aiAction == AIAction.EM_AI_STAYHOLD)
		{
			if(UnitGeneral.Destiny.HexPos.Key() != UnitGeneral.Position.HexPos.Key())
			{
				UnitGeneral.Destiny.HexPos.x = UnitGeneral.Position.HexPos.x;
				UnitGeneral.Destiny.HexPos.y = UnitGeneral.Position.HexPos.y;
			}
		}
	}

	/// <summary>
	/// Only for AI-controlled units. After Move, CurrentMove is set to the step AIMove left, since
	/// TakeMove skips the subtraction for AI units; when no step was used the move is marked spent.
	/// </summary>
	public virtual void AiMove()
	{
		if(!UnitGeneral.AIControl)
		{
			return;
		}
		int step = UnitGeneral.CurrentMove;
		var next = AI.AIMove(UnitGeneral.player, UnitGeneral.Position.HexPos, UnitGeneral.Destiny.HexPos, ref step,GetGeneralUnit().typeid);
		if(step != UnitGeneral.CurrentMove)
		{
			HexArea TmpArea = HexAreaManager.AreaDataList[next.Key()];
			Move(TmpArea);
			UnitGeneral.CurrentMove = step;
		}
		else
		{
			general.Move = true;
		}
		
	}

	/// <summary>
	/// With no targets the attack is marked spent; when FindWeakEnemy returns null the flags stay
	/// as they are.
	/// </summary>
	public virtual void AiAttack()
	{
		if(!UnitGeneral.AIControl)
		{
			return;
		}
		if (TargetList.Count!=0)
		{
			UnitBase AtkTarget = AI.FindWeakEnemy(UnitGeneral,TargetList);
			if(AtkTarget!=null)
			{
				AttackCombatAdapter Attacker;
				if(PanzerClient.GetIt().NetWorkMode() && UnitGeneral.player == PlayerManager.GetIt().GetLocalPlayer())
				{
					Attacker = this.gameObject.AddComponent<AttackCombatAdapterNet>();
				}
				else
				{
					Attacker = this.gameObject.AddComponent<AttackCombatAdapter>();
				}
				Attacker.Initialize(AtkTarget);
				Attacker.RegisterFinishCB(ShowAttackFinishInfo);
				Attacker.PairAdapter().RegisterFinishCB(AtkTarget.ShowAttackFinishInfo);
				Attacker.SendAttack();
			}
		}
		else
		{
			general.Attack = true;
		}
	}
	#endregion
	
	/// <summary>
	/// Converts the world position to a hex with TitleMap.CenterPoint. Off the map, or when another
	/// unit already occupies the hex, Position is left unchanged.
	/// </summary>
	public virtual void UpdateAreaInfo()
	{
		// 根据怪物坐标更新基地坐标信息
		TitleMap.PolyXY destiny = new TitleMap.PolyXY();
		Vector2 vec = Vector2.zero;
		vec.x = transform.position.x;
		vec.y = transform.position.y;
		// 坐标转换
		bool flag = false;
		TitleMap.CenterPoint(vec, ref destiny, ref flag);
		if(!flag)
		{
			// 超出坐标
			return;
		}
		if(HexAreaManager.AreaDataList.ContainsKey(destiny.Key()))
		{
			HexArea area = HexAreaManager.AreaDataList[destiny.Key()];
			if(area == null)
			{
				Debug.LogError("Can not find area key = "+destiny.Key());
			}
			if(area.Land == null)
			{
				area.Land = this;
			}
			else
			{
				Debug.LogError(this.name+" Can not at area key = "+destiny.Key()+"Because of Land = "+ area.Land);
				return;
			}
			// A strong point hex is told which general now stands on it.
			if(area.AreaType != StrongPointType.EM_NONE)
			{
				((HexBasePoint)area).UpdateArea(UnitGeneral);
			}
			UnitGeneral.Position = area;
		}
	}

	/// <summary>
	/// Frees the current hex; needs Position to be non-null.
	/// </summary>
	public virtual void ResetAreaInfo()
	{
		UnitGeneral.Position.Land = null;
	}

	/// <summary>
	/// Redraws level and hp only on frames where something has set isRefresh; RefreshInfoText
	/// clears it.
	/// </summary>
	void Update()
	{
		if(general.isRefresh)
		{
			RefreshInfoText();
		}
	}

	/// <summary>
	/// Start-of-turn reset: restores full move points and clears every action flag and the turn-end
	/// icon.
	/// </summary>
	public void ResetTurnData()
	{
		this.HideMovement();
		this.HideAttack();
		general.AllAction = false;
		UnitGeneral.CurrentMove = UnitGeneral.MaxMove;
		general.Attack = false;
		general.Move = false;
		this.ShowTurnEndIcon(false);
	}

	/// <summary>
	/// Unlike ResetTurnData, leaves Move, CurrentMove and the turn-end icon untouched.
	/// </summary>
	public void PostPlayerTurn()
	{
		HideMovement();
		HideAttack();
		general.AllAction = false;
		general.Attack = false;
	}

	/// <summary>
	/// The hp bar is 51 units wide at full hp, and the float cast keeps the ratio from truncating.
	/// Example: 30 of 60 hp gives 25.5.
	/// </summary>
	public void RefreshInfoText()
	{
		if(general == null)
		{
			return;
		}
		InfoText.text = "L"+ general.Level.ToString();
		HpBar.width = ((float)general.CurrentHp/general.Hp)*51;
		general.isRefresh = false;
	}

	/// <summary>
	/// The sign appears 50 above and 2 in front of the unit; DeltaLost is zeroed so the next fight
	/// shows only its own loss.
	/// </summary>
	public IEnumerator ShowDamageInfo(float delay)
	{
		yield return new WaitForSeconds(delay);
		Vector3 pos = transform.position;
		pos.y += 50;
		pos.z -= 2;
		Transform prefab = PoolManager.Pools["Objects"].prefabs["DmgSign"];
		Transform sign = PoolManager.Pools["Objects"].Spawn(prefab,pos,Quaternion.identity);
		ScoreEffect effect = sign.GetComponent<ScoreEffect>();
		effect.ScoreValue.text = "-"+general.DeltaLost.ToString();
		UnitGeneral.DeltaLost = 0;
	}

	/// <summary>
	/// Same as ShowDamageInfo for the exp gained, zeroing DeltaExp afterwards.
	/// </summary>
	public IEnumerator ShowExpInfo(float delay)
	{
		yield return new WaitForSeconds(delay);
		Vector3 pos = transform.position;
		pos.y += 50;
		pos.z -= 2;
		Transform prefab = PoolManager.Pools["Objects"].prefabs["ExpSign"];
		Transform sign = PoolManager.Pools["Objects"].Spawn(prefab,pos,Quaternion.identity);
		ScoreEffect effect = sign.GetComponent<ScoreEffect>();
		effect.ScoreValue.text = "+"+general.DeltaExp.ToString();
		general.DeltaExp = 0;
	}
}

/*
 * Models a map base with a fixed owner (Player, Nation), a current holder (CurrentPlayer,
 * CurrentNation) and the deploy points attached to it. A subclass models a deploy point with
 * per-type flags, a start-of-game flag and its base's position. UpdateArea sets the holder from a
 * General, and on a base it also passes that General to every attached point. Deploy checks
 * compare the asked player with the current holder. Save and Load persist only the holder in
 * PlayerPrefs, keyed by profile, campaign and hex key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HexBasePoint : HexArea
{
    /// <summary>
    /// The fixed owner's nation, which AddBaseAttachArea copies to attached points.
    /// </summary>
    [SerializeField]
    private NationID _Nation;
    /// <summary>
    /// The current holder, set by UpdateArea and written and read by Save and Load.
    /// </summary>
    [SerializeField]
    private PlayerIDType CurPlayerId;
    //部署所使用的的國家
    [SerializeField]
    private NationID CurNation;
    //部屬所有者玩家
    [SerializeField]
    private PlayerIDType _PlayerId;

    //刷新界面
    public bool isRefresh;

    /// <summary>
    /// Attached deploy points keyed by hex key. Only AddBaseAttachArea fills it, and UpdateArea
    /// walks it.
    /// </summary>
    protected Dictionary<string, HexDeployPoint> AttachArea = new Dictionary<string, HexDeployPoint>();

    public HexBasePoint()
    {
        // HexDeployPoint's constructor runs after this one and replaces the type with EM_DEPLOY.
        this.AreaType = StrongPointType.EM_FORTRESS;	
	}

    public NationID Nation
    {
        get
        {
            return this._Nation;
        }
        set 
        {
            this._Nation = value;
        }
    }
    public PlayerIDType CurrentPlayer
    {
        get
        {
            return CurPlayerId;
        }
        set
        {
            CurPlayerId = value;
        }
    }
    public NationID CurrentNation
    {
        get
        {
            return CurNation;
        }
        set
        {
            CurNation = value;
        }
    }
    public PlayerIDType Player
    {
        get
        {
            return _PlayerId;
        }
        set
        {
            _PlayerId = value;
        }
    }

    public override HexArea Clone()
    {
        // The copy starts with no attached points, and isRefresh is false.
        HexBasePoint area = new HexBasePoint();
        area.AreaType = this.AreaType;
        area.landType = this.landType;
        area.HexPos.x = this.HexPos.x;
        area.HexPos.y = this.HexPos.y;
        area.Nation = this.Nation;
        area.Player = this.Player;
        area.CurrentNation = this.CurrentNation;
        area.CurrentPlayer = this.CurrentPlayer;
        return area;
    }
    protected void UpdateNation(NationID nation)
    {
            CurrentNation = nation;
    }
    protected void UpdatePlayer(PlayerIDType id)
    {
            CurrentPlayer = id;
    }
    public virtual void UpdateArea(General general)
    {
        UpdateNation(general.country);
        UpdatePlayer(general.player);
        foreach (KeyValuePair<string, HexDeployPoint> p in this.AttachArea)
        {
            p.Value.UpdateArea(general);
        }
        isRefresh = true;
    }

    public void AddBaseAttachArea(HexDeployPoint area)
    {
        // On a repeated key this logs an error, pauses the editor with Debug.Break, and the Add
        // below still throws ArgumentException.
        if (AttachArea.ContainsKey(area.HexPos.Key()))
        {
            Debug.LogError("Repeat base attach area key = " + area.HexPos.Key());
            Debug.Break();
        }
        // The point takes the base's fixed owner, not its current holder.
        area.Nation = this.Nation;
        area.Player = this.Player;
        this.AttachArea.Add(area.HexPos.Key(), area);
    }

    public virtual bool AirDeploy(PlayerIDType id)
    {
        return false;
    }
    public virtual bool LandDeploy(PlayerIDType id)
    {
        // Example: with Land empty and CurrentPlayer 2, this returns true for 2 and false for 1,
        // even when Player is 1.
        if(Land == null && id == CurrentPlayer)
        {
            return true;
        }
        return false;
    }
    public virtual bool SeaDeploy(PlayerIDType id)
    {
        return false;
    }

    public override void Save()
    {
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_Area_" + HexPos.Key() + "_Nation", (int)this.CurrentNation);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_Area_" + HexPos.Key() + "_Player", (int)this.CurrentPlayer);
    }
    /// <summary>
    /// Reads under the given key rather than HexPos, so a fresh point from HexAreaManager.Load gets
    /// a holder but no position. Missing entries read as 0.
    /// </summary>
    public override void Load(string key)
    {
        CurrentNation = (NationID)PlayerPrefs.GetInt("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_Area_" + key + "_Nation");
        CurrentPlayer = (PlayerIDType)PlayerPrefs.GetInt("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_Area_" + key + "_Player");
    }
}

[System.Serializable]
public class HexDeployPoint : HexBasePoint
{
    public bool canAirDeploy;
    public bool canLandDeploy;
    public bool canSeaDeploy;
    public bool InitDeploy;

    public TitleMap.PolyXY BasePos = new TitleMap.PolyXY();

    public HexDeployPoint()
    {
        this.AreaType = StrongPointType.EM_DEPLOY;
    }
    public override HexArea Clone()
    {
        HexDeployPoint area = new HexDeployPoint();
        area.AreaType = this.AreaType;
        area.landType = this.landType;
        area.HexPos.x = this.HexPos.x;
        area.HexPos.y = this.HexPos.y;
        area.Nation = this.Nation;
        area.Player = this.Player;
        area.CurrentNation = this.CurrentNation;
        area.CurrentPlayer = this.CurrentPlayer;
        area.canAirDeploy = this.canAirDeploy;
        area.canLandDeploy = this.canLandDeploy;
        area.canSeaDeploy = this.canSeaDeploy;
        area.InitDeploy = this.InitDeploy;
        area.BasePos.x = this.BasePos.x;
        area.BasePos.y = this.BasePos.y;
        return area;
    }

    /// <summary>
    /// Unlike the base version, this touches no attached points and does not set isRefresh.
    /// </summary>
    public override void UpdateArea(General general)
    {
        UpdateNation(general.country);
        UpdatePlayer(general.player);
    }
    public override bool AirDeploy(PlayerIDType id)
    {
        // Start-of-game points refuse every deploy while DeployManager's GetInitDeploy returns
        // false.
        if (InitDeploy && !DeployManager.GetIt().GetInitDeploy())
        {
            return false;
        }
        // Air, land and sea check CurrentPlayer, so a captured base's points go to the captor.
        if (canAirDeploy && Air == null && id == CurrentPlayer)
        {
            return true;
        }
        return false;
    }
    public override bool LandDeploy(PlayerIDType id)
    {
        if (InitDeploy && !DeployManager.GetIt().GetInitDeploy())
        {
            return false;
        }
        if (canLandDeploy && Land == null && id == CurrentPlayer)
        {
            return true;
        }
        return false;
    }
    public override bool SeaDeploy(PlayerIDType id)
    {
        if (InitDeploy && !DeployManager.GetIt().GetInitDeploy())
        {
            return false;
        }
        if (canSeaDeploy && Sea == null && id == CurrentPlayer)
        {
            return true;
        }
        return false;
    }
}

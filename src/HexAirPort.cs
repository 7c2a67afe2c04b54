using System;

/// <summary>
/// An airport base: planes deploy here for the player currently holding it, one at a time; land
/// units only while no plane is there.
/// </summary>
[Serializable]
public class HexAirPort : HexBasePoint
{
    public HexAirPort()
    {
        this.AreaType = StrongPointType.EM_AIRPORT;
    }

    public override HexArea Clone()
    {
        HexAirPort area = new HexAirPort();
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

    public override bool AirDeploy(PlayerIDType id)
    {
        return Air == null && id == CurrentPlayer;
    }

    // A land unit may not join a plane on the airport (TestGeneral.TestCanDeployToAirPort).
    public override bool LandDeploy(PlayerIDType id)
    {
        return Air == null && base.LandDeploy(id);
    }
}

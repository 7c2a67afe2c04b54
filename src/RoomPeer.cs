/*
 * Handles the Photon matchmaking handshake. A client that joins a room sends a buffered
 * PlayerJoinedRoom RPC to the others. The master client then closes the room, sends MatchSuccess
 * to the others and runs it locally, which invokes the registered RoomLogicBegin delegate.
 */
using UnityEngine;

public class RoomPeer : Photon.MonoBehaviour 
{
	RoomLogicBegin RoomLogicBeginDelegate = null;

	//creator side.
	public void BeginMatch()
	{
	}

    private void OnPhotonRandomJoinFailed()
    {
		Debug.Log("OnPhotonRandomJoinFailed");
    }

    private void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
        photonView.RPC("PlayerJoinedRoom", PhotonTargets.OthersBuffered);
		
    }

    private void OnPhotonJoinRoomFailed()
    {
        Debug.Log("OnPhotonJoinRoomFailed");
    }

	[RPC]
	void PlayerJoinedRoom(PhotonMessageInfo info)
	{	
		if(PhotonNetwork.player.isMasterClient)
		{
			PhotonNetwork.room.open = false;
			Debug.Log("Play in Room = " + PhotonNetwork.room.playerCount);
			photonView.RPC("MatchSuccess", PhotonTargets.Others);	

			// Flushes the queued RPC immediately, before the local match start runs.
			PhotonNetwork.SendOutgoingCommands();		
			MatchSuccess(info);
		}
	}

	[RPC]
	void MatchSuccess(PhotonMessageInfo info)
	{
		RoomLogicBeginDelegate();
	}

	public void SetRoomLogicBeginDelegate(RoomLogicBegin del)
	{
		RoomLogicBeginDelegate = del;
	}
	
	public void AddRoomLogicBeginDelegate(RoomLogicBegin del)
	{
		RoomLogicBeginDelegate += del;
	}

	public void RegisterPropBuilder(RoomPropBuilder builder)
	{
	}

}

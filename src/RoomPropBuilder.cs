/*
 * Contract for building Photon room properties for creating and joining rooms.
 */
using System.Collections;
using UnityEngine;

public abstract class RoomPropBuilder
{
	public abstract Hashtable BuildCreateRoomProperties();
    public abstract Hashtable BuildJoinRoomProperties();
    public abstract string[] GetJoinRoomProps();
}

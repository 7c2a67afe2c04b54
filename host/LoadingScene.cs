// The "Loading" scene that rgRetryBtn loads: its LevelLoader object carries rgLoadLevel, which keeps
// itself across loads (DontDestroyOnLoad) and, 3 s after AddLoadingLevel, loads the queued retry scene.
using UnityEngine;
using static Scenes;

public static class LoadingScene
{
	public static void Loading()
	{
		// the LevelLoader kept from an earlier load is the one rgRetryBtn found and fed: no second one
		if (GameObject.Find("LevelLoader") == null) Add<rgLoadLevel>("LevelLoader");
	}
}

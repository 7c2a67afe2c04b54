/*
 * Serializable data for a battle character: a table of animation clips by state name, plus tuning
 * values for side, search range, speed, facing and attack range. ApplyCharacterData clears the
 * given SpriteAnimation first, so clips from a previous character do not remain, then adds each
 * clip under its state name so the clip can be played by that name.
 */
using UnityEngine;
using EasyMotion2D;

[System.Serializable]
public class GameCharacterAniamtionInfo {
	public string stateName;
	public SpriteAnimationClip clip;
}

[System.Serializable]
public class GameCharacterAniamtionPart {
	public string partName;
	public string componentFullPath;
	public Sprite sprite;
}

[System.Serializable]
public class GameCharacterAppearance {
	public GameCharacterAniamtionInfo[] stateAnimations;
}

[System.Serializable]
public class GameCharacterData {
	
	public GameCharacterAppearance appearance;
	
	public bool  isPlayer = true;
	public float enemySearchRange = 50;
	public float moveSpeed = 150;
	public bool  defaultFaceToRight = true;
	public float attackRange = 150;

	public void ApplyCharacterData(SpriteAnimation animation) {
		animation.Clear();
		foreach (var stateInfo in appearance.stateAnimations) {
			animation.AddClip(stateInfo.clip,stateInfo.stateName);
		}
	}
}

/*
 * Two plain enums: the AI stance choices, and the action phases from idle through end.
 */
using UnityEngine;

public enum AIAction {
	EM_AI_ATTACK,
	EM_AI_DEFENCE,
	EM_AI_STAYHOLD,
};

public enum ActionType{	
	EM_IDLE,
	EM_MOVE_BEFORE_ATTACK,
	EM_ATTACK_AFTER_MOVE,
	EM_ATTACK,
	EM_MOVE_AFTER_ATTACK,	
	EM_MOVE,
	EM_END	
};

using UnityEngine;
using EasyMotion2D;

/// <summary>
/// A character of the battle sample. BattleInputManager selects it and sends it to a point or at
/// another character; it walks there a little each frame and stops on the point, or within attack
/// range of the character it follows.
/// </summary>
public class BattleCharacterController : MonoBehaviour {

	public class MoveTarget {
		public BattleCharacterController character;
		public Vector3 position;

		public MoveTarget(BattleCharacterController target) {
			character = target;
			position = target.transform.position;
		}

		public MoveTarget(Vector3 position) {
			this.position = position;
		}

		/// <summary>
		/// Follows a living character; once it is gone, the place it was last seen.
		/// </summary>
		public Vector3 Position {
			get {
				if (character != null) {
					position = character.transform.position;
				}
				return position;
			}
		}
	}

	public GameCharacterData characterData = new GameCharacterData();
	public CharacterState state = CharacterState.Idle;
	public bool selected;
	MoveTarget moveTarget;

	void Start () {
		SpriteAnimation anim = GetComponent<SpriteAnimation>();
		if (anim != null && characterData.appearance != null) {
			characterData.ApplyCharacterData(anim);
		}
		SetState(CharacterState.Idle);
	}

	public void Select () {
		selected = true;
	}

	public void Unselect () {
		selected = false;
	}

	public void Move (MoveTarget target) {
		moveTarget = target;
		SetState(CharacterState.Walking);
	}

	void Update () {
		if (moveTarget == null) {
			return;
		}
		Vector3 pos = transform.position;
		Vector3 to = moveTarget.Position;
		float dx = to.x - pos.x;
		float dy = to.y - pos.y;
		float dist = Mathf.Sqrt(dx * dx + dy * dy);
		float stop = moveTarget.character != null ? characterData.attackRange : 0;
		float step = Mathf.Min(characterData.moveSpeed * Time.deltaTime, Mathf.Max(dist - stop, 0));
		if (dist > 0) {
			pos.x += dx / dist * step;
			pos.y += dy / dist * step;
			transform.position = pos;
		}
		if (dist - step <= stop) {
			moveTarget = null;
			SetState(CharacterState.Idle);
		}
	}

	void SetState (CharacterState s) {
		state = s;
		SpriteAnimation anim = GetComponent<SpriteAnimation>();
		if (anim != null) {
			anim.Play(s.ToString());
		}
	}
}

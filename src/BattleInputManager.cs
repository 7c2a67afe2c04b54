/*
 * Turns left-mouse input into selection and move orders. On press, the camera ray selects a
 * character marked as player. On release, the selection is sent toward a clicked character of the
 * other side, or toward the clicked world point. The player field keeps the selection between
 * frames.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMotion2D;

public class BattleInputManager : MonoBehaviour {
	
	public BattleCharacterController player;
	public Camera2D gameCamera;
	

	void LateUpdate () {
		if (Input.GetMouseButtonDown(0)) {
			//如何选中角色
			Ray ray = gameCamera.camera.ScreenPointToRay(Input.mousePosition);	
			// RaycastAll is used so that overlapping characters can all be candidates.
			RaycastHit[] result = Physics.RaycastAll(ray,10000);
			if (result.Length > 0) {
				List<BattleCharacterController> candidates = new List<BattleCharacterController>();
				foreach (var item in result) {
					var controller = item.transform.GetComponent<BattleCharacterController>();
					if (controller != null && controller.characterData.isPlayer) {
						candidates.Add(controller);
					}
				}
				if (candidates.Count > 0) {
					var select = candidates[0];
					// The candidate with the lowest world y wins; for example, hits at y=120 and
					// y=80 select the one at 80.
					foreach (var item in candidates) {
						if (item.transform.position.y < select.transform.position.y) {
							select = item;
						}
					}
					if (player != null) {
						player.Unselect();
					}
					player = select;
					player.Select();
				}
			}
		}
		if (Input.GetMouseButtonUp(0) && player != null) {
			//检查鼠标在屏幕可见范围
			Rect rect = new Rect();
			rect.width = Screen.width;
			rect.height = Screen.height;
			rect.x = 0;
			rect.y = 0;
			// A release outside the screen rectangle issues no order.
			if (!rect.Contains(Input.mousePosition)) {
				return;
			}
			Ray ray = gameCamera.camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit info;
			if (Physics.Raycast(ray,out info,10000)) {
				var controller = info.transform.GetComponent<BattleCharacterController>();
				// Only a character whose isPlayer differs from the selection's becomes a target. A
				// hit on a same-side character, or on a collider with no controller, issues no
				// order.
				if (controller != null && controller.characterData.isPlayer != player.characterData.isPlayer) {
					BattleCharacterController.MoveTarget target = new BattleCharacterController.MoveTarget(controller);
					player.Move(target);
				}
			}
			else {
				//移动到指定位置
				var targetPosition = gameCamera.camera.ScreenToWorldPoint(Input.mousePosition);
				BattleCharacterController.MoveTarget target = new BattleCharacterController.MoveTarget(targetPosition);
				player.Move(target);
			}
			
		}
	}
}

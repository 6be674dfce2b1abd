/*
 * Turns left-mouse presses and releases over this object's 2D collider into TouchDownDelegate and
 * TouchUpDelegate events that carry the world position, and ignores input aimed at UI.
 */
using UnityEngine;

namespace TouchInput {
	public class TouchView2D : MonoBehaviour {
		
		public delegate void TouchDownHandler(TouchView2D target, Vector3 touchPosition);
		public event TouchDownHandler TouchDownDelegate = delegate(TouchView2D target, Vector3 touchPosition) {};
		
		public delegate void TouchUpHandler(TouchView2D target, Vector3 touchPosition);
		public event TouchUpHandler TouchUpDelegate = delegate(TouchView2D target, Vector3 touchPosition) {};
		
		
		// Update is called once per frame
		protected virtual void Update () {
			// Any pointer or touch over a UI element suppresses board input for the whole frame;
			// EventSystem.current must exist, or this line throws a NullReferenceException.
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
				return;
			}
			
			foreach (var touch in Input.touches) {
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
					return;
				}
			}
			if (Input.GetKeyDown(KeyCode.Mouse0) && Input.GetMouseButtonDown(0))
			{
				Debug.Log ("RealTouchDown");
			}

			// Down and up are checked on separate frames, and each needs the raycast to hit this
			// object, so a release away from the object fires no TouchUp.
			if (Input.GetKeyDown(KeyCode.Mouse0) && Input.GetMouseButtonDown(0) && checkMouseHit()) {
				Debug.Log ("TouchDown");
				TouchDown (GetTouchPosition());
			}else if (Input.GetKeyUp(KeyCode.Mouse0) && Input.GetMouseButtonUp(0) && checkMouseHit()) {
				TouchUp (GetTouchPosition());
			}
		}

		public Vector3 GetTouchPosition()
		{
			// Keeps the object's own z, so the position lies in its plane rather than at the
			// camera's depth.
			return new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, gameObject.transform.position.z);
		}

		private bool checkMouseHit() {
			GameObject hitObject = ClickSelect ();
			if (hitObject && hitObject.transform == this.transform) {
				return true;
			}
			return false;
		}

		private GameObject ClickSelect() {
			Vector2 v2 = new Vector2 (Camera.main.ScreenToWorldPoint (Input.mousePosition).x, Camera.main.ScreenToWorldPoint (Input.mousePosition).y);
			// Only the first collider at the mouse's world point counts; checkMouseHit then
			// requires it to be this object's own transform, so a hit on a child collider does not
			// count.
			RaycastHit2D hit = Physics2D.Raycast (v2, Camera.main.transform.forward);
			if (hit) {
				return hit.transform.gameObject;		
			}
			
			return null;
		}
		
		protected virtual void  TouchDown (Vector3 touchPosition) {
			TouchDownDelegate(this, touchPosition);
		}
		
		protected virtual void  TouchUp (Vector3 touchPosition) {
			TouchUpDelegate(this, touchPosition);
		}
	}
}

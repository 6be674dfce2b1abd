/// <summary>
/// TouchView class
/// Add to your GameObject (include Collider) and super your class to this TouchView class
/// </summary>

using UnityEngine;

namespace TouchInput {
	/// <summary>
	/// Base for 3D touch targets: each frame it fires TouchDownDelegate or TouchUpDelegate when the
	/// left mouse button is pressed or released while the first physics hit under the pointer is
	/// this GameObject, and it skips frames where the pointer is over UI.
	/// </summary>
	public class TouchView : MonoBehaviour {
		
		public delegate void TouchDownHandler(TouchView target, Vector3 touchPosition);
		public event TouchDownHandler TouchDownDelegate = delegate(TouchView target, Vector3 touchPosition) {};
		
		public delegate void TouchUpHandler(TouchView target, Vector3 touchPosition);
		public event TouchUpHandler TouchUpDelegate = delegate(TouchView target, Vector3 touchPosition) {};

		
		// Update is called once per frame
		protected virtual void Update () {
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
				return;
			}

			foreach (var touch in Input.touches) {
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
					return;
				}
			}
			


			// Unlike TouchView2D, the position passed on is the raw screen position from
			// Input.mousePosition, not a world point.
			if (Input.GetMouseButtonDown(0) && HitTest(Input.mousePosition)) {
				TouchDown(Input.mousePosition);
			}else if (Input.GetMouseButtonUp(0) && HitTest(Input.mousePosition)) {
				TouchUp(Input.mousePosition);
			}
		}
		
		public bool HitTest(Vector3 vector3)
		{
			// If the ray hits nothing, hit keeps its default with a null transform, so the test
			// returns false; a collider on a child object also fails the equality check.
			RaycastHit hit = new RaycastHit();
			Physics.Raycast(Camera.main.ScreenPointToRay(vector3), out hit);
			if(hit.transform && hit.transform.gameObject==this.gameObject){
				return true;
			}
			
			return false;
		}

		protected virtual void  TouchDown (Vector3 touchPosition) {
			TouchDownDelegate(this, touchPosition);
		}

		protected virtual void  TouchUp (Vector3 touchPosition) {
			TouchUpDelegate(this, touchPosition);
		}
	}
}

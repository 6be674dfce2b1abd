// Stand-in for the Unity engine (UnityEngine): an orthographic camera and the two ray casts the touch scripts use.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : MonoBehaviour
	{
		/// <summary>
		/// This stub gives the first Camera found, whatever its tag, unlike Unity, which gives the
		/// first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(); } }

		// Screen point (x, y) is the point x along the camera's right and y along its up.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * position;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y)), transform.forward);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public struct RaycastHit2D
	{
		public Transform transform;
		public static implicit operator bool(RaycastHit2D hit) { return hit.transform != null; }
	}

	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	public class BoxCollider2D : Component
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public static class Physics
	{
		// The nearest active box that the ray crosses.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				Vector3 center = box.transform.position;
				// Boxes are tested here as aligned with the world axes, so a box's rotation is
				// ignored, unlike Unity, which tests the rotated box.
				Vector3 half = Vector3.Scale(box.size, box.transform.localScale) * 0.5f;
				float[] o = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
				float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] h = { half.x, half.y, half.z };
				float near = 0f, far = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(d[i]) < 1e-6f)
					{
						if (Math.Abs(o[i]) > h[i]) far = -1f;
						continue;
					}
					float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < nearest)
				{
					nearest = near;
					hit.transform = box.transform;
				}
			}
			return hit.transform != null;
		}
	}

	public static class Physics2D
	{
		// The active 2D box that holds the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
			{
				Vector3 center = box.transform.position;
				Vector3 scale = box.transform.localScale;
				if (Math.Abs(origin.x - center.x) <= box.size.x * scale.x / 2f && Math.Abs(origin.y - center.y) <= box.size.y * scale.y / 2f)
				{
					hit.transform = box.transform;
				}
			}
			return hit;
		}
	}
}

// Stand-in for Unity's Camera and Screen: a perspective projection between the screen and the world
// (no rendering). Camera.main is the first enabled camera on an active object tagged "MainCamera".
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		public static Camera main
		{
			get
			{
				return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
			}
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The camera-space direction (z = 1) through a viewport point (0..1 on both axes).
		Vector3 ViewDirection(float vx, float vy)
		{
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((vx * 2f - 1f) * tan * aspect, (vy * 2f - 1f) * tan, 1f);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (ViewDirection(position.x, position.y) * position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			return ViewportToWorldPoint(new Vector3(v.x, v.y, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = local.z == 0f ? 1e-6f : local.z;
			return new Vector3((local.x / (z * tan * aspect) + 1f) * 0.5f, (local.y / (z * tan) + 1f) * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}
}

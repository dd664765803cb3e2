// Stand-in for UnityEngine.Camera: orthographic conversion between screen and world points, along the camera's
// own axes (a camera turned to look down maps the screen's up to the world's z).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Returns any camera in this stub; Unity returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float aspect => (float)pixelWidth / pixelHeight;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public Color backgroundColor { get; set; } = Color.black;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Always an orthographic mapping in this stub: the orthographic flag and fieldOfView
			// are ignored, whereas Unity uses a perspective projection when orthographic is false.
			float unitsPerPixel = 2f * orthographicSize / pixelHeight;
			var t = transform;
			return t.position + t.right * ((p.x - pixelWidth / 2f) * unitsPerPixel) + t.up * ((p.y - pixelHeight / 2f) * unitsPerPixel) + t.forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float pixelsPerUnit = pixelHeight / (2f * orthographicSize);
			var t = transform;
			var d = p - t.position;
			return new Vector3(pixelWidth / 2f + Vector3.Dot(d, t.right) * pixelsPerUnit, pixelHeight / 2f + Vector3.Dot(d, t.up) * pixelsPerUnit, Vector3.Dot(d, t.forward));
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z)); }

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}
}

// Stand-in for the engine: cameras keep their settings and render nothing, but project and unproject
// points with real perspective math (looking down +Z from the transform, screen y up from the bottom).
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public sealed class Camera : Behaviour
	{
		[SerializeField] float mFieldOfView = 60f;
		[SerializeField] float mNearClipPlane = 0.3f;
		[SerializeField] float mFarClipPlane = 1000f;
		[SerializeField] int mCullingMask = -1;
		[SerializeField] CameraClearFlags mClearFlags = CameraClearFlags.Skybox;
		[SerializeField] Color mBackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		[SerializeField] float[] mLayerCullDistances = new float[32];
		RenderTexture mTargetTexture;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					if (go == null || !go.activeInHierarchy) continue;
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled) return camera;
				}
				return null;
			}
		}

		public float fieldOfView { get => mFieldOfView; set => mFieldOfView = value; }
		public float nearClipPlane { get => mNearClipPlane; set => mNearClipPlane = value; }
		public float farClipPlane { get => mFarClipPlane; set => mFarClipPlane = value; }
		public int cullingMask { get => mCullingMask; set => mCullingMask = value; }
		public CameraClearFlags clearFlags { get => mClearFlags; set => mClearFlags = value; }
		public Color backgroundColor { get => mBackgroundColor; set => mBackgroundColor = value; }
		// Per layer, 0 meaning the far clip plane.
		public float[] layerCullDistances { get => (float[])mLayerCullDistances.Clone(); set => mLayerCullDistances = (float[])value.Clone(); }
		public RenderTexture targetTexture { get => mTargetTexture; set => mTargetTexture = value; }

		// The camera draws to the whole of its target: the render texture, or the screen.
		internal Rect pixelRect => mTargetTexture != null ? new Rect(0f, 0f, mTargetTexture.width, mTargetTexture.height) : new Rect(0f, 0f, Screen.width, Screen.height);
		float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

		// Nothing is drawn: the target texture keeps what it had.
		public void Render() { }

		float tanHalfFov => Mathf.Tan(mFieldOfView * 0.5f * Mathf.Deg2Rad);

		internal Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = tanHalfFov;
			return new Vector3(0.5f + 0.5f * v.x / (v.z * t * aspect), 0.5f + 0.5f * v.y / (v.z * t), v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float t = tanHalfFov;
			Vector3 v = new Vector3((position.x - 0.5f) * 2f * position.z * t * aspect, (position.y - 0.5f) * 2f * position.z * t, position.z);
			return transform.position + transform.rotation * v;
		}
		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		// Rays start on the near plane and point away from the camera's position.
		Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, mNearClipPlane));
			return new Ray(origin, (origin - transform.position).normalized);
		}
		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
	}
}

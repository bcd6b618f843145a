// Stand-in for the Unity engine (UnityEngine): Camera, with real projections; rendering draws nothing.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}

	public class Camera : Behaviour
	{
		private static Camera currentCamera;

		private float fieldOfViewValue = 60f;
		private float nearClipPlaneValue = 0.3f;
		private float farClipPlaneValue = 1000f;
		private bool orthographicValue;
		private float orthographicSizeValue = 5f;
		private bool aspectSet;
		private float aspectValue;
		private float depthValue;
		private Rect rectValue = new Rect(0f, 0f, 1f, 1f);
		private int cullingMaskValue = -1;
		private CameraClearFlags clearFlagsValue = CameraClearFlags.Skybox;
		private Color backgroundColorValue = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		private RenderTexture targetTextureValue;
		private DepthTextureMode depthTextureModeValue;
		private bool projectionMatrixSet;
		private Matrix4x4 projectionMatrixValue;
		private bool worldToCameraMatrixSet;
		private Matrix4x4 worldToCameraMatrixValue;
		private Shader replacementShader;
		private string replacementTag;
		private bool rendering;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		/// <summary>The camera whose Render() is running, else null.</summary>
		public static Camera current { get { return currentCamera; } }

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get { return fieldOfViewValue; } set { fieldOfViewValue = value; } }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get { return nearClipPlaneValue; } set { nearClipPlaneValue = value; } }
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float farClipPlane { get { return farClipPlaneValue; } set { farClipPlaneValue = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public bool orthographic { get { return orthographicValue; } set { orthographicValue = value; } }
		/// <summary>Half the height of the view of an orthographic camera, in world units.</summary>
		public float orthographicSize { get { return orthographicSizeValue; } set { orthographicSizeValue = value; } }

		/// <summary>Width over height of the viewport, unless set.</summary>
		public float aspect
		{
			get { return aspectSet ? aspectValue : PixelWidth() * rectValue.width / (PixelHeight() * rectValue.height); }
			set
			{
				aspectValue = value;
				aspectSet = true;
			}
		}

		public float depth { get { return depthValue; } set { depthValue = value; } }
		/// <summary>The viewport in normalized coordinates (0..1) of the screen or target texture.</summary>
		public Rect rect { get { return rectValue; } set { rectValue = value; } }

		/// <summary>The viewport in pixels.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = PixelWidth();
				float h = PixelHeight();
				return new Rect(rectValue.x * w, rectValue.y * h, rectValue.width * w, rectValue.height * h);
			}
			set
			{
				float w = PixelWidth();
				float h = PixelHeight();
				rectValue = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public int cullingMask { get { return cullingMaskValue; } set { cullingMaskValue = value; } }
		public CameraClearFlags clearFlags { get { return clearFlagsValue; } set { clearFlagsValue = value; } }
		public Color backgroundColor { get { return backgroundColorValue; } set { backgroundColorValue = value; } }
		public RenderTexture targetTexture { get { return targetTextureValue; } set { targetTextureValue = value; } }
		public DepthTextureMode depthTextureMode { get { return depthTextureModeValue; } set { depthTextureModeValue = value; } }

		/// <summary>The perspective (or orthographic) projection of the fields, unless set.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (projectionMatrixSet)
				{
					return projectionMatrixValue;
				}
				if (orthographicValue)
				{
					float h = orthographicSizeValue;
					return Matrix4x4.Ortho(-h * aspect, h * aspect, -h, h, nearClipPlaneValue, farClipPlaneValue);
				}
				return Matrix4x4.Perspective(fieldOfViewValue, aspect, nearClipPlaneValue, farClipPlaneValue);
			}
			set
			{
				projectionMatrixValue = value;
				projectionMatrixSet = true;
			}
		}

		/// <summary>From the transform (position and rotation), unless set; the camera looks down −z in camera space.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				if (worldToCameraMatrixSet)
				{
					return worldToCameraMatrixValue;
				}
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
			set
			{
				worldToCameraMatrixValue = value;
				worldToCameraMatrixSet = true;
			}
		}

		public float GetScreenWidth()
		{
			return Screen.width;
		}

		public float GetScreenHeight()
		{
			return Screen.height;
		}

		/// <summary>
		/// Draws nothing. Sends OnPreCull and OnPreRender to the camera's object, OnWillRenderObject to
		/// the objects of the enabled renderers in the culling mask, then OnPostRender, then
		/// OnRenderImage(source, destination) to each enabled script of the camera that has it, with
		/// current set to this camera: each effect gets the image so far and writes the next one, the
		/// last one writes the target texture (null: the screen). A camera already rendering is not
		/// rendered again.
		/// </summary>
		public void Render()
		{
			if (rendering)
			{
				return;
			}
			rendering = true;
			Camera previous = currentCamera;
			currentCamera = this;
			gameObject.SendMessage("OnPreCull", null, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnPreRender", null, SendMessageOptions.DontRequireReceiver);
			foreach (Object o in Object.FindObjectsOfType(typeof(Renderer)))
			{
				Renderer r = (Renderer)o;
				if (r.enabled && ((1 << r.gameObject.layer) & cullingMaskValue) != 0)
				{
					r.gameObject.SendMessage("OnWillRenderObject", null, SendMessageOptions.DontRequireReceiver);
				}
			}
			if (targetTextureValue != null)
			{
				targetTextureValue.MarkCreated();
			}
			gameObject.SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
			RenderImageEffects();
			currentCamera = previous;
			rendering = false;
		}

		private void RenderImageEffects()
		{
			var effects = new System.Collections.Generic.List<MonoBehaviour>();
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
			{
				if (script.enabled && Messages.Find(script.GetType(), "OnRenderImage", 2) != null)
				{
					effects.Add(script);
				}
			}
			if (effects.Count == 0)
			{
				return;
			}
			RenderTexture source = new RenderTexture((int)PixelWidth(), (int)PixelHeight(), 24);
			source.Create();
			for (int i = 0; i < effects.Count; i++)
			{
				RenderTexture destination = i == effects.Count - 1 ? targetTextureValue : new RenderTexture(source.width, source.height, 24);
				Messages.Invoke(effects[i], Messages.Find(effects[i].GetType(), "OnRenderImage", 2), new object[] { source, destination });
				source = destination;
			}
		}

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			replacementShader = shader;
			this.replacementTag = replacementTag;
		}

		/// <summary>Screen position in pixels; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			Rect r = pixelRect;
			return new Vector3(
				r.x + (clip.x / clip.w + 1f) * 0.5f * r.width,
				r.y + (clip.y / clip.w + 1f) * 0.5f * r.height,
				-v.z);
		}

		/// <summary>The world point at screen position (x, y) and distance z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float x = (position.x - r.x) / r.width * 2f - 1f;
			float y = (position.y - r.y) / r.height * 2f - 1f;
			Matrix4x4 inverse = projectionMatrix.inverse;
			Vector3 a = Unproject(inverse, x, y, -1f);
			Vector3 b = Unproject(inverse, x, y, 1f);
			float t = (-position.z - a.z) / (b.z - a.z);
			return worldToCameraMatrix.inverse.MultiplyPoint(a + (b - a) * t);
		}

		/// <summary>The ray from the near plane through the screen position.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlaneValue));
			Vector3 further = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlaneValue + 1f));
			return new Ray(start, further - start);
		}

		private static Vector3 Unproject(Matrix4x4 inverseProjection, float x, float y, float z)
		{
			Vector4 p = inverseProjection * new Vector4(x, y, z, 1f);
			return new Vector3(p.x / p.w, p.y / p.w, p.z / p.w);
		}

		private float PixelWidth()
		{
			return targetTextureValue != null ? targetTextureValue.width : Screen.width;
		}

		private float PixelHeight()
		{
			return targetTextureValue != null ? targetTextureValue.height : Screen.height;
		}
	}
}

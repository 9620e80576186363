// Stand-in for the Unity engine (UnityEngine): Camera, orthographic and perspective, with the screen
// and world point conversions that input and layout rest on. Rendering itself does nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public RenderTexture targetTexture;
		private float m_fAspect = -1f;

		public float aspect { get { return m_fAspect > 0f ? m_fAspect : (float)Screen.width / Screen.height; } set { m_fAspect = value; } }
		public void ResetAspect() { m_fAspect = -1f; }
		public void Render() { }

		// The camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject coObject in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera coCamera = coObject.GetComponent<Camera>();
					if (coCamera != null && coCamera.enabled)
						return coCamera;
				}
				return null;
			}
		}

		// The point at the given depth in front of the camera, in its local space.
		private Vector3 LocalPoint(Vector3 _Screen, float _Depth)
		{
			float fX = _Screen.x / Screen.width * 2f - 1f;
			float fY = _Screen.y / Screen.height * 2f - 1f;
			float fHalfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * _Depth;
			return new Vector3(fX * fHalfHeight * aspect, fY * fHalfHeight, _Depth);
		}

		public Vector3 ScreenToWorldPoint(Vector3 _Screen) { return transform.position + transform.rotation * LocalPoint(_Screen, _Screen.z); }

		public Ray ScreenPointToRay(Vector3 _Screen)
		{
			Vector3 vOrigin = ScreenToWorldPoint(new Vector3(_Screen.x, _Screen.y, nearClipPlane));
			Vector3 vDirection = orthographic ? transform.forward : vOrigin - transform.position;
			return new Ray(vOrigin, vDirection);
		}

		public Vector3 WorldToScreenPoint(Vector3 _World)
		{
			Vector3 vLocal = Quaternion.Inverse(transform.rotation) * (_World - transform.position);
			float fHalfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * vLocal.z;
			if (fHalfHeight == 0f)
				fHalfHeight = 1e-6f;
			return new Vector3((vLocal.x / (fHalfHeight * aspect) + 1f) * 0.5f * Screen.width, (vLocal.y / fHalfHeight + 1f) * 0.5f * Screen.height, vLocal.z);
		}
	}
}

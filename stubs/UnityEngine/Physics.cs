// Stand-in for the Unity engine (UnityEngine): box colliders, ray casts with layer masks and the
// trigger enter and exit messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		private bool m_bEnabled = true;
		public bool isTrigger;

		public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray _Ray, out RaycastHit _Hit, float _Distance)
		{
			_Hit = new RaycastHit();
			float fDistance;
			Vector3 vNormal;
			if (!m_bEnabled || !gameObject.activeInHierarchy || !Intersect(_Ray, out fDistance, out vNormal) || fDistance > _Distance)
				return false;
			_Hit.collider = this;
			_Hit.distance = fDistance;
			_Hit.point = _Ray.GetPoint(fDistance);
			_Hit.normal = vNormal;
			return true;
		}

		internal virtual bool Intersect(Ray _Ray, out float _Distance, out Vector3 _Normal)
		{
			_Distance = 0f;
			_Normal = Vector3.zero;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Bounds coBounds = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 vCorner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					coBounds.Encapsulate(transform.TransformPoint(center + Vector3.Scale(vCorner, size)));
				}
				return coBounds;
			}
		}

		// Slab test in the box's local space; the distance stays in world units since the map is linear.
		internal override bool Intersect(Ray _Ray, out float _Distance, out Vector3 _Normal)
		{
			_Distance = 0f;
			_Normal = Vector3.zero;
			Vector3 vScale = transform.lossyScale;
			if (vScale.x == 0f || vScale.y == 0f || vScale.z == 0f)
				return false;
			Vector3 vOrigin = transform.InverseTransformPoint(_Ray.origin) - center;
			Vector3 vDirection = transform.InverseTransformPoint(_Ray.origin + _Ray.direction) - center - vOrigin;
			float fNear = float.NegativeInfinity, fFar = float.PositiveInfinity;
			int nAxis = 0;
			for (int i = 0; i < 3; i++)
			{
				float fHalf = Mathf.Abs(size[i]) * 0.5f;
				if (Mathf.Abs(vDirection[i]) < 1e-9f)
				{
					if (vOrigin[i] < -fHalf || vOrigin[i] > fHalf)
						return false;
					continue;
				}
				float fT1 = (-fHalf - vOrigin[i]) / vDirection[i];
				float fT2 = (fHalf - vOrigin[i]) / vDirection[i];
				if (fT1 > fT2)
				{
					float fSwap = fT1;
					fT1 = fT2;
					fT2 = fSwap;
				}
				if (fT1 > fNear)
				{
					fNear = fT1;
					nAxis = i;
				}
				fFar = Mathf.Min(fFar, fT2);
				if (fNear > fFar || fFar < 0f)
					return false;
			}
			// A ray that starts inside the box hits it here at distance 0, whereas Unity's ray
			// casts do not report a collider that contains the ray's origin.
			_Distance = Mathf.Max(fNear, 0f);
			Vector3 vLocalNormal = Vector3.zero;
			vLocalNormal[nAxis] = vDirection[nAxis] > 0 ? -1f : 1f;
			_Normal = transform.TransformDirection(vLocalNormal);
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		private static HashSet<KeyValuePair<Collider, Collider>> ms_vOverlaps = new HashSet<KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Ray _Ray, out RaycastHit _Hit, float _Distance) { return Raycast(_Ray, out _Hit, _Distance, DefaultRaycastLayers); }

		// The nearest hit among the enabled colliders on the mask's layers.
		public static bool Raycast(Ray _Ray, out RaycastHit _Hit, float _Distance, int _LayerMask)
		{
			_Hit = new RaycastHit();
			bool bFound = false;
			foreach (Collider coCollider in Colliders())
			{
				RaycastHit coHit;
				if ((_LayerMask & (1 << coCollider.gameObject.layer)) == 0 || !coCollider.Raycast(_Ray, out coHit, _Distance))
					continue;
				if (!bFound || coHit.distance < _Hit.distance)
					_Hit = coHit;
				bFound = true;
			}
			return bFound;
		}

		private static List<Collider> Colliders()
		{
			List<Collider> vColliders = new List<Collider>();
			foreach (GameObject coObject in Driver.SceneObjects())
				if (coObject.activeInHierarchy)
					foreach (Component coComponent in coObject.m_vComponents)
						if (coComponent is Collider && ((Collider)coComponent).enabled && !coComponent.m_bDestroyed)
							vColliders.Add((Collider)coComponent);
			return vColliders;
		}

		// Sends OnTriggerEnter and OnTriggerExit to both objects when a trigger starts or stops
		// overlapping another collider.
		internal static void UpdateTriggers()
		{
			List<Collider> vColliders = Colliders();
			HashSet<KeyValuePair<Collider, Collider>> vNow = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider coTrigger in vColliders)
			{
				if (!coTrigger.isTrigger)
					continue;
				// Overlap is tested on world-space bounding boxes and needs no Rigidbody, unlike
				// Unity, which tests the real shapes and sends trigger messages only when one of
				// the pair has a Rigidbody.
				foreach (Collider coOther in vColliders)
					if (coOther != coTrigger && coOther.gameObject != coTrigger.gameObject && coTrigger.bounds.Intersects(coOther.bounds))
						vNow.Add(new KeyValuePair<Collider, Collider>(coTrigger, coOther));
			}
			foreach (KeyValuePair<Collider, Collider> pPair in vNow)
				if (!ms_vOverlaps.Contains(pPair))
					Notify(pPair, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pPair in ms_vOverlaps)
				if (!vNow.Contains(pPair) && pPair.Key && pPair.Value)
					Notify(pPair, "OnTriggerExit");
			ms_vOverlaps = vNow;
		}
		private static void Notify(KeyValuePair<Collider, Collider> _Pair, string _Method)
		{
			Driver.Send(_Pair.Key.gameObject, _Method, _Pair.Value);
			if (!_Pair.Value.isTrigger)
				Driver.Send(_Pair.Value.gameObject, _Method, _Pair.Key);
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): asset bundles. No real bundle format exists here:
// a bundle's bytes carry a header and an id that names a bundle registered in this process, so
// bytes written to a file or served over http read back to the same assets.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private const string HEADER = "UnityStandInBundle:";

		private static Dictionary<int, AssetBundle> ms_vRegistry = new Dictionary<int, AssetBundle>();
		private static int ms_nNextID = 1;

		private int m_nID;
		private Object[] m_vAssets;
		private bool m_bUnloaded;

		private AssetBundle(string _Name, int _ID, Object[] _Assets)
		{
			name = _Name;
			m_nID = _ID;
			m_vAssets = _Assets;
		}

		// Registers a bundle of the given assets (a driver and tests' helper).
		public static AssetBundle Create(string _Name, params Object[] _Assets)
		{
			lock (ms_vRegistry)
			{
				AssetBundle coBundle = new AssetBundle(_Name, ms_nNextID++, (Object[])(_Assets ?? new Object[0]).Clone());
				ms_vRegistry[coBundle.m_nID] = coBundle;
				return coBundle;
			}
		}

		// The bundle's bytes, as a server or a file holds them.
		public byte[] ToBytes() { return Encoding.UTF8.GetBytes(HEADER + m_nID + ":" + name); }

		// Reads bytes back to a bundle over the registered assets; null when they name none.
		internal static AssetBundle FromBytes(byte[] _Bytes)
		{
			if (_Bytes == null || _Bytes.Length <= HEADER.Length)
				return null;
			string sText = Encoding.UTF8.GetString(_Bytes);
			if (!sText.StartsWith(HEADER, StringComparison.Ordinal))
				return null;
			string[] vParts = sText.Substring(HEADER.Length).Split(new char[] { ':' }, 2);
			int nID;
			AssetBundle coRegistered;
			lock (ms_vRegistry)
				if (!int.TryParse(vParts[0], out nID) || !ms_vRegistry.TryGetValue(nID, out coRegistered))
					return null;
			return new AssetBundle(coRegistered.name, nID, coRegistered.m_vAssets);
		}

		public bool Contains(string _Name) { return Load(_Name) != null; }

		public Object Load(string _Name) { return Load(_Name, typeof(Object)); }
		public Object Load(string _Name, Type _Type)
		{
			if (m_bUnloaded)
				return null;
			foreach (Object coAsset in m_vAssets)
				if (coAsset != null && coAsset.name == _Name && _Type.IsInstanceOfType(coAsset))
					return coAsset;
			return null;
		}

		// Frees the bundle; with true the assets loaded from it are destroyed too.
		public void Unload(bool _UnloadAllLoadedObjects)
		{
			if (m_bUnloaded)
				return;
			m_bUnloaded = true;
			if (_UnloadAllLoadedObjects)
				foreach (Object coAsset in m_vAssets)
					if (coAsset != null)
						DestroyImmediate(coAsset);
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): rendering, text, GUI, gizmos and particles. These hold
// the data the game sets and reads back (material colours and offsets, mesh arrays, text); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	// SHADER.
	public sealed class Shader : Object
	{
		private static Dictionary<string, Shader> ms_vShaders = new Dictionary<string, Shader>();

		private Shader() { }

		// Returns the one shader object kept under this name.
		public static Shader Find(string _Name)
		{
			Shader coShader;
			if (_Name == null)
				return null;
			// Any non-null name gets a shader, and it is made on first request. Unity's
			// Shader.Find returns null for a name it does not know, so a misspelt shader name
			// never shows up as null in this stub.
			if (!ms_vShaders.TryGetValue(_Name, out coShader) || coShader == null)
			{
				coShader = new Shader();
				coShader.name = _Name;
				ms_vShaders[_Name] = coShader;
			}
			return coShader;
		}
	}

	// MATERIAL.
	public class Material : Object
	{
		private Shader m_Shader;
		private Dictionary<string, Color> m_vColors = new Dictionary<string, Color>();
		private Dictionary<string, Texture> m_vTextures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_vOffsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> m_vScales = new Dictionary<string, Vector2>();
		private Dictionary<string, float> m_vFloats = new Dictionary<string, float>();

		private Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader _Shader) { m_Shader = _Shader; name = _Shader == null ? "" : _Shader.name; }
		public Material(Material _Source)
		{
			m_Shader = _Source.m_Shader;
			name = _Source.name;
			m_vColors = new Dictionary<string, Color>(_Source.m_vColors);
			m_vTextures = new Dictionary<string, Texture>(_Source.m_vTextures);
			m_vOffsets = new Dictionary<string, Vector2>(_Source.m_vOffsets);
			m_vScales = new Dictionary<string, Vector2>(_Source.m_vScales);
			m_vFloats = new Dictionary<string, float>(_Source.m_vFloats);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		// Stores each value under its property name; unset colours read as white, unset scales as one.
		public Color GetColor(string _Name) { Color vColor; return m_vColors.TryGetValue(_Name, out vColor) ? vColor : Color.white; }
		public void SetColor(string _Name, Color _Color) { m_vColors[_Name] = _Color; }
		public Texture GetTexture(string _Name) { Texture coTexture; return m_vTextures.TryGetValue(_Name, out coTexture) ? coTexture : null; }
		public void SetTexture(string _Name, Texture _Texture) { m_vTextures[_Name] = _Texture; }
		public Vector2 GetTextureOffset(string _Name) { Vector2 vOffset; return m_vOffsets.TryGetValue(_Name, out vOffset) ? vOffset : Vector2.zero; }
		public void SetTextureOffset(string _Name, Vector2 _Offset) { m_vOffsets[_Name] = _Offset; }
		public float GetFloat(string _Name) { float fValue; return m_vFloats.TryGetValue(_Name, out fValue) ? fValue : 0f; }
		public void SetFloat(string _Name, float _Value) { m_vFloats[_Name] = _Value; }

	}

	// RENDERERS.
	public class Renderer : Component
	{
		private bool m_bEnabled = true;
		private Material m_SharedMaterial;
		[NonSerialized] private Material m_InstanceMaterial;

		public int sortingLayerID;
		public int sortingOrder;

		public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }

		// The first read copies the shared material into this renderer's own instance, which then
		// becomes the shared material too.
		public Material material
		{
			get
			{
				if (m_InstanceMaterial == null || m_SharedMaterial != m_InstanceMaterial)
				{
					m_InstanceMaterial = m_SharedMaterial == null ? new Material(Shader.Find("Diffuse")) : new Material(m_SharedMaterial);
					m_InstanceMaterial.name = (m_SharedMaterial == null ? "Default-Diffuse" : m_SharedMaterial.name) + " (Instance)";
					m_SharedMaterial = m_InstanceMaterial;
				}
				return m_InstanceMaterial;
			}
			set { m_InstanceMaterial = value; m_SharedMaterial = value; }
		}

		// World box of the mesh bounds (or a unit box) through the transform, rotation included.
		public Bounds bounds
		{
			get
			{
				MeshFilter coFilter = GetComponent<MeshFilter>();
				Bounds vLocal = coFilter != null && coFilter.sharedMesh != null ? coFilter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 vMin = vLocal.min, vMax = vLocal.max;
				Bounds vWorld = new Bounds(transform.TransformPoint(vMin), Vector3.zero);
				for (int i = 1; i < 8; ++i)
					vWorld.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? vMax.x : vMin.x, (i & 2) != 0 ? vMax.y : vMin.y, (i & 4) != 0 ? vMax.z : vMin.z)));
				return vWorld;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		private Mesh m_SharedMesh;
		[NonSerialized] private Mesh m_InstanceMesh;

		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }

		// The first read copies the shared mesh into this filter's own instance.
		public Mesh mesh
		{
			get
			{
				if (m_InstanceMesh == null || m_SharedMesh != m_InstanceMesh)
				{
					m_InstanceMesh = m_SharedMesh == null ? new Mesh() : m_SharedMesh.Copy();
					if (m_SharedMesh != null)
						m_InstanceMesh.name = m_SharedMesh.name + " Instance";
					m_SharedMesh = m_InstanceMesh;
				}
				return m_InstanceMesh;
			}
			set { m_InstanceMesh = value; m_SharedMesh = value; }
		}
	}

	// MESH.
	public sealed class Mesh : Object
	{
		private Vector3[] m_vVertices = new Vector3[0];
		private Vector3[] m_vNormals = new Vector3[0];
		private Vector2[] m_vUV = new Vector2[0];
		private Vector2[] m_vUV2 = new Vector2[0];
		private Color[] m_vColors = new Color[0];
		private List<int[]> m_vSubMeshes = new List<int[]> { new int[0] };
		private Bounds m_vBounds;

		public Mesh() { }

		internal Mesh Copy()
		{
			Mesh coCopy = new Mesh();
			coCopy.name = name;
			coCopy.m_vVertices = m_vVertices; coCopy.m_vNormals = m_vNormals;
			coCopy.m_vUV = m_vUV; coCopy.m_vUV2 = m_vUV2; coCopy.m_vColors = m_vColors;
			coCopy.m_vSubMeshes = new List<int[]>(m_vSubMeshes);
			coCopy.m_vBounds = m_vBounds;
			return coCopy;
		}

		// Arrays are copied on the way in and out, as in Unity.
		private static T[] Dup<T>(T[] _Array) { return _Array == null ? new T[0] : (T[])_Array.Clone(); }

		public Vector3[] vertices { get { return Dup(m_vVertices); } set { m_vVertices = Dup(value); } }
		public Vector3[] normals { get { return Dup(m_vNormals); } set { m_vNormals = Dup(value); } }
		public Vector2[] uv { get { return Dup(m_vUV); } set { m_vUV = Dup(value); } }
		public Vector2[] uv1 { get { return Dup(m_vUV2); } set { m_vUV2 = Dup(value); } }
		public Color[] colors { get { return Dup(m_vColors); } set { m_vColors = Dup(value); } }
		public int vertexCount { get { return m_vVertices.Length; } }
		public Bounds bounds { get { return m_vBounds; } set { m_vBounds = value; } }

		public int subMeshCount
		{
			get { return m_vSubMeshes.Count; }
			set
			{
				while (m_vSubMeshes.Count < value)
					m_vSubMeshes.Add(new int[0]);
				if (value >= 0 && m_vSubMeshes.Count > value)
					m_vSubMeshes.RemoveRange(value, m_vSubMeshes.Count - value);
			}
		}

		// All submeshes' triangles together; setting them makes a single submesh.
		public int[] triangles
		{
			get
			{
				List<int> vAll = new List<int>();
				foreach (int[] vTriangles in m_vSubMeshes)
					vAll.AddRange(vTriangles);
				return vAll.ToArray();
			}
			// This setter and SetTriangles store any array as given. Unity rejects, with a logged
			// error, an index array whose length is not a multiple of three or whose indices point
			// past the vertex array.
			set { m_vSubMeshes = new List<int[]> { Dup(value) }; }
		}

		public void SetTriangles(int[] _Triangles, int _SubMesh)
		{
			if (_SubMesh < 0 || _SubMesh >= m_vSubMeshes.Count)
			{
				Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
				return;
			}
			m_vSubMeshes[_SubMesh] = Dup(_Triangles);
		}

		public void Clear()
		{
			m_vVertices = new Vector3[0]; m_vNormals = new Vector3[0];
			m_vUV = new Vector2[0]; m_vUV2 = new Vector2[0]; m_vColors = new Color[0];
			for (int i = 0; i < m_vSubMeshes.Count; ++i)
				m_vSubMeshes[i] = new int[0];
			m_vBounds = new Bounds();
		}

		// Bounds of the vertices.
		public void RecalculateBounds()
		{
			if (m_vVertices.Length == 0)
			{
				m_vBounds = new Bounds();
				return;
			}
			Bounds vBounds = new Bounds(m_vVertices[0], Vector3.zero);
			foreach (Vector3 vVertex in m_vVertices)
				vBounds.Encapsulate(vVertex);
			m_vBounds = vBounds;
		}

		// Each vertex normal is the normalized sum of the face normals of its triangles.
		public void RecalculateNormals()
		{
			Vector3[] vNormals = new Vector3[m_vVertices.Length];
			foreach (int[] vTriangles in m_vSubMeshes)
				for (int i = 0; i + 2 < vTriangles.Length; i += 3)
				{
					int nA = vTriangles[i], nB = vTriangles[i + 1], nC = vTriangles[i + 2];
					if (nA >= vNormals.Length || nB >= vNormals.Length || nC >= vNormals.Length)
						continue;
					Vector3 vFace = Vector3.Cross(m_vVertices[nB] - m_vVertices[nA], m_vVertices[nC] - m_vVertices[nA]).normalized;
					vNormals[nA] += vFace; vNormals[nB] += vFace; vNormals[nC] += vFace;
				}
			for (int i = 0; i < vNormals.Length; ++i)
				vNormals[i] = vNormals[i].normalized;
			m_vNormals = vNormals;
		}
	}

	// TEXT.
	public sealed class TextMesh : Component
	{
		private string m_sText = "";
		private Color m_vColor = Color.white;
		private Font m_Font;

		public string text { get { return m_sText; } set { m_sText = value; } }
		public Color color { get { return m_vColor; } set { m_vColor = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
	}

	public struct CharacterInfo
	{
		public int index;
		public float width;
		public int size;
		public Rect uv;
		public Rect vert;
		public bool flipped;
	}

	public sealed class Font : Object
	{
		private CharacterInfo[] m_vCharacterInfo = new CharacterInfo[0];

		public Font() { }
		public Font(string _Name) { name = _Name; }

		public CharacterInfo[] characterInfo { get { return m_vCharacterInfo; } set { m_vCharacterInfo = value ?? new CharacterInfo[0]; } }

	}

	// GUI.
	public class GUIElement : Behaviour { }

	public sealed class GUITexture : GUIElement
	{
		private Color m_vColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		private Rect m_vPixelInset;
		private Texture m_Texture;

		public Color color { get { return m_vColor; } set { m_vColor = value; } }
		public Rect pixelInset { get { return m_vPixelInset; } set { m_vPixelInset = value; } }
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent("");

		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent() { }
		public GUIContent(string _Text) { text = _Text; }
		public GUIContent(string _Text, string _Tooltip) { text = _Text; tooltip = _Tooltip; }
		public GUIContent(Texture _Image) { image = _Image; }
	}

	// The GUI event that OnGUI runs for; null outside the GUI pass.
	public class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }
	}

	public static class GUI
	{
		private static List<KeyValuePair<Rect, string>> ms_vLabels = new List<KeyValuePair<Rect, string>>();
		private static float ms_fLabelsTime = -1f;

		public static Color color = Color.white;
		public static bool enabled = true;

		// Keeps the labels drawn in the current frame (stand-in only: nothing is drawn).
		public static void Label(Rect _Position, string _Text)
		{
			// Only the repaint draws; the layout event lays out.
			if (Event.current != null && Event.current.type != EventType.Repaint)
				return;
			if (Time.time != ms_fLabelsTime)
			{
				ms_vLabels.Clear();
				ms_fLabelsTime = Time.time;
			}
			ms_vLabels.Add(new KeyValuePair<Rect, string>(_Position, _Text));
		}
		public static void Label(Rect _Position, GUIContent _Content) { Label(_Position, _Content == null ? "" : _Content.text); }

		// Labels of the last frame that drew any (stand-in only).
		public static KeyValuePair<Rect, string>[] drawnLabels { get { return ms_vLabels.ToArray(); } }
	}

	public static class Gizmos
	{
		private static Color ms_vColor = Color.white;

		public static Color color { get { return ms_vColor; } set { ms_vColor = value; } }

		// Drawing does nothing here.
		public static void DrawLine(Vector3 _From, Vector3 _To) { }
		public static void DrawSphere(Vector3 _Center, float _Radius) { }
		public static void DrawRay(Vector3 _From, Vector3 _Direction) { }
	}

	// PARTICLES.
	public class ParticleEmitter : Component
	{
		private bool m_bEnabled = true;
		[NonSerialized] private int m_nParticleCount;

		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 100f;
		public Vector3 worldVelocity;

		public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
		public int particleCount { get { return m_nParticleCount; } }

		// Counts the particles that would be emitted; Emit() takes a count between min and max emission.
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		/// <summary>
		/// Particles never expire here, so particleCount only grows with each Emit. In Unity,
		/// legacy particles die when their energy runs out, and the count drops again.
		/// </summary>
		public void Emit(int _Count) { if (_Count > 0) m_nParticleCount += _Count; }
	}

	public sealed class ParticleSystem : Component
	{
		[NonSerialized] private bool m_bPlaying;
		[NonSerialized] private int m_nParticleCount;

		public float emissionRate = 10f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 5f;

		public bool isPlaying { get { return m_bPlaying; } }
		public int particleCount { get { return m_nParticleCount; } }

		/// <summary>
		/// Play and Stop only flip isPlaying. Nothing is emitted over time from emissionRate, and
		/// loop, duration and playOnAwake are never read. In Unity a playing system emits at its
		/// rate and a non-looping one ends after its duration.
		/// </summary>
		public void Play() { m_bPlaying = true; }
		public void Stop() { m_bPlaying = false; }
		public void Emit(int _Count) { if (_Count > 0) m_nParticleCount += _Count; }
		public void Clear() { m_nParticleCount = 0; }
	}
}

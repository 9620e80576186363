/*
 * Paints every vertex colour of this object's mesh with _Color, shortly after Start or on demand
 * from the context menu.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class SetVertexColor : MonoBehaviour
{
	public Color _Color;
	
	void Start ()
	{
		Invoke ("SetColor", 0.01f);
	}
	
	[ContextMenu ("SetColor")]
	public void SetColor ()
	{
	    Mesh mesh = GetComponent<MeshFilter> ().mesh;
	    // The array is edited and assigned back; a mesh with no vertex colours yields an empty
	    // array and nothing changes.
	    Color[] __TMP_Colors = mesh.colors;
	    
		for (int i = 0; i < __TMP_Colors.Length; i ++)
			__TMP_Colors[i] = _Color;
		
		mesh.colors = __TMP_Colors;
	}
}

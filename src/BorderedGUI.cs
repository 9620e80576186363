/*
 * Builds a flat nine-slice quad mesh: a 4×4 vertex grid whose inner rows and columns are inset by
 * a border width, so the corners keep a fixed size while the edges and the centre stretch to the
 * overall size. Build allocates the arrays, creates or reuses the mesh and writes the triangle
 * list. It then calls UpdateSize for the positions and UpdateUVs for the texture coordinates, and
 * finally sets the triangles and white vertex colours. UpdateSize and UpdateUVs only overwrite the
 * arrays and mesh that Build made, so Build must have run first; Awake and OnDrawGizmos both call
 * it.
 */
using UnityEngine;

[RequireComponent( typeof(MeshRenderer) )]
[RequireComponent( typeof(MeshFilter) )]
[AddComponentMenu("Scripts/GUI/BorderedGUI")]
public class BorderedGUI : MonoBehaviour 
{
    /// <summary>
    /// Top-left corner of the texture region in UV units, with y measured down from the top of the
    /// texture (UpdateUVs uses 1 - y).
    /// </summary>
    public Vector2 UvStart;
    /// <summary>
    /// Size of the texture region in UV units; the region covers v from 1-UvStart.y down to
    /// 1-UvStart.y-UvWidth.y.
    /// </summary>
    public Vector2 UvWidth;

    /// <summary>
    /// Anchor point of the mesh; UpdateSize shifts the grid so that the point chosen by Zaczepienie
    /// lands here.
    /// </summary>
    [HideInInspector]
    public Vector2 Pozycja;              
    /// <summary>
    /// Border thickness in mesh units: x sets the inset of columns 1 and 2, y sets that of rows 1
    /// and 2. If twice the border exceeds Wymiary on an axis, the inner lines cross and the middle
    /// cells fold over.
    /// </summary>
    public Vector2 BorderWidth; 
    public Vector2 BorderWidthUV;
    public Vector2 Wymiary;
    /// <summary>
    /// LewyGorny has no case in UpdateSize, so with it vertex 0 sits exactly at Pozycja.
    /// </summary>
    public eZaczepienie Zaczepienie;

    /// <summary>
    /// Working arrays, reallocated on every Build; vertex i sits in row i/4 and column i%4 of the
    /// grid.
    /// </summary>
    private Vector3[] newVertices;  
    private Vector3[] newNormals;
    private int[] newTriangles; 
    private Vector2[] newUVs;
    private Mesh mesh;            
    private float org_pos;

    public enum eZaczepienie
    {
        LewyGorny,                   
        PrawyGorny,         
        LewyDolny,
        PrawyDolny,
        Center
    }
    
    //---------------------------------------------------------
    private void Awake() 
    {
        Build();
    }
    
    //---------------------------------------------------------
    public void Build()
    {                                                                                               
        newVertices = new Vector3[ 16 ];
        newNormals = new Vector3[ 16 ];
        newUVs = new Vector2[ 16 ];
                            
        // 9 cells × 2 triangles × 3 indices = 54 indices.
        newTriangles = new int[48 + 6];
        /////////////////////////////////////////////////////
        int indeks=0;
        // Each pass fills one band of three cells between grid rows i and i+1, with two triangles
        // per cell, both clockwise for x right and y up. For i = 1 the first cell uses vertices
        // 4,9,5 and 4,8,9.
        for(int i=0; i!=3; i++)
        {
            newTriangles[ indeks++ ] = 0+i*4;
            newTriangles[ indeks++ ] = 5+i*4;
            newTriangles[ indeks++ ] = 1+i*4;
            
            newTriangles[ indeks++ ] = 0+i*4;
            newTriangles[ indeks++ ] = 4+i*4;
            newTriangles[ indeks++ ] = 5+i*4; 
            
            newTriangles[ indeks++ ] = 1+i*4;
            newTriangles[ indeks++ ] = 6+i*4;
            newTriangles[ indeks++ ] = 2+i*4; 
            
            newTriangles[ indeks++ ] = 1+i*4;
            newTriangles[ indeks++ ] = 5+i*4;
            newTriangles[ indeks++ ] = 6+i*4; 
            
            newTriangles[ indeks++ ] = 2+i*4;
            newTriangles[ indeks++ ] = 7+i*4;                    
            newTriangles[ indeks++ ] = 3+i*4;                    
            
            newTriangles[ indeks++ ] = 2+i*4;
            newTriangles[ indeks++ ] = 6+i*4;                    
            newTriangles[ indeks++ ] = 7+i*4;                       
        }
        
        /////////////////////////////////////////////////////
        if( !mesh ) 
        {
            // Created only when missing, so later rebuilds, including the constant ones from
            // OnDrawGizmos, reuse one mesh.
            mesh = new Mesh(); 
            (GetComponent( typeof(MeshFilter) ) as MeshFilter).mesh = mesh;
        }

        // Clear drops the old data first. Vertices are set before normals because Unity requires
        // per-vertex arrays to match the vertex count; the zero positions are replaced at once by
        // UpdateSize.
        mesh.Clear();

		mesh.vertices = newVertices;
        mesh.normals = newNormals;           

        UpdateSize();
        UpdateUVs();
        
        // Triangles are set only after the 16 vertices exist, since Unity rejects indices beyond
        // the vertex count.
        mesh.subMeshCount = 1;
        mesh.SetTriangles(newTriangles, 0);

        // One white colour per vertex, so a shader that multiplies by vertex colour shows the
        // texture unchanged.
        Color[] nowe_kolory = new Color[mesh.vertexCount];
        for(int i=0; i<mesh.vertexCount; i++)
            nowe_kolory[i] = Color.white;
                    
        mesh.colors = nowe_kolory;
        
        mesh.RecalculateBounds();
    }
    
    //---------------------------------------------------------
    public void UpdateUVs()
    {                        
        
        ////1---
        float y = 1.0f-UvStart.y;
        // Row 0 (mesh y = 0) takes the top edge of the texture region and row 3 the bottom, so v
        // falls as mesh y rises; the columns use the same insets as UpdateSize, in UV units.
        newUVs[ 0 ] = new Vector2( UvStart.x                     , y);
        newUVs[ 1 ] = new Vector2( UvStart.x+BorderWidthUV.x     , y);
        newUVs[ 2 ] = new Vector2( UvStart.x+UvWidth.x-BorderWidthUV.x ,y);
        newUVs[ 3 ] = new Vector2( UvStart.x+UvWidth.x           , y);
        ////2---
        y = 1.0f-UvStart.y-BorderWidthUV.y;
        newUVs[ 4 ] = new Vector2( UvStart.x                     , y);
        newUVs[ 5 ] = new Vector2( UvStart.x+BorderWidthUV.x     , y);
        newUVs[ 6 ] = new Vector2( UvStart.x+UvWidth.x-BorderWidthUV.x ,y);
        newUVs[ 7 ] = new Vector2( UvStart.x+UvWidth.x           , y);
        ////3 ---
        y = 1.0f-UvStart.y-UvWidth.y+BorderWidthUV.y;
        newUVs[ 8 ] = new Vector2( UvStart.x                     , y);
        newUVs[ 9 ] = new Vector2( UvStart.x+BorderWidthUV.x     , y);
        newUVs[ 10 ] = new Vector2( UvStart.x+UvWidth.x-BorderWidthUV.x ,y);
        newUVs[ 11 ] = new Vector2( UvStart.x+UvWidth.x           , y);
        ////4---
        y = 1.0f-UvStart.y-UvWidth.y;
        newUVs[ 12 ] = new Vector2( UvStart.x                     , y);
        newUVs[ 13 ] = new Vector2( UvStart.x+BorderWidthUV.x     , y);
        newUVs[ 14 ] = new Vector2( UvStart.x+UvWidth.x-BorderWidthUV.x ,y);
        newUVs[ 15 ] = new Vector2( UvStart.x+UvWidth.x           , y);
        
        mesh.uv = newUVs;

    }
    
    //---------------------------------------------------------
    public void UpdateSize()
    {            
        ////1---
        float y=0;
        // Positions are rebuilt from scratch on every call, so the anchor offset added below never
        // accumulates.
        newVertices[ 0 ] = new Vector3( 0                  , y, 0);
        newVertices[ 1 ] = new Vector3( BorderWidth.x      , y, 0);
        newVertices[ 2 ] = new Vector3( Wymiary.x-BorderWidth.x , y, 0);
        newVertices[ 3 ] = new Vector3( Wymiary.x          , y, 0);
        ////2---
        y=BorderWidth.y;
        newVertices[ 4 ] = new Vector3( 0                          , y, 0);
        newVertices[ 5 ] = new Vector3( BorderWidth.x      , y, 0);
        newVertices[ 6 ] = new Vector3( Wymiary.x-BorderWidth.x, y, 0);
        newVertices[ 7 ] = new Vector3( Wymiary.x          , y, 0);
        ////3 ---
        y=Wymiary.y-BorderWidth.y;
        newVertices[ 8 ] = new Vector3( 0                          , y, 0);
        newVertices[ 9 ] = new Vector3( BorderWidth.x      , y, 0);
        newVertices[ 10] = new Vector3( Wymiary.x-BorderWidth.x, y, 0);
        newVertices[ 11] = new Vector3( Wymiary.x          , y, 0);
        ////4---
        y=Wymiary.y;
        newVertices[ 12] = new Vector3( 0                          , y, 0);
        newVertices[ 13] = new Vector3( BorderWidth.x      , y, 0);
        newVertices[ 14] = new Vector3( Wymiary.x-BorderWidth.x, y, 0);
        newVertices[ 15] = new Vector3( Wymiary.x          , y, 0);
        
        // Example: Wymiary (200,100), Pozycja (0,0) and Center give an offset of (-100,-50), so
        // the mesh spans -100..100 by -50..50; PrawyGorny would give (-200,0).
        Vector2 pozycja = Pozycja;
        switch(Zaczepienie)
        {
            case eZaczepienie.Center:
                {
                    pozycja.x -= Wymiary.x/2.0f;
                    pozycja.y -= Wymiary.y/2.0f;
                }
                break;

            case eZaczepienie.PrawyGorny:
                {
                    pozycja.x -= Wymiary.x;
                }
                break;            

            case eZaczepienie.LewyDolny:
                {
                    // Bottom anchors subtract the height, as the right anchors subtract the width.
                    pozycja.y -= Wymiary.y;
                }
                break;

            case eZaczepienie.PrawyDolny:
                {
                    pozycja.x -= Wymiary.x;
                    pozycja.y -= Wymiary.y;
                }
                break;
        }               

        for(int i=0; i!=16; i++)
        {
            newVertices[ i ] .x += pozycja.x;
            newVertices[ i ] .y += pozycja.y;
        }
        
        mesh.vertices = newVertices;
        
    }

    //---------------------------------------------------------
    void OnDrawGizmos() 
    {
        // Rebuilds each time the editor draws gizmos, so inspector changes show in the Scene view.
        Build();    
    }
}

/*
 * Builds a grid of box-shaped tiles as one combined mesh on the attached MeshFilter and edits it,
 * giving each visible face a sprite from an NGUI atlas. TileBlock makes one tile: 20 vertices
 * (five faces of four, no bottom), triangles already offset to the tile's place in the combined
 * mesh, and per-face UVs taken from a sprite rect with a rotation and an optional flip.
 * CreateTiles appends each tile's data to four parallel lists in row-major order and uploads them,
 * so tile n owns entries n*20 to n*20+19. The world-point editing methods map a hit point and face
 * normal to a tile and face, recompute that tile's UVs, copy them into uvlist, re-upload the whole
 * UV array and move the yellow face highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector.AdvancedInspectorAttribute]
public class ExternalSpriteBlock : MonoBehaviour
{
  /// <summary>
  /// These four lists are CPU-side copies of the mesh arrays. SetMeshFilter uploads them and
  /// GetMeshFilter refills them from the mesh.
  /// </summary>
  [Inspect()]
  public List<Vector3> vtxlist;
  [Inspect()]
  public List<Vector2> uvlist;
  [Inspect()]
  public List<int> trilist;
  [Inspect()]
  public List<Color> colorlist;

    /// <summary>
    /// Holds one TileBlock per grid cell, stored at position y*width+x, which is the index that
    /// GetIndex computes.
    /// </summary>
    [Inspect()]
    public List<TileBlock> tiles;
    [Inspect()]
    public UIAtlas atlas;
    /// <summary>
    /// This is a pool of names. CreateTiles picks one at random for each tile, so it must hold at
    /// least one entry.
    /// </summary>
    [Inspect()]
    public List<string> spriteName;
    /// <summary>
    /// This rotation code is passed to every new tile. Values 1, 2 and 3 select specific corner
    /// orders, and any other value selects the fourth.
    /// </summary>
    [Inspect()]
    public int rotaion;
    /// <summary>
    /// GetIndex also uses width and heght to undo the centring offset. If they change without
    /// regenerating the grid, lookups point at the wrong tiles.
    /// </summary>
    [Inspect()]
    public int width;
    [Inspect()]
    public int heght;
    [Inspect()]
    public int thickness;
    /// <summary>
    /// The tile whose face is currently highlighted. A negative value is handled as "nothing
    /// highlighted" in CheckCollistionTile.
    /// </summary>
    public int selectIndex;
    public Vector3 selectNormal;
  
    [Serializable]
    [ExpandableAttribute()]
    public class TileBlock
    {
        /// <summary>
        /// Face k occupies vertices 4k to 4k+3, in the order forward (z+), top, back (z-), left
        /// (x-), right (x+). This matches the starts returned by GetVtxStart.
        /// </summary>
        public  List<Vector3> vtx;
        public  List<Vector2> uv;
        /// <summary>
        /// Holds absolute indices offset by idx*20, so they are only valid at this tile's position
        /// in the combined vertex list.
        /// </summary>
        public  List<int> index;
        public  List<Color> color;
        private int index_x;
        private int index_y;
        private int index_triange;
        /// <summary>
        /// The tile's footprint on the xz plane: a square of side fullsize centred on (fx, fz).
        /// </summary>
        Rect box_area;
        /// <summary>
        /// Per-face state indexed by vertex start / 4 (0 to 4). RotSprite and FlipSprite read it
        /// back to rebuild a face's UVs.
        /// </summary>
        public List<int> rotations = new List<int>(Enumerable.Repeat(0, FaceCount));
        public List<string> spriteNames = new List<string>(Enumerable.Repeat(string.Empty, FaceCount));
        public List<bool> flips = new List<bool>(Enumerable.Repeat(false, FaceCount));
        public float Thickness = 1;
        

        static int FaceCount = 5;
        static int UnitVtx = 4;

       /// <summary>
       /// Half the edge length. Changing it rescales tiles built afterwards and GetIndex's mapping.
       /// </summary>
       public static float size = 0.5f;
        public static float fullsize
        {
            get { return size * 2; }
        }
       /// <summary>
       /// xoff and yoff are grid coordinates relative to the grid centre, and idx is the tile's
       /// slot in the combined mesh. For example, idx 3 gives st = 60, so the triangles reference
       /// vertices 60 to 79.
       /// </summary>
       public TileBlock( UIAtlas atlas,string sprite,int xoff, int yoff,int idx, int rotation=1,int thickness=1)
        {
            index_x = xoff;
            index_y = yoff;
            index_triange = idx;
            float fx = xoff * fullsize;
            float fz = yoff * fullsize ;
            int st = idx * 20;

            box_area = new Rect(fx - size, fz - size, fullsize, fullsize);

            Thickness = thickness;

            vtx = new List<Vector3>{
                
                new Vector3(fx+size, 0, fz+size),
                new Vector3(fx-size, 0, fz+size),
                new Vector3(fx+size, 0+Thickness, fz+size),
                new Vector3(fx-size, 0+Thickness, fz+size),

                new Vector3(fx+size, 0+Thickness, fz-size),
                new Vector3(fx-size, 0+Thickness, fz-size),
                new Vector3(fx+size, 0+Thickness, fz+size),
                new Vector3(fx-size, 0+Thickness, fz+size),

                new Vector3(fx+size, 0, fz-size),
                new Vector3(fx-size, 0, fz-size),
                new Vector3(fx+size, 0 +Thickness, fz-size),
                new Vector3(fx-size, 0 +Thickness, fz-size),

                new Vector3(fx-size, 0, fz+size),
                new Vector3(fx-size, 0+Thickness, fz-size),
                new Vector3(fx-size, 0, fz-size),
                new Vector3(fx-size, 0+Thickness, fz+size),

                new Vector3(fx+size, 0, fz-size),
                new Vector3(fx+size, 0+Thickness, fz+size),
                new Vector3(fx+size, 0, fz+size),
                new Vector3(fx+size, 0+Thickness, fz-size)                
                };

            // Prefilled with 20 zeros because the sprite setters write by index, and a List
            // indexer cannot grow the list.
            uv = new List<Vector2>();
            for (int i = 0; i < vtx.Count; i++)
            {
                uv.Add(Vector2.zero);
            }

            
            // One call per face start. Sprite names and flips are recorded, but the rotations list
            // keeps its zeros whatever rotation is passed here.
            SetSprite(atlas,sprite, 0,rotation);
            SetSprite(atlas, sprite, 4 , rotation);
            SetSprite(atlas, sprite, 8 , rotation);
            SetSprite(atlas, sprite, 12 , rotation);
            SetSprite(atlas, sprite, 16  , rotation);
            

            // Each face is two triangles that share the face's first vertex.
            index = new List<int>{
                    st+0,st+3 ,st+1,
                    st+0,st+2,st+3,

                    st+6,st+5,st+7,
                    st+6,st+4,st+5,

                    st+10,st+9,st+11,
                    st+10,st+8,st+9,

                    st +12 ,st +13,st +14 ,
                    st +12 ,st +15,st +13,

                    st +16 ,st +17,st +18 ,
                    st +16 ,st +19,st +17                
            };

            color = new List<Color>{
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white,
            Color.white,Color.white

            };
        }
       /// <summary>
       /// Tests only x and z against box_area, which is in mesh-local space, so the point must be
       /// local as well. The y component is ignored.
       /// </summary>
       public bool IsRectIn(Vector3 ptPos)
       {
           return box_area.Contains(new Vector2(ptPos.x,ptPos.z));
       }

       /// <summary>
       /// Starts 12 and 16 are the left and right faces. Their vertices are listed in a different
       /// corner order, so they need their own UV tables.
       /// </summary>
       public void SetSprite(UIAtlas atlas, string sprite,int index,int rotation,bool isFlip=false)
       {
           if (index >= 12)
           {
               SetSideSprite(atlas, sprite, index, rotation, isFlip);
           }
           else
           {
               SetFrontSprite(atlas, sprite, index, rotation, isFlip);
           }
       }
       /// <summary>
       /// index must be a face start of 0, 4 or 8. The sprite's pixel rect is converted to a 0–1 UV
       /// rect, and its corners are then assigned to the four vertices.
       /// </summary>
       public void SetFrontSprite(UIAtlas atlas, string sprite, int index,int rotation ,bool isFlip=false)
       {
            flips[index / UnitVtx] = isFlip;
            spriteNames[index / UnitVtx] =sprite;
           Texture tex = atlas.texture;
           UISpriteData sd = atlas.GetSprite(sprite);           
           Rect outer = new Rect(sd.x, sd.y, sd.width, sd.height);
           outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
             
           // Rotation 0 and any value other than 1, 2 or 3 fall to the last branch. RotSprite
           // cycles 0 to 3, so all four orders are reachable.
           if (rotation == 1)
           {
               uv[index] = new Vector2(outer.xMax, outer.yMax);
               uv[index + 1] = new Vector2(outer.xMax, outer.yMin);
               uv[index + 2] = new Vector2(outer.xMin, outer.yMax);
               uv[index + 3] = new Vector2(outer.xMin, outer.yMin);
           }
           else if (rotation == 2)
           {
               uv[index] = new Vector2(outer.xMin, outer.yMax);
               uv[index + 1] = new Vector2(outer.xMax, outer.yMax);
               uv[index + 2] = new Vector2(outer.xMin, outer.yMin);
               uv[index + 3] = new Vector2(outer.xMax, outer.yMin);
           }
           else if (rotation == 3)
           {
               uv[index] = new Vector2(outer.xMin, outer.yMin);
               uv[index + 1] = new Vector2(outer.xMin, outer.yMax);
               uv[index + 2] = new Vector2(outer.xMax, outer.yMin);
               uv[index + 3] = new Vector2(outer.xMax, outer.yMax);
           }
           else  
           {
               uv[index] = new Vector2(outer.xMax, outer.yMin);
               uv[index + 1] = new Vector2(outer.xMin, outer.yMin);
               uv[index + 2] = new Vector2(outer.xMax, outer.yMax);
               uv[index + 3] = new Vector2(outer.xMin, outer.yMax);
           }


           // Swaps the UVs of the face's first vertex pair and of its last vertex pair.
           if (isFlip)
           {
               var tmp = uv[index];
               uv[index] = uv[index + 1];
               uv[index + 1] = tmp;

               tmp = uv[index + 2];
               uv[index + 2] = uv[index + 3];
               uv[index + 3] = tmp;
           }
                           
       }

       /// <summary>
       /// On these faces the vertices alternate diagonally. For example, vertex 12 is bottom z+
       /// while 13 is top z-, and the corner tables below are laid out for that order.
       /// </summary>
       public void SetSideSprite(UIAtlas atlas, string sprite, int index, int rotation, bool isFlip = false)
       {
           flips[index / UnitVtx] = isFlip;
           spriteNames[index / UnitVtx] = sprite;
           Texture tex = atlas.texture;
           UISpriteData sd = atlas.GetSprite(sprite);
           Rect outer = new Rect(sd.x, sd.y, sd.width, sd.height);
           outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
           if (rotation == 1)
           {
               uv[index] = new Vector2(outer.xMax, outer.yMin);
               uv[index + 1] = new Vector2(outer.xMin, outer.yMax);
               uv[index + 2] = new Vector2(outer.xMax, outer.yMax);
               uv[index + 3] = new Vector2(outer.xMin, outer.yMin);
           }
           else if (rotation == 2)
           {
               uv[index] = new Vector2(outer.xMax, outer.yMax);
               uv[index + 1] = new Vector2(outer.xMin, outer.yMin);
               uv[index + 2] = new Vector2(outer.xMin, outer.yMax);
               uv[index + 3] = new Vector2(outer.xMax, outer.yMin);
           }
           else if (rotation == 3)
           {
               uv[index] = new Vector2(outer.xMin, outer.yMax);
               uv[index + 1] = new Vector2(outer.xMax, outer.yMin);
               uv[index + 2] = new Vector2(outer.xMin, outer.yMin);
               uv[index + 3] = new Vector2(outer.xMax, outer.yMax);
           }
           else
           {
               uv[index] = new Vector2(outer.xMin, outer.yMin);
               uv[index + 1] = new Vector2(outer.xMax, outer.yMax);
               uv[index + 2] = new Vector2(outer.xMax, outer.yMin);
               uv[index + 3] = new Vector2(outer.xMin, outer.yMax);
           }




           if (isFlip)
           {
               var tmp = uv[index];
               uv[index] = uv[index + 1];
               uv[index + 1] = tmp;

               tmp = uv[index + 2];
               uv[index + 2] = uv[index + 3];
               uv[index + 3] = tmp;
           }
               
       }
    }
    /// <summary>
    /// This is the shared mesh, so edits reach every object using the same mesh asset. It needs a
    /// MeshFilter on this GameObject.
    /// </summary>
    public Mesh SharedMesh
    {
        get
        {
            return GetComponent<MeshFilter>().sharedMesh;
        }
    }
    [Inspect(1)]
    void GetMeshFilter()
    {
        var mesh = SharedMesh;
        vtxlist = new List<Vector3>(mesh.vertices);
        uvlist = new List<Vector2>(mesh.uv);
        colorlist = new List<Color>(mesh.colors);
        trilist = new List<int>(mesh.triangles);
    }
    /// <summary>
    /// The mesh is cleared first so new vertices aren't checked against old triangles. Vertices are
    /// set before triangles so every index refers to an existing vertex.
    /// </summary>
    [Inspect(1)]
    void SetMeshFilter()
    {
        var mesh = SharedMesh;
        mesh.Clear();
        mesh.vertices = vtxlist.ToArray();
        mesh.uv = uvlist.ToArray();
        mesh.colors = colorlist.ToArray();
        mesh.triangles = trilist.ToArray();
    }

    /// <summary>
    /// Builds a single tile at grid (2, 0) in slot 0 and writes it straight to the mesh. It does
    /// not touch the lists or tiles, so the next SetMeshFilter overwrites it.
    /// </summary>
    [Inspect(1)]
    void SetSprite()
    {
        var tb = new TileBlock(atlas, spriteName[0], 2, 0, 0);
        var mesh = SharedMesh;
        mesh.vertices = tb.vtx.ToArray();
        mesh.uv = tb.uv.ToArray();
        mesh.colors = tb.color.ToArray();
        mesh.triangles = tb.index.ToArray();
    }

	/// <summary>
	/// Builds a grid in which every tile uses the one given sprite.
	/// </summary>
	public void CreateTiles(int x,int y,string spritename)
	{
		width = x;
		heght = y;
        spriteName = new List<string> { spritename };
		CreateTiles();
	}
    [Inspect(1)]
    void CreateTiles()
    {
        tiles = new List<TileBlock>();
        int idx = 0;
        vtxlist.Clear();
        uvlist.Clear();
        colorlist.Clear();
        trilist.Clear();
        for (int j = 0; j < heght; j++)
        {
            for (int i = 0; i < width; i++)
            {
                var tb = new TileBlock(atlas, spriteName[UnityEngine.Random.Range(0, spriteName.Count)], i - width / 2, j - heght / 2, idx++,rotaion,thickness);
       

                tiles.Add(tb);
                vtxlist.AddRange(tb.vtx);
                uvlist.AddRange(tb.uv);
                colorlist.AddRange(tb.color);
                trilist.AddRange(tb.index);
            }
        }
       SetMeshFilter();
       // A freshly added BoxCollider is sized from the current mesh bounds, so the old one is
       // removed immediately and replaced.
       var oldcol =  GetComponent<BoxCollider>();
       if(oldcol!=null)
           DestroyImmediate(oldcol);
        gameObject.AddComponent<BoxCollider>();
    }
    /// <summary>
    /// Looks up the tile using the top-face normal.
    /// </summary>
    public int GetIndex(Vector3 ptWorldpos)
    {
        return  GetIndex(ptWorldpos, Vector3.up);
    }

    /// <summary>
    /// Unity's Vector3 == compares with a small tolerance, so raycast normals match here if they
    /// are close. Any other normal maps to the top face.
    /// </summary>
    public int GetVtxStart(Vector3 ptNormal)
    {
        if(ptNormal== Vector3.forward)
        {
            return 0;
        }
        else if (ptNormal == Vector3.up)
        {
            return  4;
        }
        else if (ptNormal == Vector3.back)
        {
            return  8;
        }
        else if (ptNormal == Vector3.left)
        {
            return  12;
        }
        else if (ptNormal == Vector3.right)
        {
            return  16;
        }
        else
        {
            return 4;
        }
    }
       /// <summary>
       /// Inverts the centring. For example, with width 4, local x = -1.2 gives (int)(-1.2 + 0.5 +
       /// 2) = 1, which is tile i = 1, spanning -1.5 to -0.5.
       /// </summary>
       public int GetIndex(Vector3 ptWorldpos, Vector3 ptNormal)
       {
           var localpos = transform.InverseTransformPoint(ptWorldpos);

           int x_half = width / 2;
           int y_half = heght / 2;
           int x = 0;
           int y = 0;
           x = (int)(localpos.x + TileBlock.size + x_half);
           y = (int)(localpos.z + TileBlock.size + y_half);
           // Forward and right faces lie on a tile's upper boundary, so the computed coordinate
           // lands in the next tile and is stepped back by one. Points off the grid give indices
           // outside tiles.
           if (ptNormal == Vector3.forward)
           {
               y--;
           }
           else if (ptNormal == Vector3.right)
           {
               x--;
           }
           return y * width + x;
       }
    /// <summary>
    /// The default rotation of 0 uses the last corner table. The rotations list is not updated
    /// here, so RotSprite continues from its own stored value.
    /// </summary>
    public void SetSprite(Vector3 ptWorldpos,Vector3 ptNormal, string spriteName,int rotation=0,bool isflip=false)
    {
        
        int idx = GetIndex(ptWorldpos, ptNormal);
        int nIdx = GetVtxStart(ptNormal);
        tiles[idx].SetSprite(atlas,spriteName,nIdx,rotation,isflip);
        int divcount = 20;
        // Copies the tile's 20 UVs into its block in uvlist, which starts at idx*20 because
        // CreateTiles appended the tiles in slot order.
        for (int i = 0; i < divcount;i++ )
            uvlist[idx * divcount + i] = tiles[idx].uv[i];
        var mesh = SharedMesh;
        mesh.uv = uvlist.ToArray();
        CheckCollistionTile(ptWorldpos, ptNormal);
    }

    /// <summary>
    /// Advances the face's stored rotation through 0, 1, 2, 3 and back to 0. The face is then
    /// rebuilt with its stored sprite and flip, and only the UVs are re-uploaded.
    /// </summary>
    public void RotSprite(Vector3 ptWorldpos, Vector3 ptNormal)
    {

        int idx = GetIndex(ptWorldpos, ptNormal);
        int nIdx = GetVtxStart(ptNormal);
        int subidx = nIdx / 4;
        var tile = tiles[idx];
        tile.rotations[subidx]++;
        if (tile.rotations[subidx] > 3)
        {
            tile.rotations[subidx] = 0;
        }
        tile.SetSprite(atlas, tile.spriteNames[subidx], nIdx, tile.rotations[subidx], tile.flips[subidx]);
        int divcount = 20;
        for (int i = 0; i < divcount; i++)
            uvlist[idx * divcount + i] = tiles[idx].uv[i];
        var mesh = SharedMesh;
        mesh.uv = uvlist.ToArray();
        CheckCollistionTile(ptWorldpos, ptNormal);
    }
    /// <summary>
    /// Returns the whole tile. The normal only affects which neighbour is chosen on forward and
    /// right faces.
    /// </summary>
    public TileBlock GetSprite(Vector3 ptWorldpos, Vector3 ptNormal)
    {
        int idx = GetIndex(ptWorldpos, ptNormal);
        return tiles[idx];
        
    }

    /// <summary>
    /// Toggles the face's stored flip and rebuilds the face with its stored sprite and rotation.
    /// </summary>
    public void FlipSprite(Vector3 ptWorldpos, Vector3 ptNormal)
    {

        int idx = GetIndex(ptWorldpos, ptNormal);
        int nIdx = GetVtxStart(ptNormal);
        int subidx = nIdx / 4;
        var tile = tiles[idx];
        tile.flips[subidx] = !tile.flips[subidx];
        tile.SetSprite(atlas, tile.spriteNames[subidx], nIdx, tile.rotations[subidx], tile.flips[subidx]);
        int divcount = 20;
        for (int i = 0; i < divcount; i++)
            uvlist[idx * divcount + i] = tiles[idx].uv[i];
       
        var mesh = SharedMesh;
        mesh.uv = uvlist.ToArray();
        CheckCollistionTile( ptWorldpos, ptNormal);
    }

    /// <summary>
    /// Returns true and re-uploads colours only when the tile or the normal differs from the
    /// current selection.
    /// </summary>
    public bool CheckCollistionTile(Vector3 ptWorldpos, Vector3 ptNormal)
    {
        int idx = GetIndex(ptWorldpos, ptNormal);
        if (selectIndex != idx ||selectNormal!=ptNormal)
        {
            // With no previous selection, the new tile is whitened first instead of indexing with
            // a negative value.
            if (selectIndex < 0)
            {
                selectIndex = idx;
            }
            selectNormal = ptNormal;
            // Skips the reset when the old index lies beyond the colour list, as after
            // regenerating a smaller grid.
            if (selectIndex * 20 + 19 <colorlist.Count)
            {
                for (int i = 0; i < 20; i++)
                {
                    colorlist[selectIndex * 20 + i] = Color.white;
                }
            }
            selectIndex = idx;
            if (selectIndex * 20 + 19 < colorlist.Count)
            {
                // A normal that matches none of the five checks keeps offset 0, which highlights
                // the forward face, unlike GetVtxStart.
                int offvtx=0;
                if(ptNormal==Vector3.up){
                    offvtx =4;
                }

                if(ptNormal==Vector3.back){
                    offvtx =8;
                }

                if(ptNormal==Vector3.forward){
                     offvtx =0;
                }

                if(ptNormal==Vector3.left){
                    offvtx =12;
                }

                if(ptNormal==Vector3.right){
                    offvtx =16;
                }


                for (int i = offvtx; i < offvtx+4; i++)
                {
                    colorlist[selectIndex * 20 + i] = Color.yellow;
                }
            }


            var mesh = SharedMesh;

            mesh.colors = colorlist.ToArray();

            return true;
        }
        return false;
    }


    void Start()
    {

    }
    void Update()
    {

    }
}

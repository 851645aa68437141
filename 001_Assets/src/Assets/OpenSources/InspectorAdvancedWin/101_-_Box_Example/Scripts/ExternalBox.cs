/*
 * Builds an open box from five child ExternalSprite planes (top, front, back, right and left, with
 * no bottom) sized from width, height and depth. Both CreateBox overloads copy the dimensions,
 * atlas, material and sprite name into the fields and then call CreatePlans. CreatePlans destroys
 * any existing ExternalSprite children and clears plans first, so it can be run again at any time.
 * It then creates, tiles, positions and rotates each face. When a list of other planes is passed,
 * each face copies the entry at its own index instead of tiling from the fields.
 */
using UnityEngine;

using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class ExternalBox : MonoBehaviour
{
	[Inspect]
	public int width;
	
	[Inspect]
	public int height;
	
	[Inspect]
	public int depth;
	
	[Inspect]
	public UIAtlas atlas;
	
	[Inspect]
	public Material material;
	
	[Inspect]
	public string spritename;
	
	[Inspect]
	public List<ExternalSprite> plans = new List<ExternalSprite>();
	
	public void CreateBox(int w, int h, int d, UIAtlas at, Material mt, string sn)
	{	
		this.width = w;
		this.height = h;
		this.depth = d;
		this.atlas = at;
		this.material = mt;
		this.spritename = sn;
		
		// Passing null makes every face build its tiles from the fields just set.
		CreatePlans(null);
	}
	
	public void CreateBox(ExternalBox cpyBox)
	{
		this.width = cpyBox.width;
		this.height = cpyBox.height;
		this.depth = cpyBox.depth;
		this.atlas = cpyBox.atlas;
		this.material = cpyBox.material;
		this.spritename = cpyBox.spritename;
		
		// The source list is read by index 0 to 4 in face order. It must therefore hold at least
		// five entries. A null entry makes that face tile from the fields instead.
		CreatePlans(cpyBox.plans);
	}
	
	[Inspect]
	public void CreatePlans(List<ExternalSprite> otherPlans)
	{
		// Remove previous sprites, if there
		var oldSprites = GetComponentsInChildren<ExternalSprite>();
		// DestroyImmediate removes the old children at once, so the new planes never coexist with
		// them.
		plans.Clear();
		foreach (var sprite in oldSprites)
			DestroyImmediate(sprite.gameObject);
		
		// Create the 5 planes: top, front, back, right, left
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject = new GameObject();
			
			ExternalSprite sprite = gameObject.AddComponent<ExternalSprite>();
			MeshRenderer rendererObject = gameObject.AddComponent<MeshRenderer>();
			MeshFilter filterObject = gameObject.AddComponent<MeshFilter>();
			// Each plane gets its own new Mesh instance rather than sharing one.
			filterObject.sharedMesh = new Mesh();

			sprite.transform.parent = transform;
			sprite.transform.localScale = Vector3.one;
			sprite.transform.localPosition = Vector3.zero;
			rendererObject.material = this.material;
			sprite.atlas = this.atlas;
			// These are half extents that offset the side faces from the centre. For example, a
			// width of 4 gives fw = 2, which places the right face at x = 2.
			float fw = 0.5f * this.width;
			float fh = 0.5f * this.height;
			float fd = 0.5f * this.depth;
			
			ExternalSprite copy = null;
			if (otherPlans != null)
			{
				copy = otherPlans[i];
			}
			
			if (copy == null)
			{
				switch (i)
				{
				case 0:
					// The top spans width by height, front and back span width by depth, and right
					// and left span depth by height. The sides pass 1 as the last argument, where
					// top, front and back pass 0.
					sprite.CreateTiles(this.width, this.height, this.spritename, 0);
					break;
				case 1:
					sprite.CreateTiles(this.width, this.depth, this.spritename, 0);
					break;
				case 2:
					sprite.CreateTiles(this.width, this.depth, this.spritename, 0);
					break;
				case 3:
					sprite.CreateTiles(this.depth, this.height, this.spritename, 1);
					break;
				case 4:
					sprite.CreateTiles(this.depth, this.height, this.spritename, 1);
					break;
				}
			}
			else
			{
				sprite.CreateTiles(copy);
			}
			
			// Position and rotate the planes
			switch (i)
			{
			case 0:
				sprite.name = "top";
				sprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
				// Depth is the vertical axis here. With a depth of 2, the top sits at y = 2 and
				// the side faces are centred at y = -1 + 2 = 1.
				sprite.transform.localPosition = new Vector3(0.0f, (float)this.depth, 0.0f);
				plans.Add(sprite);
				break;
			case 1:
				sprite.name = "front";
				// Front and back are tipped ±90° about X and pushed to z = ∓height/2. Right and
				// left are tipped about Z and pushed to x = ±width/2.
				sprite.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 0.0f, 0.0f));
				sprite.transform.localPosition = new Vector3(0.0f, -fd + this.depth, -fh);
				plans.Add(sprite);
				break;
			case 2:
				sprite.name = "back";
				sprite.transform.localRotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
				sprite.transform.localPosition = new Vector3(0.0f, -fd + this.depth, fh);
				plans.Add(sprite);
				break;
			case 3:
				sprite.name = "right";
				sprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f));
				sprite.transform.localPosition = new Vector3(fw, -fd + this.depth, 0.0f);
				plans.Add(sprite);
				break;
			case 4:
				sprite.name = "left";
				sprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
				sprite.transform.localPosition = new Vector3(-fw, -fd + this.depth, 0.0f);
				plans.Add(sprite);
				break;
			}
		}
	}
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}

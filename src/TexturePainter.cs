/*
 * The paint shop's painter. The canvas texture, put on the car body while painting, shows the base
 * texture (baseMaterial.mainTexture) with the brushes not yet baked on top. While the pointer is
 * held on the body (a ray from the main camera through the pointer, at its texture coordinate) the
 * brush mode adds a brush: PAINT a disc of the brush colour and size, DECAL the decal sprite at its
 * size and rotation, REPAINT the whole body in the colour; TEXTURE and RENDER do not paint.
 * Baking makes the canvas the new base; the last brushes can be undone until then.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum Painter_BrushMode { TEXTURE, PAINT, DECAL, RENDER, REPAINT }

public class TexturePainter : MonoBehaviour
{
	struct Brush
	{
		public Painter_BrushMode mode;
		public Vector2 uv;
		public Color color;
		public float size;
		public Sprite decal;
		public float rotation;
	}

	public Material baseMaterial;
	public Texture2D canvasTexture;
	public bool isPainting;
	public bool HaveToSave;

	Painter_BrushMode mode;
	Color brushColor = Color.white;
	float brushSize;
	Sprite decalSprite;
	float decalSize;
	float decalRotation;
	List<Brush> brushes = new List<Brush>();
	Texture drawnBase;
	bool dirty;

	public void Init()
	{
		Texture2D source = baseMaterial.mainTexture as Texture2D;
		canvasTexture = source ? new Texture2D(source.width, source.height) : new Texture2D(256, 256);
		brushes.Clear();
		HaveToSave = false;
		Redraw();
	}

	public void SetBrushMode(Painter_BrushMode brushMode)
	{
		mode = brushMode;
	}

	public void SetBrushColor(Color color)
	{
		brushColor = color;
	}

	public void SetBrushSize(float size)
	{
		brushSize = size;
	}

	public void SetDecalSprite(Sprite sprite)
	{
		decalSprite = sprite;
	}

	public void SetDecalSize(float size)
	{
		decalSize = size;
	}

	public void SetDecalRotation(float rotation)
	{
		decalRotation = rotation;
	}

	void Update()
	{
		isPainting = false;
		bool paints = mode == Painter_BrushMode.PAINT || mode == Painter_BrushMode.REPAINT
			|| (mode == Painter_BrushMode.DECAL && decalSprite);
		if (!paints || !Input.GetMouseButton(0))
		{
			return;
		}
		RaycastHit hit;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
		{
			return;
		}
		isPainting = true;
		// A decal or a repaint is laid once per press; paint keeps flowing while held.
		if (mode == Painter_BrushMode.PAINT || Input.GetMouseButtonDown(0))
		{
			brushes.Add(new Brush { mode = mode, uv = hit.textureCoord, color = brushColor,
				size = mode == Painter_BrushMode.DECAL ? decalSize : brushSize, decal = decalSprite, rotation = decalRotation });
			HaveToSave = true;
			dirty = true;
		}
	}

	void LateUpdate()
	{
		if (dirty || baseMaterial.mainTexture != drawnBase)
		{
			Redraw();
		}
	}

	void Redraw()
	{
		dirty = false;
		drawnBase = baseMaterial.mainTexture;
		int w = canvasTexture.width, h = canvasTexture.height;
		Texture2D source = drawnBase as Texture2D;
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				canvasTexture.SetPixel(x, y, source ? source.GetPixel(x * source.width / w, y * source.height / h) : Color.white);
			}
		}
		foreach (Brush brush in brushes)
		{
			Draw(brush, w, h);
		}
		canvasTexture.Apply();
	}

	void Draw(Brush brush, int w, int h)
	{
		if (brush.mode == Painter_BrushMode.REPAINT)
		{
			canvasTexture.SetPixels(Enumerable.Repeat(brush.color, w * h).ToArray());
			return;
		}
		Vector2 center = new Vector2(brush.uv.x * w, brush.uv.y * h);
		// Sizes are fractions of the texture width: the brush's radius is a tenth of its size.
		float half = brush.mode == Painter_BrushMode.PAINT ? brush.size * w * 0.1f : brush.size * w * 0.5f;
		Quaternion turn = Quaternion.Euler(0f, 0f, -brush.rotation);
		for (int y = Mathf.FloorToInt(center.y - half * 1.5f); y <= center.y + half * 1.5f; y++)
		{
			for (int x = Mathf.FloorToInt(center.x - half * 1.5f); x <= center.x + half * 1.5f; x++)
			{
				Vector2 offset = new Vector2(x + 0.5f - center.x, y + 0.5f - center.y);
				if (brush.mode == Painter_BrushMode.PAINT)
				{
					if (offset.magnitude <= half)
					{
						canvasTexture.SetPixel(x, y, brush.color);
					}
					continue;
				}
				Vector2 local = turn * offset;
				if (Mathf.Abs(local.x) > half || Mathf.Abs(local.y) > half)
				{
					continue;
				}
				Texture2D decal = brush.decal.texture;
				Color c = decal.GetPixel(Mathf.FloorToInt((local.x / half + 1f) * 0.5f * decal.width), Mathf.FloorToInt((local.y / half + 1f) * 0.5f * decal.height));
				canvasTexture.SetPixel(x, y, Color.Lerp(canvasTexture.GetPixel(x, y), new Color(c.r, c.g, c.b, 1f), c.a));
			}
		}
	}

	public void UndoLastBrush()
	{
		if (brushes.Count > 0)
		{
			brushes.RemoveAt(brushes.Count - 1);
			dirty = true;
		}
	}

	public void ClearBrushes()
	{
		brushes.Clear();
		dirty = true;
	}

	// Bakes the brushes into the canvas, which becomes the new base; true also marks it saved.
	public void SaveTexture(bool saved)
	{
		if (!canvasTexture)
		{
			return; // nothing to bake before Init (PaintMenu switches its tool first)
		}
		Redraw();
		Texture2D baked = new Texture2D(canvasTexture.width, canvasTexture.height);
		baked.SetPixels(canvasTexture.GetPixels());
		baked.Apply();
		baseMaterial.mainTexture = baked;
		drawnBase = baked;
		brushes.Clear();
		if (saved)
		{
			HaveToSave = false;
		}
	}

	public void SaveTextureOnHDD(string path)
	{
		SaveTexture(true);
		File.WriteAllBytes(path, canvasTexture.EncodeToJPG());
	}
}

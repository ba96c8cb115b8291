using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared state of the per-character palette swaps. Each sprite gets a 256 x 1 swap texture whose
/// pixel x holds the colour that replaces the sprite's grey level x (clear keeps the original).
/// The textures are made on the first Update, after the caller has set characterSprites and index,
/// and LibrarySwap runs then and again whenever index changes (SetIndex).
/// </summary>
public class PaletteSwapBase : MonoBehaviour
{
	public bool endGameScreen;
	public tk2dSprite[] characterSprites;
	public Color[][] mSpriteColors;
	public Texture2D[] colorSwapTex;
	public Library lib;
	public int index;
	public Image imageComp;
	public Renderer[] _renderer;
	public MaterialPropertyBlock[] _propBlock;

	int appliedIndex = -1;

	public virtual void LibrarySwap()
	{
	}

	void Update()
	{
		if (index == appliedIndex)
			return;

		if (colorSwapTex == null)
			InitColorSwap();

		appliedIndex = index;
		LibrarySwap();
	}

	// The end-game screen is one UI image using texture 0; otherwise each sprite has its own
	// texture, given to its renderer through a property block.
	void InitColorSwap()
	{
		if (!lib)
			lib = FindObjectOfType<Library>();

		int count = endGameScreen ? 1 : characterSprites.Length;
		mSpriteColors = new Color[count][];
		colorSwapTex = new Texture2D[count];
		_renderer = new Renderer[count];
		_propBlock = new MaterialPropertyBlock[count];

		for (int i = 0; i < count; ++i)
		{
			mSpriteColors[i] = new Color[256];
			colorSwapTex[i] = new Texture2D(256, 1);
			colorSwapTex[i].filterMode = FilterMode.Point;
			for (int x = 0; x < 256; ++x)
				colorSwapTex[i].SetPixel(x, 0, Color.clear);
			colorSwapTex[i].Apply();

			if (!endGameScreen)
			{
				_renderer[i] = characterSprites[i].GetComponent<Renderer>();
				_propBlock[i] = new MaterialPropertyBlock();
			}
		}

		if (endGameScreen)
			imageComp = GetComponent<Image>();
	}
}

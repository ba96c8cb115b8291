using UnityEngine;

/// <summary>
/// The palette library the PaletteSwap components read: for each character, one row of colours per
/// palette index. The colours are art, set on the scene's library object.
/// </summary>
public class Library : MonoBehaviour {

	public Color[][] magicalgirlPalettes;
	public Color[][] ninjaPalettes;
	public Color[][] mechaPalettes;
	public Color[][] athletePalettes;
	public Color[][] cardgamerPalettes;
	public Color[][] cosmokidPalettes;
	public Color[][] fencergalPalettes;
	public Color[][] psyfighterPalettes;
}

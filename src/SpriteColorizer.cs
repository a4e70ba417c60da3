/*
 * Gives two groups of sprite renderers one random opaque color each when the object wakes,
 * boosting a color whose weighted brightness falls below lowestCombinedColor. The colors are
 * stored, so they can be read or replaced through the getters and setters and reapplied with
 * SetColorsToSaved.
 */
using UnityEngine;

public class SpriteColorizer : MonoBehaviour {

	public SpriteRenderer[] spritesColor1;
    public SpriteRenderer[] spritesColor2;
	Color32 _color1, _color2;

    public int lowestCombinedColor = 300;
      
    public Color32 GetColor1() {
        return _color1;
    }

    public Color32 GetColor2() {
        return _color2;
    }

    /// <summary>
    /// Setters only store the color; sprites change when SetColorsToSaved runs.
    /// </summary>
    public void SetColor1(Color32 color) {
        _color1 = color;
    }

    public void SetColor2(Color32 color) {
        _color2 = color;
    }

    // Use this for initialization
    void Awake () {
		RandomizeSpriteColors ();
	}

    void Start() {
    }

    // Update is called once per frame
    void Update () {		
	}

	public void SetColorsToSaved(int player) {
		foreach (SpriteRenderer sprite in spritesColor1) {
			sprite.color = _color1;
		}

		foreach (SpriteRenderer sprite in spritesColor2) {
			sprite.color = _color2;
		}
	}

    public void RandomizeSpriteColors()
    {
        _color1 = GetRandomColor();
        _color2 = GetRandomColor();

        // Each dim color gets one boost, and its sum is not rechecked afterwards.
        if (ColorSum(_color1) < lowestCombinedColor)
        {
            _color1 = IncreaseOneColorValue(_color1);
        }
        if (ColorSum(_color2) < lowestCombinedColor)
        {
            _color2 = IncreaseOneColorValue(_color2);
        }

        foreach (SpriteRenderer sprite in spritesColor1)
        {
            sprite.color = _color1;
        }

        foreach (SpriteRenderer sprite in spritesColor2)
        {
            sprite.color = _color2;
        }
    }

    Color32 GetRandomColor() {
		return new Color32 ((byte) Random.Range (0, 256), (byte) Random.Range (0, 256), (byte) Random.Range (0, 256), 255);
	}

	/// <summary>
	/// Weighted sum in which the red and blue products are truncated separately: (200, 100, 50)
	/// gives 69 + 100 + 4 = 173, and the maximum is 88 + 255 + 24 = 367.
	/// </summary>
	int ColorSum(Color32 col) {
		return (int) (col.r * 0.348f) + col.g + (int) (col.b * 0.098f);
	}

	Color32 IncreaseOneColorValue(Color32 col) {
		// Integer Range excludes 4, so the channel is 1, 2 or 3; in the blue case, a green below
		// 100 gains at most 94, so it stays within a byte.
		int randomChannel = Random.Range (1, 4);
		if (randomChannel == 1) { // Red
			col.r = (byte) Random.Range (170, 256);
		} else if (randomChannel == 2) { // Green
			col.g = (byte) Random.Range (150, 256);
		} else { // Blue
            if (col.g < 100)
            {
                col.g += (byte)Random.Range(65, 95);
            }
			col.b = (byte) Random.Range (200, 256);
		}
		return col;
	}
}

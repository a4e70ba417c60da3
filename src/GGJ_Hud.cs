/*
 * Holds three UI Image references for a HUD, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class GGJ_Hud : MonoBehaviour {
	public Image image1;
	public Image image2;
	public Image image3;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that shows the character's health as a row of life images
/// </summary>
[AddComponentMenu("H2D/UI/Hud Life Bar")]
public class H2DHudLifeBar : MonoBehaviour
{
    public Image[] lifeImages;          // One image per point of health

    /// <summary>
    /// Show the first health images and hide the rest
    /// </summary>
    /// <param name="health">The health left</param>
    public void SetHealthBar(int health)
    {
        for (int i = 0; i < lifeImages.Length; i++)
        {
            lifeImages[i].enabled = i < health;
        }
    }
}

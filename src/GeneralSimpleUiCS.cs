using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LeanTween demo on a UI button: value tweens with update callbacks, then move, rotate and scale.
/// </summary>
public class GeneralSimpleUiCS : MonoBehaviour {
    public RectTransform button;

	// Use this for initialization
	void Start () {
        Debug.Log("For better examples see the 4.6_Examples folder!");
        // Returning early keeps every tween below from dereferencing the missing button.
        if (button == null)
        {
            Debug.LogError("Button not assigned! Create a new button via Hierarchy->Create->UI->Button. Then assign it to the button variable");
            return;
        }
		
		// Example on how to change a value over time, and have it update a method:
		LeanTween.value( button.gameObject, button.anchoredPosition, new Vector2(200f, 100f), 1f).setOnUpdate( (Vector2 val)=>{
            button.anchoredPosition = val;
		});
		
		// changes a value from 1 to .5 over the period of one second and logs it
		LeanTween.value( gameObject, 1f, .5f, 1f).setOnUpdate( (float volume)=>{
			Debug.Log("volume:"+volume);
		});
		
		// set position over time
		LeanTween.value( gameObject, gameObject.transform.position, gameObject.transform.position+new Vector3(0,1,0), 1f).setOnUpdate( (Vector3 val)=>{
			gameObject.transform.position = val;
		});
		
		// set color over time
        LeanTween.value(gameObject, Color.red, Color.green, 1f).setOnUpdate((Color val) =>
        {
            // Looks up the Image on every update, so the button must carry an Image.
            Image spr = (Image)button.gameObject.GetComponent(typeof(Image));
	        spr.color = val;
	    });

		// This means the button will move to the new position (200,-100, 0) over 1f seconds.
		LeanTween.move( button, new Vector3(200f,-100f,0), 1f).setDelay(1f);
		
		// This means the button will rotate by 90 degrees around the Z-axis over 1f seconds.
		LeanTween.rotateAround( button, Vector3.forward, 90f, 1f).setDelay(2f);
		
		// This means the button will gradually scale up to double its size over 1f seconds.
		LeanTween.scale( button, button.localScale*2, 1f).setDelay(3f);
		
		// This means the button will rotate by -90 degrees around the Z-axis over 1f seconds with easeInOutElastic easing.
		LeanTween.rotateAround( button, Vector3.forward, -90f, 1f).setDelay(4f).setEase(LeanTweenType.easeInOutElastic);
	}
}

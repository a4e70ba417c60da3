using UnityEngine;

/// <summary>
/// A screen shown in one game state. RC_GameScreenManager moves it in and out; it raises OnWillShow
/// when its in move starts and OnDidShow when it ends, and hides itself when its out move ends.
/// </summary>
public class RC_GameScreen : MonoBehaviour {

	public enum TransitionType {
		SlideDown,
		SlideLeft,
		SlideRight,
		SlideUp,
		FadeInUI,
		FadeOutUI,
		FadeIn3D,
		FadeOut3D,
		FadeInTextUI,
		FadeOutTextUI,
		FadeInImageUI,
		FadeOutImageUI
	}

	public delegate void ScreenEvent ();
	public event ScreenEvent OnWillShow;
	public event ScreenEvent OnDidShow;

	public RC_GameManager.GameState shownState = RC_GameManager.GameState.None;
	[Tooltip("UI screens are moved through their RectTransform")]
	public bool isUI;
	[Tooltip("The group whose alpha the UI fades change")]
	public CanvasGroup UIGroup;
	public TransitionType TransitionInType = TransitionType.SlideDown;
	public TransitionType TransitionOutType = TransitionType.SlideDown;
	public LeanTweenType easeInType = LeanTweenType.linear;
	public LeanTweenType easeOutType = LeanTweenType.linear;
	public float transitionInTime = 0.5f;
	public float transitionOutTime = 0.5f;
	public float movementAmount = 500f;

	private Vector3 _localStartPosition;

	/// <summary>
	/// Where an in move ends and an out move starts: the local position the screen woke with.
	/// </summary>
	public Vector3 LocalStartPosition {
		get { return _localStartPosition; }
	}

	void Awake () {
		_localStartPosition = transform.localPosition;
	}

	public void UpdateUIAlpha (float alpha) {
		UIGroup.alpha = alpha;
	}

	public void TransitionInStart () {
		if (OnWillShow != null) {
			OnWillShow ();
		}
	}

	public void TransitionInComplete () {
		if (OnDidShow != null) {
			OnDidShow ();
		}
	}

	public void TransitionOutStart () {
	}

	/// <summary>
	/// The manager activates a screen for every transition, so the screen hides itself here.
	/// </summary>
	public void TransitionOutComplete () {
		gameObject.SetActive (false);
	}
}

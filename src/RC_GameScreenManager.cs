/*
 * Keeps a single persistent manager that collects RC_GameScreen objects and slides or fades them
 * with LeanTween when the game manager's state changes. Access goes through Instance, which finds
 * or creates the manager, and Awake, which keeps the first copy and destroys later ones; both
 * subscribe OnScreenStateChanged to the state event. Init must be called to gather the screens and
 * set each one for the current state, because the handler only moves screens already in the list.
 * On each change, the screens tied to the old state go out and then those tied to the new state
 * come in.
 */
using UnityEngine;
using System.Collections.Generic;

public class RC_GameScreenManager : MonoBehaviour
{
	/// <summary>
	/// Compared with Unity's overloaded ==, so a destroyed manager reads as null and Instance
	/// searches again.
	/// </summary>
	private static RC_GameScreenManager _instance;

	/// <summary>
	/// Filled only by GatherScreens; every state lookup walks this list, so screens created after
	/// the last gather are never moved.
	/// </summary>
	private List<RC_GameScreen> _screens = new List<RC_GameScreen> ();

	//////////////////////////////// 
	/// PUBLIC ACCESSORS AND MUTATORS 
	//////////////////////////////// 

	public static RC_GameScreenManager Instance
	{
		// An existing scene copy is preferred; otherwise a new GameObject is made, and
		// AddComponent runs Awake at once, which already sets _instance and subscribes.
		get
		{
			if (_instance == null)
			{
				print("Screen Manager doesnt exist, lets make one");

				// find the singleton  
				_instance = Object.FindObjectOfType<RC_GameScreenManager>();

				// if the singleton doesn't exist, create it  
				if (_instance == null)
				{
					GameObject sManager = new GameObject("_ScreenManager");
					_instance = sManager.AddComponent<RC_GameScreenManager>();
				}

				DontDestroyOnLoad(_instance.gameObject);
				print("LISTENING");
				// Awake has usually subscribed already, so drop that subscription to keep exactly one.
				RC_GameManager.OnGameStateChanged -= _instance.OnScreenStateChanged;
				RC_GameManager.OnGameStateChanged += _instance.OnScreenStateChanged;
			}
			return _instance;
		}
	}
	
	//////////////////////////////// 
	/// MONOBEHAVIOUR METHODS 
	//////////////////////////////// 
	

	/// <summary> 
	/// This is not a real singleton because we want some of our managers to be a part of the scene. 
	/// The awake method ensures that we have only one copy of the screen manager. 
	/// Note that we expose it through the instance property.
	/// </summary>
	void Awake ()
	{
		// The first manager to wake claims the slot and subscribes; a later copy destroys its
		// whole GameObject, taking any other components on it too.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
			print("LISTENING");
			RC_GameManager.OnGameStateChanged += OnScreenStateChanged;
		} else
		{
			if (this != _instance)
			{
				Destroy(gameObject);
			}
		}
	}

	void OnDestroy()
	{
		// Only the registered instance unsubscribes, since copies destroyed in Awake never
		// subscribed.
		if (_instance == this)
		{
			print("NOT LISTENING");
			RC_GameManager.OnGameStateChanged -= OnScreenStateChanged;
		}
	}

	//////////////////////////////// 
	/// PUBLIC METHODS 
	//////////////////////////////// 
	public void Init()
	{
		// Gathering must come first, or ShowScreensForState has an empty list to work on.
		GatherScreens();
		ShowScreensForState(RC_GameManager.instance.CurrentGameState);
	}

	/// <summary>
    /// Gathers all screens in the current level
    /// </summary>
	public void GatherScreens()
	{
		_screens.Clear();
		// FindObjectsOfType returns only active objects, so a screen inactive at this moment is
		// left out of every later transition.
		RC_GameScreen[] screensInLevel = FindObjectsOfType<RC_GameScreen>();

		foreach (RC_GameScreen screen in screensInLevel)
		{
			_screens.Add(screen);
		}
	}

	////////////////////////////// 
	/// EVENT HANDLERS 
	////////////////////////////// 

	private void OnScreenStateChanged(RC_GameManager.GameState fromState, RC_GameManager.GameState toState)
	{
		// The switch below leaves both flags true for every state, so the out pass and the in pass
		// always run with animation.
		bool fromAnimated = true;
		bool toAnimated = true;

		//determine animation or not for each state
		switch (fromState)
		{
		case RC_GameManager.GameState.SplashScreen:
			break;
		case RC_GameManager.GameState.MainMenu:
			break;
		case RC_GameManager.GameState.Options:
			break;
		case RC_GameManager.GameState.Credits:
			break;
		case RC_GameManager.GameState.PlayerSelect:
			break;
		case RC_GameManager.GameState.LevelSelect:
			break;
		case RC_GameManager.GameState.PlayingBegin:
			break;
		case RC_GameManager.GameState.Playing:
			break;
		case RC_GameManager.GameState.PlayingEnd:
			break;
		case RC_GameManager.GameState.Paused:
			break;
		case RC_GameManager.GameState.Shopping:
			break;
		case RC_GameManager.GameState.Upgrade:
			break;
		case RC_GameManager.GameState.Cutscene:
			break;
		case RC_GameManager.GameState.None:
			break;
		default:
			break;
		}

		Debug.Log("*** Transition from " + fromState + " to " + toState);

		//show out animation of all screens in from state
		if (fromAnimated)
		{
			// Outgoing screens start before incoming ones; if fromState equals toState, the same
			// screens go out and straight back in, and the second Transition cancels the first
			// tween.
			foreach (RC_GameScreen prevScreen in GetScreensWithState(fromState))
			{
				TransitionOut(prevScreen);
			}
		}


		//show in animation of all screens in to state
		if (toAnimated)
		{
			foreach (RC_GameScreen newScreen in GetScreensWithState(toState))
			{
				TransitionIn(newScreen);
			}
		}
	}


	private void ShowScreensForState(RC_GameManager.GameState state)
	{
		Debug.Log("------- show screen for state: " + state);
		//scroll through all screens and immediately show or hide them
		for (int i = 0; i < _screens.Count; i++)
		{
			// A matching screen plays its in-transition at its configured time; every other screen
			// runs its out-transition with zero time, jumping to its out position while staying
			// active.
			if (_screens[i].shownState == state)
			{
				TransitionIn(_screens[i]);
			} else
			{
				Transition(_screens[i], false, false);
			}
		}
	}

	private RC_GameScreen GetScreenWithState(RC_GameManager.GameState state)
	{
		// Returns the first match in gather order, or null when no screen has that shownState.
		for (int i = 0; i < _screens.Count; i++)
		{
			if (_screens[i].shownState == state)
			{
				return _screens[i];
			}
		}
		return null;
	}

	private List<RC_GameScreen> GetScreensWithState(RC_GameManager.GameState state)
	{
		// A fresh list per call, empty rather than null when nothing matches, so callers loop over
		// it directly.
		List<RC_GameScreen> screensList = new List<RC_GameScreen>();
		for (int i = 0; i < _screens.Count; i++)
		{
			if (_screens[i].shownState == state)
			{
				screensList.Add(_screens[i]);
			}
		}
		return screensList;
	}

	public void GoToSplashScreen()
	{
		// These methods move no screens themselves; screens change only when OnGameStateChanged is
		// raised and reaches OnScreenStateChanged.
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.SplashScreen;
	}
	
	public void GoToMainMenu()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.MainMenu;
	}

	public void GoToOptions()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Options;
	}

	public void GoToCredits()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Credits;
	}

	public void GoToPlayerSelect()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.PlayerSelect;
	}

	public void GoToLevelSelect()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.LevelSelect;
	}

	public void GoToPlayingBegin()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.PlayingBegin;
	}

	public void GoToPlaying()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Playing;
	}

	public void GoToPlayingEnd()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.PlayingEnd;
	}

	public void GoToShopping()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Shopping;
	}

	public void GoToUpgrade()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Upgrade;
	}

	public void GoToCutscene()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Cutscene;
	}

	public void PauseGame()
	{
		RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.Paused;
	}

	public void QuitGame()
	{
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}

	////////////////////////////// 
	/// PRIVATE METHODS 
	////////////////////////////// 
	void TransitionIn(RC_GameScreen screen)
	{
		// A screen destroyed after GatherScreens compares equal to null through Unity's overloaded
		// ==, so it is skipped.
		if (screen == null)
		{
			return;
		}

		Transition(screen, true, true);
	}

	void TransitionOut(RC_GameScreen screen)
	{
		if (screen == null)
		{
			return;
		}

		Transition(screen, false, true);
	}

	/// <summary>
	/// Builds one LeanTween move or fade for the screen, then fires the start callback; the
	/// completion callback runs when the tween ends, and with animate false the tween has zero
	/// duration.
	/// </summary>
	void Transition(RC_GameScreen screen, bool transitionIn, bool animate)
	{
		
		// The screen's resting local position: slides end here when coming in and start here when
		// going out.
		Vector3 finalPos = screen.LocalStartPosition;

		RC_GameScreen.TransitionType transitionType;

		if (transitionIn == true) {
			transitionType = screen.TransitionInType;
		} else {
			transitionType = screen.TransitionOutType;
		}

		//get the easetype for the movement
		LeanTweenType easeType;
		if (transitionIn == true) {
			easeType = screen.easeInType;
		} else {
			easeType = screen.easeOutType;
		}

		//these actions will be called at the start and after the tween / animation completes
		System.Action calledWhenAnimationStarts = screen.TransitionOutStart;
		// Starts with the out callbacks; the block just below the position setup swaps in the in
		// pair when transitionIn is true.
		System.Action calledWhenAnimationIsDone = screen.TransitionOutComplete;

		//determine the time of the animation, if we want to animate
		float transitionTime;
		if (animate) {
			if (transitionIn) {
				transitionTime = screen.transitionInTime;
			} else {
				transitionTime = screen.transitionOutTime;
			}
		} else {
			transitionTime = 0;
		}

		//set up the transitions
		float movementAmount = screen.movementAmount;   //this could be different for left/right or up/down

		//initial start position pass into tweener
		float pos = 0;
		float startPos = 0;

		//if we are transitioning in, use the transition in callbacks
		if (transitionIn) {
			calledWhenAnimationStarts = screen.TransitionInStart;
			calledWhenAnimationIsDone = screen.TransitionInComplete;
		}

		//keep everything neat and clean!
		LeanTween.cancel(screen.gameObject);

		// The cancel just above stops any tween still running on this screen, so a new transition
		// replaces one in progress. Slide cases pick a start and end on one axis around finalPos,
		// while fade cases ignore position and movementAmount.
		switch (transitionType) {
		// Example with finalPos.y 0 and movementAmount 500: coming in tweens y from 500 to 0,
		// going out from 0 to -500.
		case RC_GameScreen.TransitionType.SlideDown:

			//calculate the move value        
			if (transitionIn) {
				pos = finalPos.y;
			} else {
				pos = finalPos.y - movementAmount;
			}

			//calculate the start position
			if (transitionIn) {
				startPos = finalPos.y + movementAmount;
			} else {
				startPos = finalPos.y;
			}

			// UI screens tween their RectTransform; other screens tween the GameObject's local
			// position.
			if (screen.isUI) {
				LeanTween.moveY(screen.gameObject.GetComponent < RectTransform > (), pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			} else {
				LeanTween.moveLocalY(screen.gameObject, pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			}
			break;
		// Same pattern on x: with finalPos.x 0 and movementAmount 500, in goes from 500 to 0 and
		// out goes from 0 to -500.
		case RC_GameScreen.TransitionType.SlideLeft:

			//calculate the move value        
			if (transitionIn) {
				pos = finalPos.x;
			} else {
				pos = finalPos.x - movementAmount;
			}

			//calculate the start position
			if (transitionIn) {
				startPos = finalPos.x + movementAmount;
			} else {
				startPos = finalPos.x;
			}

			if (screen.isUI) {
				LeanTween.moveX(screen.gameObject.GetComponent < RectTransform > (), pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			} else {
				LeanTween.moveLocalX(screen.gameObject, pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			}
			break;
		// Opposite of SlideLeft: in goes from x minus movementAmount to x, out from x to x plus
		// movementAmount.
		case RC_GameScreen.TransitionType.SlideRight:
			//calculate the move value        
			if (transitionIn) {
				pos = finalPos.x;
			} else {
				pos = finalPos.x + movementAmount;
			}

			//calculate the start position
			if (transitionIn) {
				startPos = finalPos.x - movementAmount;
			} else {
				startPos = finalPos.x;
			}

			if (screen.isUI) {
				LeanTween.moveX(screen.gameObject.GetComponent < RectTransform > (), pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			} else {
				LeanTween.moveLocalX(screen.gameObject, pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			}
			break;
		// Opposite of SlideDown: in rises from y minus movementAmount to y, out from y to y plus
		// movementAmount.
		case RC_GameScreen.TransitionType.SlideUp:

			//calculate the move value        
			if (transitionIn) {
				pos = finalPos.y;
			} else {
				pos = finalPos.y + movementAmount;
			}

			//calculate the start position
			if (transitionIn) {
				startPos = finalPos.y - movementAmount;
			} else {
				startPos = finalPos.y;
			}

			if (screen.isUI) {
				LeanTween.moveY(screen.gameObject.GetComponent < RectTransform > (), pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			} else {
				LeanTween.moveLocalY(screen.gameObject, pos, transitionTime).setFrom(startPos).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			}
			break;
		// Fade direction comes from the type, not from transitionIn, so FadeOutUI set as an
		// in-type fades the screen out while showing it. This case tweens a plain 0 to 1 value on
		// UIGroup's object and passes each step to UpdateUIAlpha.
		case RC_GameScreen.TransitionType.FadeInUI:
			LeanTween.value(screen.UIGroup.gameObject, 0f, 1, transitionTime).setOnUpdate((float valueUpdated) => {
				screen.UpdateUIAlpha(valueUpdated);
			}).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeOutUI:
			LeanTween.value(screen.UIGroup.gameObject, 1, 0f, transitionTime).setOnUpdate((float valueUpdated) => {
				screen.UpdateUIAlpha(valueUpdated);
			}).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeIn3D:
			LeanTween.alpha(screen.gameObject, 1, transitionTime).setFrom(0).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeOut3D:
			LeanTween.alpha(screen.gameObject, 0, transitionTime).setFrom(1).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeInTextUI:
			LeanTween.textAlpha(screen.GetComponent < RectTransform > (), 1, transitionTime).setFrom(0).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeOutTextUI:
			LeanTween.textAlpha(screen.GetComponent < RectTransform > (), 0, transitionTime).setFrom(1).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeInImageUI:
			LeanTween.alpha(screen.GetComponent < RectTransform > (), 1, transitionTime).setFrom(0).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		case RC_GameScreen.TransitionType.FadeOutImageUI:
			LeanTween.alpha(screen.GetComponent < RectTransform > (), 0, transitionTime).setFrom(1).setEase(easeType).setOnComplete(calledWhenAnimationIsDone);
			break;
		// An unlisted type creates no tween, so the completion callback never fires, though the
		// start callback below still does.
		default:
			break;
		}

		// Runs for both in and out transitions, so hidden screens stay active at their out
		// position or faded alpha.
		screen.gameObject.SetActive(true);
		
		// Fires after the tween is scheduled and the object is active.
		calledWhenAnimationStarts();
	}
}

/*
 * Persistent singleton that owns game state, pausing, scene loading, time scale and camera shake,
 * and reports changes through static events. Update polls the pause key and switches between
 * Playing and Paused. LoadScene loads synchronously, then a coroutine polls every 0.02 seconds
 * until the scene reports loaded and fires OnSceneLoaded. SetTimeForDuration changes the time
 * scale, waits, then tweens it back to 1, firing start and completion events.
 */
using UnityEngine;
using System.Collections;

public class RC_GameManager : MonoBehaviour {

	#region Singleton Class
	/// <summary>
	/// Awake claims this for the first manager and destroys any later one.
	/// </summary>
	private static RC_GameManager _instance;
	#endregion

	public enum GameState {
		SplashScreen,
		MainMenu,
		Options,
		Credits,
		PlayerSelect,
		LevelSelect,
		PlayingBegin,
		Playing,
		PlayingEnd,
		Paused,
		Shopping,
		Upgrade,
		Cutscene,
		None
	}

	public GameState startState = GameState.MainMenu;
	public delegate void EndGameEvent();
	public delegate void GameStateChangedEvent (GameState currentState, GameState nextState);
	public delegate void SceneLoadedEvent ();
	public delegate void TimeResetCompleteEvent ();
	public delegate void TimeResetEvent ();
	public static event TimeResetEvent OnTimeResetStart;
	public static event TimeResetCompleteEvent OnTimeResetComplete;
	public static event GameStateChangedEvent OnGameStateChanged;
	public static event SceneLoadedEvent OnSceneLoaded;
	public static event EndGameEvent OnEndGame;

	[Header("Pause Options")]
	public KeyCode pauseKey = KeyCode.Escape;
	public GameState pauseResumeState = GameState.Playing;

	/// <summary>
	/// Awake overwrites this with startState.
	/// </summary>
	private GameState		_gameState = GameState.MainMenu;
	private GameState		_prevState = GameState.None;
	private Coroutine		_resetTimeCoroutine;

	public GameState CurrentGameState {
		get { return _gameState; }
		set {
			// check for changes
			if ( value == _gameState ) {
				return;
			}

			// update vars
			switch ( _gameState ) {
				case GameState.SplashScreen:
					break;
				case GameState.MainMenu:
					break;
				case GameState.Options:
					break;
				case GameState.Credits:
					break;
				case GameState.PlayerSelect:
					break;
				case GameState.LevelSelect:
					break;
				case GameState.PlayingBegin:
					break;
				case GameState.Playing:
					break;
				case GameState.PlayingEnd:
					break;
				case GameState.Paused:
					SetTime(1f);
					break;
				case GameState.Shopping:
					break;
				case GameState.Upgrade:
					break;
				case GameState.Cutscene:
					break;
				case GameState.None:
					break;
			}

			// inform listeners
			if ( OnGameStateChanged != null
			) {
				// Listeners run before _gameState changes, so reading CurrentGameState inside a
				// handler still gives the old state.
				OnGameStateChanged ( _gameState, value );
				print("OnGameStateChanged called");
			} else {
				print("OnGameStateChanged not called");
			}
			_prevState = _gameState;
			_gameState = value;

			Debug.Log ("Current: " + _gameState + " Previous: " + _prevState);
		}
	}

	public GameState PreviousGameState {
		get {
			return _prevState;
		}
		private set { _prevState = value; }
	}

	#region Singleton Properties
	public static RC_GameManager instance {
		get {
			if ( _instance == null
			) {
				//If _instance hasn't been set yet, we grab it from the scene!
				//This will only happen the first time this reference is used.
				_instance = GameObject.FindObjectOfType < RC_GameManager > ();
				if ( _instance == null
				) {
					GameObject go = new GameObject ( "_GameManager" );
					_instance = go.AddComponent < RC_GameManager > ();
				}
				DontDestroyOnLoad ( _instance.gameObject );
			}
			return _instance;
		}
	}
	#endregion

	void Awake () {
		// Singleton
		if ( _instance == null
		) {
			//If I am the first instance, make me the Singleton
			_instance = this;
			// DontDestroyOnLoad on the component keeps its whole root object across loads.
			DontDestroyOnLoad ( this );
		} else {
			//If a Singleton already exists and you find
			//another reference in scene, destroy it!
			if ( this != _instance
			) {
				Destroy ( this.gameObject );
			}
		}
		_gameState = startState;
	}

	void Start () {
		// Screen setup runs here and again after each LoadScene through FixEverything.
		RC_GameScreenManager.Instance.Init();
	}

	void Update () {
		CheckUserInput ();
	}

	// check for pausing here
	void CheckUserInput ()  {
		if ( Input.GetKeyDown ( pauseKey )
		) {
			// Resuming goes to pauseResumeState, and the setter's Paused branch restores normal
			// time; the key is ignored in any state other than Playing or Paused.
			if ( CurrentGameState == GameState.Paused
			) {
				Debug.Log ("Game is resumed");
				CurrentGameState = pauseResumeState;
			} else if ( CurrentGameState == GameState.Playing
			) {
				Debug.Log ("Game is paused");
				// The state changes before time freezes, so OnGameStateChanged listeners still run
				// at the old time scale.
				CurrentGameState = GameState.Paused;
				SetTime ( 0 );
			}
		}
	}

	public void EndGame () {
		// inform listeners
		if ( OnEndGame != null
		) {
			OnEndGame ();
		}
	}

	public static void ShakeCamera () {
		// Default shake: amount 1 for 0.42 seconds about the up axis, on the main camera.
		ShakeCamera ( 1f, 0.42f, Vector3.up );
	}

	public static void ShakeCamera (Camera cam, float shakeAmount, float shakeTime, Vector3 shakeAxis) {
		// iTween shakes the camera's rotation by shakeAxis scaled by shakeAmount for shakeTime
		// seconds.
		iTween.ShakeRotation ( cam.gameObject, shakeAxis * shakeAmount, shakeTime );
	}

	public static void ShakeCamera (float shakeAmount, float shakeTime) {
		ShakeCamera ( shakeAmount, shakeTime, Vector3.up );
	}

	public static void ShakeCamera (float shakeAmount, float shakeTime, Vector3 shakeAxis) {
		iTween.ShakeRotation ( Camera.main.gameObject, shakeAxis * shakeAmount, shakeTime );
	}

	public void SaveData () {
		Debug.LogWarning ( "TODO Save Data..." );
	}

	public void LoadData () {
		Debug.LogWarning ( "TODO Load Data..." );
	}

	public void LoadScene ( string sceneName ) {
		LoadScene ( sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single );
		// Invoke counts scaled time, so under time scale 0 this re-initialisation waits until time
		// resumes.
		Invoke("FixEverything", 0.02f);
	}

	public void FixEverything() {
		RC_GameScreenManager.Instance.Init();
	}

	public void LoadScene ( string sceneName, UnityEngine.SceneManagement.LoadSceneMode loadMode ) {
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadMode);
		StartCoroutine ( CheckIfLoaded ( sceneName ) );
	}

	public void UnloadScene (string sceneName) {
		UnityEngine.SceneManagement.SceneManager.UnloadScene(sceneName);
	}

	private IEnumerator CheckIfLoaded ( string sceneName ) {
		// If the scene is loaded, fires OnSceneLoaded once; otherwise it waits 0.02 scaled seconds
		// and starts a fresh copy of itself, so polling goes on until the scene is found.
		if ( UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName).isLoaded) {
			Debug.Log("scene [" + sceneName + "] is loaded.");
			if ( OnSceneLoaded != null
			) {
				OnSceneLoaded();
			}
		} else {
			yield return new WaitForSeconds(0.02f);
			Debug.LogWarning ( "Waiting for scene [" + sceneName + "] to load..." );
			StartCoroutine ( CheckIfLoaded ( sceneName ) );
		}
	}

	// Freezes the game if passing in 0
	public void SetTime ( float timeScale ) {
		Time.timeScale = timeScale;
		// The physics step scales with time: at 0.5 it becomes 0.01 seconds. Phony's master pitch
		// follows, so audio slows with the game.
		Time.fixedDeltaTime = 0.02F * Time.timeScale;
		Phony.Instance.SetMasterPitch(timeScale);
	}

	public void SetTimeForDuration ( float timeScale, float duration ) {
		// If time is already altered, any reset tween running on this object is cancelled so it
		// cannot overwrite the new scale.
		if ( Time.timeScale != 1f
		) {
			LeanTween.cancel ( gameObject );
		}

		SetTime ( timeScale );
		// Stops only a pending reset, so scene-load checks keep polling.
		if ( _resetTimeCoroutine != null
		) {
			StopCoroutine ( _resetTimeCoroutine );
		}
		// WaitForSeconds runs on scaled time, so the duration is scaled to real seconds: scale 0.5
		// and duration 2 give 1 scaled second, about 2 real seconds.
		_resetTimeCoroutine = StartCoroutine ( ResetTimeCoroutine ( duration * Time.timeScale ) );
	}

	private IEnumerator ResetTimeCoroutine ( float waitTime) {
		yield return new WaitForSeconds ( waitTime );

		// Tweens from the current scale to 1 over 0.5 real seconds, ignoring time scale and
		// calling SetTime on each step.
		LeanTween.value ( gameObject, Time.timeScale, 1f, 0.5f ).setOnUpdate ( ResettingTime ).setOnComplete ( ResetTimeComplete ).setIgnoreTimeScale ( true );
		if ( OnTimeResetStart != null
		) {
			OnTimeResetStart ();
		}
	}

	private void ResettingTime ( float value ) {
		SetTime ( value );
	}

	private void ResetTimeComplete () {
		// Sets exactly 1 at the end of the tween before announcing completion.
		SetTime ( 1f );
		if ( OnTimeResetComplete != null
		) {
			OnTimeResetComplete ();
		}
	}
}

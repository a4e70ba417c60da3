using UnityEngine;

namespace UnityStandardAssets.Utility
{
	[RequireComponent(typeof(GUIText))]
	[AddComponentMenu ("Recourse/Util/FPS Counter")]
	public class RC_FPSCounter : MonoBehaviour {
		public float updateInterval = 0.5f;
		public int callsToAverage = 60;
		public TextAnchor alignPosition = TextAnchor.UpperCenter;

		//fps measured over the set interval
		private float accum = 0; 
		//Frames drawn over the interval
		private int frames = 0; 
		//Left time for current interval
		private float timeleft; 
		//fpsMeasured every updateInterval
		private float fps;
		//avgFrames every callsToAverage
		private int averagedCalls = 0;
		
		//colors
		public Color highFps = Color.green;
		public Color medFps = Color.yellow;
		public Color lowFps = Color.red;

		private float currentAvgFPS = 0f;
		private GUIText _guiText;
		private string formattedString = string.Empty;
		
		void Start()
		{
			_guiText = GetComponent<GUIText>();
			timeleft = updateInterval;
			// Moves the viewport-space position to the matching screen edge; middle anchors keep
			// the current position.
			switch (alignPosition) {
				case TextAnchor.UpperLeft:
					transform.position = new Vector3 (0f, 1f, 0f);
					break;
				case TextAnchor.UpperCenter:
					transform.position = new Vector3 (0.5f, 1f, 0f);
					break;
				case TextAnchor.UpperRight:
					transform.position = new Vector3 (1f, 1f, 0f);
					break;
				case TextAnchor.LowerLeft:
					transform.position = new Vector3 (0f, 0f, 0f);
					break;
				case TextAnchor.LowerCenter:
					transform.position = new Vector3 (0.5f, 0f, 0f);
					break;
				case TextAnchor.LowerRight:
					transform.position = new Vector3 (1f, 0f, 0f);
					break;
				default:
					break;
			}
			_guiText.anchor = alignPosition;
		}
	
		void Update()
		{
			timeleft -= Time.deltaTime;
			// Sums per-frame fps in real time, so accum divided by frames is the mean over the
			// interval, e.g. 30 frames of 1/60 s each gives 60; a paused game still counts.
			accum += 1f/Time.unscaledDeltaTime;
			++frames;

			//Interval Ended - Execute Logic
			if( timeleft <= 0.0 )
			{
				//Current measured fps
				fps = (accum/frames);

				formattedString = string.Format ("{0:F2} FPS", fps);
				_guiText.text = formattedString;

				_guiText.text += string.Format ("\n{0:F2} Average", MovingAverageFPS(fps));

				//Colors
				if(fps > 30)
					_guiText.material.color = highFps;
				else if(fps > 10)
					_guiText.material.color = medFps;
				else
					_guiText.material.color = lowFps;

				// Restarts from the full interval and drops any overshoot past zero.
				timeleft = updateInterval;
				accum = 0.0f;
				frames = 0;
			}
		}

		float MovingAverageFPS(float newFPS)
		{
			if(averagedCalls < callsToAverage)
				averagedCalls++;

			// A running mean that is exact for the first callsToAverage readings, after which each
			// new reading moves it by 1/callsToAverage of the difference.
			currentAvgFPS = currentAvgFPS + (newFPS - currentAvgFPS)/ averagedCalls;

			return currentAvgFPS;		
		}
	}
}

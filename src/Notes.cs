/*
 * Holds a free-text note, edited in the inspector as a multi-line box.
 */
using UnityEngine;

	public class Notes : MonoBehaviour {
		[TextArea(2,15)]
		public string quickNotes = string.Empty;
	}

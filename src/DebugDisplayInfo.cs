/*
 * Manages a set of debug UILabels by index: all are cleared on Start, and callers can clear one or
 * append text to it. With appendOnce, text is added only if the label does not already contain a
 * keyword, which defaults to the appended text itself.
 */
using System;
using UnityEngine;

public class DebugDisplayInfo : MonoBehaviour {

	#region Member Data
	public UILabel[] _infoLables;
	#endregion

	#region Unity Callback
	void Start() {
		Reset();
	}
	#endregion

	#region Public Interface
	public void Reset() {
		if (_infoLables == null) { return; }
		for ( int i = 0 ; i < _infoLables.Length ; i++ ) {
			_infoLables[i].text = string.Empty;
		}
	}

	public void Reset(int index) {
		// An index at or beyond the array length logs a warning and leaves every label unchanged.
		if (_infoLables == null || index >= _infoLables.Length) {
			Debug.LogWarning("Fail to reset. " +index+ " out of range of debug info lables.");
			return;
		}
		
		_infoLables[index].text = string.Empty;
	}

	public void Append(int index, string str, bool appendOnce = false, string appendOnceKeyword = "") {
		if (_infoLables == null || index >= _infoLables.Length) {
			Debug.LogWarning("Fail to append. " +index+ " out of range of debug info lables.");
			return;
		}

		bool isSafeToAppend = true;
		
		if ( appendOnce ) {

			if ( string.IsNullOrEmpty(appendOnceKeyword) ) {
				// Without a keyword the text guards itself: appending "Wind" with appendOnce does
				// nothing once "Wind" is already shown.
				appendOnceKeyword = str;
			}
			
			isSafeToAppend = !_infoLables[index].text.Contains(appendOnceKeyword);
		}

		if ( isSafeToAppend ) {
			_infoLables[index].text += str;
		}
	}
	#endregion
}

/*
 * Shows a confirmation box on click and fires onLongClick only from the yes button; any other left
 * click while the box is open, or disabling the object, hides the box again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ConfirmClickButton : MonoBehaviour {

	public UnityEvent onLongClick;
	public GameObject goBox;
	public GameObject btYes;
	public GameObject btNo;

	public void OnClick() {
		isClicking = true;
		goBox.SetActive (true);
	}
	public void OnYes() {
		if(onLongClick != null) onLongClick.Invoke();
	}
	public void OnNo() {
		Reset ();
	}
	
	private bool isClicking;
	void Awake () {
		Reset();
	}
	void OnDisable () {
		Reset();
	}
	void Update() {
		// A click that selects nothing, or selects something other than this button or either box
		// button, dismisses the box.
		if (isClicking && Input.GetMouseButtonDown(0)) {
			if (EventSystem.current.currentSelectedGameObject) {
				if (EventSystem.current.currentSelectedGameObject != gameObject 
				    && EventSystem.current.currentSelectedGameObject != btNo 
				    && EventSystem.current.currentSelectedGameObject != btYes) {
					Reset();
				}
			} else Reset();
		}
	}
	private void Reset() {
		isClicking = false;
		goBox.SetActive(false);
	}
}

/*
 * Tracks one finger on an on-screen button: StartMe builds a screen-space touch zone from the
 * GUITexture inset plus the transform position read as a screen fraction, and UpdateMe, fed each
 * touch by a caller, sets status 1 on a press inside it, 2 while held, 5 on release.
 */
using UnityEngine;

public class GuiButton : MonoBehaviour {
		public Rect touchZone;
		public int status;
		public bool left;
		public bool up;
	
		private GUITexture myGui;
		private int lastFingerId=-1;
		private bool isActive = true;
		public void StartMe()
		{
				isActive = true;
				myGui = (GUITexture)GetComponent(typeof(GUITexture));
				touchZone = myGui.pixelInset;
				touchZone.x += (transform.position.x * Screen.width);
				touchZone.y += (transform.position.y * Screen.height);
		}
		public void ResetButton(){
				lastFingerId = -1;
				status=0;
		}
		public void UpdateMe(Touch touch){
				if (isActive == false) return;
				if (touch.phase == TouchPhase.Began && touchZone.Contains(touch.position)){
						status=1;
						lastFingerId = touch.fingerId;
						// left and up mark which half of the zone the press began in; e.g. a touch
						// 30 into a 100-wide zone sets left.
						if (touch.position.x-touchZone.x<(touchZone.width/2)) left=true;
						else left = false;
						if (touch.position.y-touchZone.y<(touchZone.height/2)) up=true;
						else up = false;
				}else if(lastFingerId==touch.fingerId){
						if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved){
								status=2;
						}
						else{
								status=5;
						}
				}else return;
		}
		public void setActive(bool b)
		{
				isActive = b;
				if (!b)
						ResetButton();
		}
}

/*
 * Analog pad driven by one finger: StartMe caches the GUITexture inset as the touch zone and its
 * centre, and UpdateMe sets status like the buttons and writes position, either the raw touch
 * point or, with Normalize, the offset from the centre scaled to -1..1 per axis.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GuiPad : MonoBehaviour {
		public Vector2 position;
		public Rect touchZone;
		public int status;
		public bool Normalize;
	
		private GUITexture myGui;
		private Vector2 guiCenter;

		private int lastFingerId=-1;
		private bool isActive;
		private	float touchZoneHDiv2;
		private	float touchZoneWDiv2;
	
		public void StartMe()
		{
				isActive = true;
				myGui = (GUITexture)GetComponent(typeof(GUITexture));
				touchZone = myGui.pixelInset;
				
				touchZoneWDiv2 = touchZone.width *.5f;
				touchZoneHDiv2 = touchZone.height * .5f;
				guiCenter = new Vector2(touchZone.x + touchZoneWDiv2, touchZone.y + touchZoneHDiv2);// centre pad
	
		}
		public void ResetPad(){
				lastFingerId = -1;
				status=0;
				position=Vector2.zero;
		}
	
		public void UpdateMe(Touch touch)
		{
				if (isActive == false) return;
				// A press that lands on an EventSystem UI element does not capture the pad.
				if (touch.phase == TouchPhase.Began && touchZone.Contains(touch.position) && !EventSystem.current.IsPointerOverGameObject(touch.fingerId)){
						status=1;
						lastFingerId = touch.fingerId;
				}else if(lastFingerId==touch.fingerId){
						if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
								status=2;
						}
						else {
								status=5;
						}
				}else return;
				if (Normalize) {
						
						position.x = Mathf.Clamp((touch.position.x-guiCenter.x)/touchZoneWDiv2,-1,1);
						position.y = Mathf.Clamp((touch.position.y-guiCenter.y)/touchZoneHDiv2,-1,1);
				} else {
						position.x = touch.position.x;
						position.y = touch.position.y;
				}
		}
		
		public void setActive(bool b)
		{
				isActive = b;
				if (!b)
						ResetPad();
		}
}

/*
 * Left/right pad that turns a held touch into a position.x ramp toward -1 or 1: UpdateMe picks the
 * side of the zone centre the finger is on and steps position.x toward it at 2.2 per second, while
 * Update, whenever status is 0, slides position.x back to zero at 10 per second.
 */
using UnityEngine;

public class GuiPadHorizontale : MonoBehaviour {
		public Vector2 position;
		public Rect touchZone;
		public int status;
	
		private GUITexture myGui;
		private Vector2 guiCenter;
		
		private Vector2 targetPosition;
		private int lastFingerId=-1;
		private bool isActive;
		private	float touchZoneHDiv2;
		private	float touchZoneWDiv2;
	
		public void StartMe()
		{
				isActive = true;
				position=Vector2.zero;
				targetPosition=Vector2.zero;
				
				myGui = (GUITexture)GetComponent(typeof(GUITexture));
				touchZone = myGui.pixelInset;
				
				touchZoneWDiv2=touchZone.width*.5f;
				touchZoneHDiv2=touchZone.height*.5f;
				guiCenter = new Vector2(touchZone.x + touchZoneWDiv2, touchZone.y + touchZoneHDiv2);// centre pad
		}
		void OnDisable (){
				ResetPad();
		}
		public void ResetPad(){
				lastFingerId = -1;
				status=0;
				position = Vector2.zero;
				targetPosition=Vector2.zero;
		}

		
		public void UpdateMe(Touch touch){
				if (isActive == false)
						return;
				if (touch.phase == TouchPhase.Began && touchZone.Contains(touch.position)){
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

				
				// Mathf.Sign returns 1 for zero, so a touch exactly on the centre counts as right.
				targetPosition.x=Mathf.Sign(touch.position.x-guiCenter.x);

				// Switching sides drops position.x to zero first, so the ramp restarts from the
				// centre instead of sweeping across.
				if (targetPosition.x != Mathf.Sign(position.x)) position.x = 0;
				if(position.x>targetPosition.x){
						position.x-=(Time.deltaTime*2.2f);
						if(position.x<targetPosition.x) position.x=targetPosition.x;
				}else if(position.x<targetPosition.x){
						position.x+=(Time.deltaTime*2.2f);
						
						if(position.x>targetPosition.x) position.x=targetPosition.x;
				}
		}
		void Update(){
				if (status==0 ) {
						if(!Mathf.Approximately(0,position.x)){
								float newStep=10f*Time.deltaTime;
								// The last step snaps to zero so position.x never overshoots, e.g.
								// 0.05 with a 0.16 step becomes 0.
								if(Mathf.Abs(newStep)>Mathf.Abs(position.x)){
										position.x=0;
								}else{
										if(position.x>0)position.x-=newStep;
										else  position.x+=newStep;
								}
						}
				}
		}
		public void setActive(bool b)
		{
				isActive = b;
				if (!b)
						ResetPad();
		}
}

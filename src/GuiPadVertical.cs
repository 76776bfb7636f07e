/*
 * Pad with two regions: a finger on the right part of the texture sets position.y to 1 above a
 * line or -1 below it, while the left part sets position.x to 1 when high enough and swaps in
 * texturePadNos. Values change instantly, the texture reflects pressed, normal or nos state, and
 * ResetPad or disabling restores zeros and the normal texture.
 */
using UnityEngine;

public class GuiPadVertical : MonoBehaviour {
		public Vector2 position;
		public Rect touchZone;
		public int status;
	
		private GUITexture myGui;
		
		private Vector2 targetPosition;
		private int lastFingerId= -1;
		private bool isActive;
	
		public Texture2D texturePadNormal;
		public Texture2D texturePadNos;
		public Texture2D texturePadPressed;
		private bool isTexturePadNos;
		private float PositionY0;
		private float PositionNosX;
		private float PositionNosY;
	
		public void StartMe() {
				isActive = true;
				position = Vector2.zero;
				targetPosition = Vector2.zero;
				
				myGui = (GUITexture)GetComponent (typeof(GUITexture));
				touchZone = myGui.pixelInset;
				
				// Split lines are fixed fractions of the inset: 37% up for the y sign, 49% across
				// for the region, 60% up for the x flag.
				PositionY0 = myGui.pixelInset.y + myGui.pixelInset.height * 0.37f;
				PositionNosX = myGui.pixelInset.x + myGui.pixelInset.width * 0.49f;
				PositionNosY = myGui.pixelInset.y + myGui.pixelInset.height * 0.6f;
		}
		void OnDisable (){
				ResetPad();
		}
		public void ResetPad(){
				lastFingerId = -1;
				status=0;
				position = Vector2.zero;
				targetPosition = Vector2.zero;
				isTexturePadNos = false;
				myGui.texture = texturePadNormal;
		}

		
		public void UpdateMe(Touch touch){
				if (isActive == false)
						return;
				if (touch.phase == TouchPhase.Began && touchZone.Contains(touch.position)){
						status=1;
						lastFingerId = touch.fingerId;
						myGui.texture=texturePadPressed;
				}else if(lastFingerId==touch.fingerId){
						if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
								status=2;
						}
						else {
								status=5;
						}
				}else return;
		
			if (touch.position.x>=PositionNosX) { 
									if(touch.position.y>=PositionY0 ) targetPosition.y=1;
										else targetPosition.y=-1;
										// isTexturePadNos keeps the texture from being reassigned
										// on every touch update; it changes only on entering or
										// leaving the nos area.
										if(isTexturePadNos) {
												isTexturePadNos=false;
												myGui.texture=texturePadPressed;
										}
									targetPosition.x=0;
							} else {
									targetPosition.y=0;
				if (touch.position.y>=PositionNosY) {
											if (isTexturePadNos==false) {
													isTexturePadNos=true;
													myGui.texture=texturePadNos;
											}
											targetPosition.x=1;// autoriser nos
								} else {
											if (isTexturePadNos) {
													isTexturePadNos=false;
													myGui.texture=texturePadPressed;
											}
											targetPosition.x=0;
								}
						}
				// Each update replaces position outright, with no easing.
				position.y = targetPosition.y;
				position.x = targetPosition.x;
		}

		public void setActive(bool b)
		{
				isActive = b;
				if (!b)
						ResetPad();
		}
}

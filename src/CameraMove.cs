using UnityEngine;

public class CameraMove : MonoBehaviour {

	[Header("CONFIG CAR")]
	public float CAR_DistanceDefault = 5.6f;
	public float CAR_AngleDefault = 8;
	public float CAR_heightDamping = 0.15f;
	public float CAR_rotationDamping = 0.05f;
	public float CAR_VectorUP = 0.6f;
	public float CAR_cameraChangeSpeed = 3;
	public Vector2 CAR_minAngle;
	
	[Header("CONFIG CHARACTER")]
	public float CHAR_DistanceDefault = 4;
	public float CHAR_AngleDefault = 10;
	public float CHAR_heightDamping = 0.1f;
	public float CHAR_rotationDamping = 0.025f;
	public float CHAR_VectorUP = 1.6f;
	public float CHAR_cameraChangeSpeed = 3;
	public Vector2 CHAR_minAngle;
	
	
	[Header("CONFIG RAGDOLL")]
	public float RAG_DistanceDefault = 4;
	public float RAG_AngleDefault = 10;
	public float RAG_heightDamping = 0.1f;
	public float RAG_rotationDamping = 0.025f;
	public float RAG_VectorUP = 0.0f;
	public float RAG_cameraChangeSpeed = 0.7f;
	public Vector2 RAG_minAngle;
	public float InitDistance;
	public float InitHeight;
	public float isPlayerTransition;
	public float goalDistance;
	public float currentHeight;
	public float distance;
	private float cameraChangeSpeed;

	private float heightDamping;
	private float rotationDamping;
	private float vectorUP;
	private Vector2 minAngle;
	private Transform target;
	public Vector3 targetPosition;
	private Transform thisTransform;

	[Header("CONFIG INIT")]
	public Vector3 rotateView = new Vector3(0f,-110f,0f);
	private Vector3 velocity = Vector3.zero;
	private int layerMask =  1<<9|1<<14|1<<15;
	private Vector3 normalCam;
	private Quaternion currentRotation;
	private Vector3 direction;
	private Vector3 backwardUp;
	private RaycastHit hit;
	private Camera myCamera;

	[Header("REALTIME")]
	public bool isRotation = true;
	private float currentRotationAngle;
	private bool isRetourAngleNormal = true;

	private bool isWinning;
	private float countWinning;
	private float angleTargetOnGround;

	private bool isDecroching;
	private float decrocheDist, decrocheSpeed, decrocheTime, timescaleCount;
	private Vector3 decrochePos;



	void Awake () {
		myCamera = Camera.main;
		thisTransform = transform;
	}

	void SetisWinning()
	{
		isWinning = true;
	}
	public void SetWinningCam()
	{
		isWinning = false;
		countWinning = 0;
		Invoke("SetisWinning",1);
	}

	void FixedUpdate () {
		if(Config.Step == 6 && Config.PlayerControl == Config.PlayerControlEnum.Car)
			return;

		if(Config.Step == 9 && isWinning)
		{
			countWinning += Time.fixedDeltaTime;
			if(countWinning < 10)
			{
				thisTransform.position += (Vector3.up*0.5f-thisTransform.forward )* Time.fixedDeltaTime;
			}
		}else
		if ((target != null)) {
			if(isDecroching)
			{
				targetPosition = target.position + Vector3.up * vectorUP;
				decrochePos += target.forward * Time.fixedDeltaTime * decrocheSpeed;
				thisTransform.position = decrochePos;
				thisTransform.LookAt(targetPosition);
				if(myCamera.fieldOfView < 60)
					myCamera.fieldOfView += Time.fixedDeltaTime * 35;

				timescaleCount += Time.fixedDeltaTime;
				if(timescaleCount < decrocheTime/2)
				{
					if(Time.timeScale > 0.3f)
						Time.timeScale -= Time.fixedDeltaTime*2;
				}else
				{
					if(Time.timeScale < 1f)
						Time.timeScale += Time.fixedDeltaTime*2;
				}
				Time.timeScale = Mathf.Clamp(Time.timeScale,0.3f,1);
				#if !UNITY_5_2 && !UNITY_5_3
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
				#endif  
			}else
			{
				cameraClassic();
				cameraClassicRotate();
			}
		}
	}

	private void cameraClassicRotate()
	{
		normalCam = target.position + Vector3.up * vectorUP + direction*distance;
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, target.eulerAngles.y, rotationDamping);
		currentHeight = Mathf.Lerp(currentHeight, normalCam.y, heightDamping);
	}

	private void cameraClassic()
	{
			if(isRetourAngleNormal && isRotation)
			{
				if(Mathf.Abs(rotateView.x) < 0.1f && Mathf.Abs(rotateView.y) < 0.1f && Mathf.Abs(rotateView.z) < 0.1f)
				{
					rotateView = Vector3.zero;
					isRotation = false;
				}else
					rotateView = Vector3.SmoothDamp(rotateView, Vector3.zero, ref velocity,0.3f,140);
			}
			if(isPlayerTransition>0)
			{
				isPlayerTransition -= Time.fixedDeltaTime;
				targetPosition = Vector3.Lerp(targetPosition,target.position + Vector3.up * vectorUP,1-isPlayerTransition/cameraChangeSpeed);
			}else targetPosition = target.position + Vector3.up * vectorUP;
		 
			if (!Mathf.Approximately(distance, goalDistance)) {
				distance = Mathf.Lerp(distance, goalDistance, Time.deltaTime*6);
			}
			
			currentRotation = Quaternion.Euler(rotateView.x, currentRotationAngle + rotateView.y, rotateView.z);
			if(Config.PlayerControl == Config.PlayerControlEnum.Car)
			{
				angleTargetOnGround = Mathf.Lerp(angleTargetOnGround,Mathf.Clamp(Vector3.Angle(Vector3.up,target.forward)-90,-10,40),Time.fixedDeltaTime*3);
			}else
				angleTargetOnGround = 0;
			direction = currentRotation * (Quaternion.Euler(angleTargetOnGround,0,0 ) * backwardUp);
			normalCam = targetPosition + direction * distance;
			normalCam.y = currentHeight;
			if( Config.PlayerControl == Config.PlayerControlEnum.Ragdoll)
			{
				thisTransform.position = normalCam;
			}else{
				if (Physics.SphereCast (targetPosition, 0.35f, direction, out hit, goalDistance, layerMask)) {
					distance = hit.distance;
					normalCam = targetPosition + direction*distance;
				} 
				thisTransform.position = normalCam;
			}
			thisTransform.LookAt(targetPosition);

	}

	public void setRotate(Vector3 rotate)
	{
		if(Config.PlayerControl != Config.PlayerControlEnum.Car)
			return;

		rotateView = rotateView + rotate;
		if(rotateView.x < minAngle.x)
			rotateView.x = minAngle.x;
		if(rotateView.x > minAngle.y)
			rotateView.x = minAngle.y;

				isRotation = true;
	}

	public void setResetView(bool b)
	{
		isRetourAngleNormal = b;
	}

	public void DecrocheAndGo(Vector3 pos, float speed, float time, bool slowmotion)
	{
		if(isDecroching)
			return;
		isDecroching = true;
		decrochePos = pos;
		decrocheSpeed = speed;
		decrocheTime = time;
		if(slowmotion)
		{
			timescaleCount = 0;
		}else
		{
			timescaleCount = 100;
		}
		myCamera.fieldOfView = 40;
		GetComponent<AudioSource>().Play();
		Invoke("StopDecroche",time);
	}
	private void StopDecroche()
	{
		myCamera.fieldOfView = 60;
		Time.timeScale = 1f;
		#if !UNITY_5_2 && !UNITY_5_3
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		#endif        
		isDecroching = false;
	}

	public void ChangeControlFocus(Config.PlayerControlEnum controler, bool init)
	{
		if(!init && controler == Config.PlayerControl)
			return;

		Config.PlayerControl = controler;
		Config.MyGUI.ChangeControl();

		if(controler == Config.PlayerControlEnum.Car)
		{
			target = Config.MyPlayer.transform;
			goalDistance = CAR_DistanceDefault;
			backwardUp = new Vector3(0f, Mathf.Sin(CAR_AngleDefault*Mathf.PI/180),-1f).normalized;
			minAngle = CAR_minAngle;
			heightDamping = CAR_heightDamping;
			rotationDamping = CAR_rotationDamping;
			vectorUP = CAR_VectorUP;
			cameraChangeSpeed = CAR_cameraChangeSpeed;
			Config.MyPlayer.InputChangeControl(true);
			Config.MyCharacter.InputChangeControl(false);
			Config.MyPlayer.ActiveCollider(false);
			ActiveControl();
		}else	
		if(controler == Config.PlayerControlEnum.Character)
		{
			target = Config.MyCharacter.transform;
			goalDistance = CHAR_DistanceDefault;
			backwardUp = new Vector3(0f, Mathf.Sin(CHAR_AngleDefault*Mathf.PI/180),-1f).normalized;
			minAngle = CHAR_minAngle;
			heightDamping = CHAR_heightDamping;
			rotationDamping = CHAR_rotationDamping;
			vectorUP = CHAR_VectorUP;
			cameraChangeSpeed = CHAR_cameraChangeSpeed;
			if(Config.MyPlayer)
				Config.MyPlayer.InputChangeControl(false);
			Config.MyCharacter.InputChangeControl(true);
			if(Config.MyPlayer)
				Config.MyPlayer.ActiveCollider(true);
			if(Config.SCENE == Config.SceneEnum.CHAPTER1 )
				Invoke("ActiveControl",1.9f);
		}else	
		if(controler == Config.PlayerControlEnum.Ragdoll)
		{
			target = Config.MyCharacter.ragdoll.Hips;
			goalDistance = RAG_DistanceDefault;
			backwardUp = new Vector3(0f, Mathf.Sin(RAG_AngleDefault*Mathf.PI/180),-1f).normalized;
			minAngle = RAG_minAngle;
			heightDamping = RAG_heightDamping;
			rotationDamping = RAG_rotationDamping;
			vectorUP = RAG_VectorUP;
			cameraChangeSpeed = RAG_cameraChangeSpeed;
			if(Config.MyPlayer)
				Config.MyPlayer.InputChangeControl(false);
			Config.MyCharacter.InputChangeControl(false);
		}else target = null;


		if(!init)
			isPlayerTransition = cameraChangeSpeed;
		else
		if(target)
		{
			if(controler == Config.PlayerControlEnum.Car)
				Config.MyPlayer.InputStartEngine(true);
			distance = InitDistance;
			currentHeight = target.position.y+InitHeight;
		}
	}

	void ActiveControl ()
	{
		Config.AllControl.SetActive(true);
	}
}

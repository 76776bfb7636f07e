/*
 * Drives the player's character every frame. Pad input, or an automatic walk toward moveTarget,
 * sets a speed and heading; these go to the animator and, while followPhysics is on, to the
 * rigidbody velocity. Awake registers the character globally and hands a back-reference to the
 * animator-side components. Touch UI calls the Input methods. Dead zones and terrain hits kill the
 * character through the ragdoll and fail the mission.
 */
using UnityEngine;

public class Character : MonoBehaviour {

	[Header("CONFIG")]
	public Animator animator;
	public GameObject[] AllMeshes;
	public CharacterSteer myCharSteer;

	public float speedSpeedLerp =0.2F;
	public float speedAngleLerp =6F;
	
	public float CharacterSpeed = 1F;
	public float DropTimeDead = 1F;// temps que met le bonhomme a disparaitre apres la mort.
	[Header("REALTIME")]
	public bool canControl = true;
	/// <summary>
	/// While on, Update drives rigidbody velocity, and when canControl is off it also runs the
	/// automatic walk.
	/// </summary>
	public bool followPhysics = true;


	/// <summary>
	/// Speed factor sent to the animator as Vertical and scaled by CharacterSpeed for velocity: 0
	/// to 0.75 from the pad, 0.4 on the automatic walk.
	/// </summary>
	public float directionMagnitude;
	public Vector3 goalHorizontalForward;
	public Vector3 horizontalForward;
	public Vector3 moveTarget;


	AnimatorEvents animatorEvents;
	[HideInInspector]
	public AnimatorMovement animatorMovement;
	[HideInInspector]
	public CharacterInteraction interaction;
	[HideInInspector]
	public RagdollController ragdoll;
	[HideInInspector]
	public IKController ik;
	Vector3 directionFromPad;
	
	[HideInInspector]
	public bool isMove;
	float currentAngle;
	float goalAngle;
	Rigidbody body;
	CameraMove myCam;
	float inputAxeX;
	float inputAxeY;
	[HideInInspector]
	public Transform originalParent;

	void Awake()
	{
		Config.MyCharacter = this;
		// The character object needs a parent here, and that parent is registered as the
		// character's root object.
		Config.MyCharacterGO = transform.parent.gameObject;
		myCam = Camera.main.GetComponent<CameraMove>();
		animatorMovement = animator.GetComponent<AnimatorMovement>();	
		animatorEvents = animator.GetComponent<AnimatorEvents>();	
		// AnimatorEvents dereferences this reference on every event it forwards.
		animatorEvents.character = this;
		body = GetComponent<Rigidbody>();
		animatorMovement.physicsRigidbody = body;
		animatorMovement.physicsTransform = transform;
		ik = animator.GetComponent<IKController>();
		myCharSteer = GetComponent<CharacterSteer>();
		interaction = GetComponent<CharacterInteraction>();
		ragdoll = animator.GetComponent<RagdollController>();
		animatorMovement.character = this;
		interaction.character = this;
		ragdoll.character = this;
		ik.character = this;
		myCharSteer.animator = animator;
		originalParent = transform.parent;
		horizontalForward = transform.forward;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(canControl)
		{
			GetInputUser();		
		}else if(followPhysics)
		{
			GetInputNoControl();
		}
		SetAnimatorVariables();
		animatorMovement.SetPositionRotation();

		// gestion des mouvements avec la physique dans le cas de la mort du giro, marcher vers un point etc...
		if(followPhysics)
		{
			// Only horizontal velocity is replaced and the body's y velocity is kept, so gravity
			// still acts; e.g. 0.75 with CharacterSpeed 1 gives 0.75 units/s forward.
			Vector3 velo = directionMagnitude*transform.forward*CharacterSpeed;
         	velo.y = body.velocity.y;
         	body.velocity = velo;
		}
	}



	///////////////////////////////////////////////////////

	// interface touch

	///////////////////////////////////////////////////////

	public void InputPadX(float x)
	{
		// The curve is sampled by magnitude and the sign is restored, so it only needs to cover 0
		// to 1; e.g. x = -0.5 becomes -curve(0.5).
		inputAxeX = Config.MyControlSetting.TURN_ATTENUATION.Evaluate(Mathf.Abs(x)) * Mathf.Sign(x);
	}

	public void InputPadY(float y)
	{
		inputAxeY = y;
	}
	public float GetInputPadX()
	{
		return inputAxeX;
	}
	public void InputInteraction(bool go)
	{	
		if(go && canControl)
		{
			StartGoToInteraction();
		}
		// Releasing interrupts even without control, while starting requires canControl.
		if(!go)
		{
			InterruptInteraction();
		}
	}
	public void InputKill()
	{
		// Only acts while Config.Step is 1; otherwise kill requests are ignored.
		if(Config.Step!=1){return;}
		ragdoll.EnableRagdoll();
		Config.myMissionManager.LostMission();
	}
	public void InputChangeControl(bool isActive)
	{
		if(isActive)// le player reprend controle, on actualise les components.
		{	
			GetComponent<Collider>().enabled = true;
			ik.enabled = true;
			interaction.enabled = true;
			enabled = true;
		}else
		{
			// Update stops once this component is disabled, so zeroed input and speed are pushed
			// to the animator right away.
			GetComponent<Collider>().enabled = false;
			inputAxeX = inputAxeY = 0;
			ik.enabled = false;
			interaction.enabled = false;
			enabled = false;
			StopCharacter();
			SetAnimatorVariables();
		}
	}

	public void InputReset()
	{
		inputAxeX = 	inputAxeY = 0;
	}







	///////////////////////////////////////////////////////

	// calcules input player

	///////////////////////////////////////////////////////


	void GetInputUser()
	{
		
		isMove = true;
		
		// Pad Y maps to x and pad X to z, so a straight-up push gives (1,0,0), the reference
		// forward, and an angle of 0.
		directionFromPad = new Vector3(inputAxeY,0,inputAxeX);
		
		Vector3 camForward =myCam.transform.forward;
		
		camForward.y =0;
		
			if(directionFromPad.magnitude>0)
			{	
				Vector3 forward = new Vector3(1,0,0);// les formules sont de base pour la camera donc la slelection ne se basait pas sur le meme transform
				// The sign of the cross product's y picks the side; e.g. a full right push gives
				// (0,0,1), cross y = 1, so +90.
				goalAngle = Vector3.Angle(forward,directionFromPad)*Mathf.Sign(Vector3.Cross(directionFromPad,forward).y);
				goalAngle = Mathf.Clamp(goalAngle,-160,160);// pour empecher le perso de faire un retour en arriere en tournant toujours dans le meme sens
				// The goal is the flattened camera forward turned by 80% of the current angle, and
				// it is kept as it was while the pad is idle.
				goalHorizontalForward = Quaternion.AngleAxis(currentAngle*0.8F,Vector3.up)*camForward;

			}else// le mec avance
			{			
				goalAngle = 0;
			
			}
		// currentAngle steps toward goalAngle at 500 degrees per second without overshoot; e.g. 0
		// to 90 takes about 0.18 s and ends at a 72 degree heading.
		if(currentAngle<goalAngle)
		{
			currentAngle+=Time.deltaTime*500F;
			if(currentAngle>goalAngle)
			{
				currentAngle = goalAngle;
			}
		}
		if(currentAngle>goalAngle)
		{
			currentAngle-=Time.deltaTime*500F;
			if(currentAngle<goalAngle)
			{
				currentAngle = goalAngle;
			}
		}
		
		// With speedAngleLerp 6, any frame longer than 1/6 s clamps the factor to 1 and snaps the
		// heading.
		horizontalForward = Vector3.Lerp(horizontalForward,goalHorizontalForward,Time.deltaTime*speedAngleLerp);
		


			// A full diagonal push has magnitude about 1.41 but is capped at 0.75, then lowered
			// further by the turn curve for sharp angles.
			directionMagnitude = Mathf.Clamp(directionFromPad.magnitude,0,0.75F);
			

			// on verifie que le mec avance assez lentement pour faire le virage demande
			float speedMaxForAngleTurn = Config.MyControlSetting.SPEED_ATTENUATION_TURN.Evaluate(Mathf.Abs(currentAngle));
		
			
			if(directionMagnitude>speedMaxForAngleTurn)
			{
				directionMagnitude = speedMaxForAngleTurn;
			}
		
	}

	void GetInputNoControl()// perso qui marche comme un zombie.
	{
		// Fixed walking pace toward moveTarget; the heading snaps there unless the interaction
		// asks for smoothing at rate 4.
		directionMagnitude = 0.4F;
		isMove = true;
		goalHorizontalForward = moveTarget-transform.position;
		if(!interaction.haveToSmoothRotate)
		{
			horizontalForward = goalHorizontalForward;
		}else{
			horizontalForward = Vector3.Lerp(horizontalForward,goalHorizontalForward,Time.deltaTime*4);
		}
	}

	public void StopCharacter()
	{
		// Update overwrites these next frame if canControl or followPhysics is still on.
		directionMagnitude = 0; 
		isMove = false ;
	}


	void SetAnimatorVariables()
	{
		// Vertical is damped over speedSpeedLerp seconds, advancing by the frame's time on each call.
		animator.SetFloat(	Animator.StringToHash("Vertical"),	directionMagnitude	,speedSpeedLerp	,Time.deltaTime	);
		animator.SetBool(	Animator.StringToHash("IsMove"),		isMove);
	}



	// interaction

	public void StartGoToInteraction()
	{
		interaction.StartGoToInteraction();
	}

	public void InterruptInteraction()
	{
		interaction.InterruptInteraction();
	}

	void OnTriggerEnter(Collider collision)
	{
		// Both this trigger and the terrain collision below go through InputKill's step check.
		if(collision.CompareTag("DeadZone"))
		{
			InputKill();
		}
	}
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Terrain"))
		{
			InputKill();
		}
	}
}

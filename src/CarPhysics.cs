/*
 * Drives the player kart: it registers itself as Config.MyPlayer, turns input calls into values on
 * the RCC_CarControllerV3 on the same object, and switches rigidbody drag depending on throttle
 * and ground contact. Update works out the signed forward speed, toggles the speed trail, eases
 * the controller's current top speed toward goalMaxSpeed, runs down the part-loss cooldown and
 * drives the get-in/get-out prompt. FixedUpdate counts grounded wheels and, during Step 1, pushes
 * the car upward when two or fewer touch. Hard, fast hits detach an intact part from the struck
 * side, while triggers handle camera cues, kill zones and riding moving platforms.
 * SetCustomMaxspeed, SetDefaultMaxspeed and SetNosSpeed all write goalMaxSpeed, so the latest call
 * decides the target.
 */
using UnityEngine;

/*===========================================
*
* Allows us to control the behavior of the kart
*
*==========================================*/
public class CarPhysics : MonoBehaviour
{
    /// <summary>
    /// Also read by InputMotor to pick the drag. FixedUpdate clears it when two or fewer wheels
    /// touch during Step 1, and sets it again on the next step that misses that case.
    /// </summary>
    public bool isGrounded = true; //flag to check wheter we are grounded or not

    [Header("CONFIG")]
    public DestructableCarPart[] destructRight;
    public DestructableCarPart[] destructLeft;
    public GameObject DestructEffect;

    public Transform DoorLeft;

    public InteractionCar interactionCar;

    public Transform SteerModel;
    public Transform heliSplash;
    /// <summary>
    /// Cooldown in seconds, copied into WaitUntilNextDestruct whenever a fast enough collision is
    /// processed.
    /// </summary>
    float TimeBwt2Destruct = 2f;


    public GameObject goCharacterInterractiveCar;

    [Header("RUNTIME")]
    public float Speed; //in m/s

    public float Speed01;
    /// <summary>
    /// Target that Update eases RCCController.maximumBrideSpeedCurrent toward, rather than a value
    /// applied at once.
    /// </summary>
    public float goalMaxSpeed;
    /// <summary>
    /// Base top speed that SetNosSpeed multiplies; in this file only SetCustomMaxspeed and
    /// SetDefaultMaxspeed write it.
    /// </summary>
    public float maximumBrideSpeed;

    /// <summary>
    /// Seconds left before another part may break off; Update lowers it each frame and it may end
    /// slightly below zero.
    /// </summary>
    public float WaitUntilNextDestruct = 0f;
    float currentSteer = 0f;
    public float goalSteer = 0f;

    public RCC_CarControllerV3 RCCController;

    public bool wantToUseNos;
    public bool isMovingPlatform;
    /// <summary>
    /// Number of overlapping "Moving" triggers, so the car is parented only on the first enter and
    /// unparented only on the last exit.
    /// </summary>
    public int nbPlatformCol;
    /// <summary>
    /// While true, FixedUpdate skips the upward push; a "DontAllege" trigger sets it, and leaving
    /// that trigger or InputReset clears it.
    /// </summary>
    public bool DontAllege;

    Rigidbody thisRigidbody;
    Transform thisTransform;
    ManageMission manageMission;

    ParticleSystem SpeedTrail;
    bool isSpeedTrailActive;
    /// <summary>
    /// Also sets the speed-trail threshold in Update: the trail starts above default × 1.35 × 0.85
    /// = 1.1475 × default, e.g. 114.75 for a default of 100.
    /// </summary>
    const float COEF_BOOST_SPEED = 1.35f;
    const float SPEED_REACH_BOOSTSPEED = 0.5f;

    //Turn
    Vector3 rotationSteer;
    CameraMove myCameraMove;

    /// <summary>
    /// Filled once in Awake from every collider under goCharacterInterractiveCar and switched
    /// together by ActiveCollider.
    /// </summary>
    Collider[] colCharacterInterractiveCar;

    void Awake()
    {
        Config.MyPlayer = this;
        // Each lookup here expects its object to exist; a missing "SpeedTrail" child or "Missions"
        // object makes the chained GetComponent call throw.
        SpeedTrail = transform.Find("SpeedTrail").GetComponent<ParticleSystem>();
        isSpeedTrailActive = false;
        SpeedTrail.EnableEmission(false);
        thisRigidbody = GetComponent<Rigidbody>();
        RCCController = GetComponent<RCC_CarControllerV3>();
        thisTransform = transform;
        manageMission = GameObject.Find("Missions").GetComponent<ManageMission>();
        RCCController.useExhaustFlame = false;
        // Starting the goal at the controller's default gives Update's easing a target from the
        // first frame.
        goalMaxSpeed = RCCController.maximumBrideSpeedDefaultInit;

        myCameraMove = Camera.main.GetComponent<CameraMove>();

        // The starting angles are cached so that InputSteer only overwrites the z angle and keeps
        // x and y.
        rotationSteer = SteerModel.localEulerAngles;

        colCharacterInterractiveCar = goCharacterInterractiveCar.GetComponentsInChildren<Collider>();
    }


    void Start()
    {

        //Load car model
        int CustomCarInt = PlayerPrefs.GetInt("car-id", 0);
        // Stored ids are clamped to 0–9 for the car and 0–5 for the tyre, so a saved 12 becomes 9;
        // the tyre key is built from the clamped car id, e.g. "car3-tire".
        CustomCarInt = Mathf.Clamp(CustomCarInt, 0, 9);

        //Load tyre model
        int CustomTireInt = PlayerPrefs.GetInt("car" + CustomCarInt + "-tire",0);
        CustomTireInt = Mathf.Clamp(CustomTireInt, 0, 5);

        // Only the wheels are swapped here; the car id just selects which tyre preference is read.
        RCC_Customization.ChangeWheelsFromRes(GetComponent<RCC_CarControllerV3>(), CustomTireInt);
    }




    /// <summary>
    /// Positive force is throttle and negative force also becomes brake, e.g. -0.6 gives gas -0.6
    /// and brake 0.6. On the ground, drag rises to 0.2 only when force is about zero, so coasting
    /// slows the car. In the air, it rises only when force is below -0.1.
    /// </summary>
    public void InputMotor(float force)
    {
        RCCController.gasInput = force;
        RCCController.brakeInput = Mathf.Clamp01(-force);
        if (isGrounded)
        {
            if (Mathf.Approximately(force, 0f))
            {
                AddInertie(true);
            }
            else
            {
                AddInertie(false);
            }
        }
        else if (force < -0.1f)
        {
            AddInertie(true);
        }
        else
        {
            AddInertie(false);
        }
    }

    /// <summary>
    /// Picks between the two normal drag values; ResetPhysics restores 0.05, and FailedWater
    /// overrides drag with 3.
    /// </summary>
    void AddInertie(bool yes)
    {
        if (yes)
        {
            thisRigidbody.drag = 0.2f;
        }
        else
        {
            thisRigidbody.drag = 0.05f;
        }
    }

    //
    //Steer the wheel from keyboard acceleration
    public void InputSteer(float force)
    {
        //goal steer is used in start_be_dragged
        goalSteer = Mathf.Clamp(force, -1, 1);
        // The controller gets the raw clamped value at once, while the visual wheel below follows
        // a smoothed copy.
        RCCController.steerInput = goalSteer;
        //smooth curve value
        currentSteer = Mathf.Lerp(currentSteer, goalSteer, Time.deltaTime * 6f);

        //current steer is used in heli and left/right button
        //normal, right and left whee model 
        rotationSteer.z = -currentSteer * 110;
        // Full lock (currentSteer 1) turns the model to -110° on z. With the 6 × deltaTime factor,
        // at 60 fps each call closes about 10% of the remaining gap.
        SteerModel.localEulerAngles = rotationSteer;
    }

    /// <summary>
    /// Returns the smoothed steer, which lags behind goalSteer.
    /// </summary>
    public float InputGetSteer()
    {
        return currentSteer;
    }


    public void InputBreak(float force)
    {
        RCCController.handbrakeInput = force;
    }

    /// <summary>
    /// The request is stored, but SetNosSpeed falls back to normal boost when Config.MySmash.Nos is
    /// not positive.
    /// </summary>
    public void InputNos(bool nos)
    {
        wantToUseNos = nos;
        SetNosSpeed(wantToUseNos);
    }


    public void InputStartEngine(bool start)
    {
        if (start)
        {
            RCCController.StartEngine();
        }
        else
        {
            RCCController.KillEngine();
        }
    }
    /// <summary>
    /// Zeroes throttle, which also resets drag through InputMotor. It then sets steer to zero or a
    /// small random offset, pulls the handbrake fully and clears DontAllege.
    /// </summary>
    public void InputReset(bool turn)
    {
        InputMotor(0);
        if (turn)
        {
            InputSteer(Utils.nbRandomSens() * 0.05f);
        }
        else
        {
            InputSteer(0);
        }
        InputBreak(1);
        DontAllege = false;
    }

    /// <summary>
    /// Enabling control only releases the handbrake; disabling runs a full InputReset.
    /// </summary>
    public void InputChangeControl(bool isActive)
    {
        if (isActive)
        {
            InputBreak(0);
        }
        else
        {
            InputReset(false);
        }
    }

    void Update()
    {
        //car speed
        Speed = Vector3.Dot(thisRigidbody.velocity, thisTransform.forward);
        // Normalised against 30 m/s: 15 m/s gives 0.5, and 45 m/s in either direction gives 1.
        Speed01 = Mathf.Clamp01(Mathf.Abs(Speed / 30f));

        //add gravity
        if (!thisRigidbody.useGravity)
        {
            // With gravity off, which FailedWater sets, a velocity change of 1 × deltaTime per
            // frame keeps the car sinking at about 1 m/s each second.
            thisRigidbody.AddForce(Vector3.down * 1f * Time.deltaTime, ForceMode.VelocityChange);
        }

        // A negative Config.Quality, such as the -1 set from the low-FPS dialog, keeps the trail
        // off. The flag avoids calling EnableEmission on every frame.
        if (Config.Quality >= 0)
        {
            //Manage speed particule
            if (!isSpeedTrailActive && Speed * Config.SpeedAdjust > RCCController.maximumBrideSpeedDefaultInit * COEF_BOOST_SPEED * 0.85f)
            {
                isSpeedTrailActive = true;
                SpeedTrail.EnableEmission(true);
            }
            else if (isSpeedTrailActive && Speed * Config.SpeedAdjust <= RCCController.maximumBrideSpeedDefaultInit * COEF_BOOST_SPEED * 0.85f)
            {
                isSpeedTrailActive = false;
                SpeedTrail.EnableEmission(false);
            }
        }
        else if (isSpeedTrailActive)
        {
            isSpeedTrailActive = false;
            SpeedTrail.EnableEmission(false);
        }
        // A factor of 0.5 × deltaTime closes under 1% of the gap per frame at 60 fps, so top-speed
        // changes, including nos, take several seconds to settle.
        RCCController.maximumBrideSpeedCurrent = Mathf.Lerp(RCCController.maximumBrideSpeedCurrent, goalMaxSpeed, Time.deltaTime * 0.5f);

        //Manage wait until next destruct
        if (WaitUntilNextDestruct > 0f)
        {
            WaitUntilNextDestruct -= Time.deltaTime;
        }

        //Manage the dialog box for get in and get out the car in free mod
        if (Config.PlayerControl == Config.PlayerControlEnum.Car)
        {
            // Below 27 and grounded selects 2, above 33 selects 0, and between those values
            // nothing changes, so the prompt does not flicker around a single speed.
            if (Mathf.Abs(Speed) * Config.SpeedAdjust < 27 && isGrounded)
            {
                Config.MyManageDialog.GetInOutCarUI(2);
            }
            else if (Mathf.Abs(Speed) * Config.SpeedAdjust > 33)
            {
                Config.MyManageDialog.GetInOutCarUI(0);
            }
        }
    }

    public void FixedUpdate()
    {
        //need or not to add up force when the car is flipped
        int nbWheelOnGround = 0;
        if (RCCController.FrontLeftWheelCollider.wheelCollider.isGrounded)
        {
            nbWheelOnGround++;
        }
        if (RCCController.FrontRightWheelCollider.wheelCollider.isGrounded)
        {
            nbWheelOnGround++;
        }
        if (RCCController.RearLeftWheelCollider.wheelCollider.isGrounded)
        {
            nbWheelOnGround++;
        }
        if (RCCController.RearRightWheelCollider.wheelCollider.isGrounded)
        {
            nbWheelOnGround++;
        }

        // Outside Step 1 this branch is skipped, and the else branch below sets isGrounded back to
        // true even with few wheels down.
        if (nbWheelOnGround <= 2 && Config.Step == 1)
        {
            isGrounded = false;
            //help to flip the car
            Vector3 forcePosition = RCCController.COM.position;
            // countAllegeCar is set to 1 on landing, so only the first low-contact step afterwards
            // moves the push point one unit forward, which adds a pitching torque. It then drops
            // to 0.
            if (countAllegeCar > 0)
            {
                countAllegeCar--;
                forcePosition += thisTransform.forward;
            }
            if (!DontAllege)
            {
                // Acceleration mode gives 4 m/s² upward regardless of mass, on every fixed step
                // while the condition holds.
                thisRigidbody.AddForceAtPosition(Vector3.up * 4f, forcePosition, ForceMode.Acceleration);
            }
            else if (Config.DEBUG)
            {
                Utils.Log("Dont allege");
            }
        }
        else if (!isGrounded)
        {
            countAllegeCar = 1f;
            isGrounded = true;
        }

        // Runs in every Step, unlike the push above, whenever two or fewer wheels touch.
        if (nbWheelOnGround <= 2)
        {
            RCCController.FrontLeftWheelCollider.lastSkidmark = -1;
            RCCController.FrontRightWheelCollider.lastSkidmark = -1;
            RCCController.RearLeftWheelCollider.lastSkidmark = -1;
            RCCController.RearRightWheelCollider.lastSkidmark = -1;
        }
    }

    //Set the speed can change on heli mission the limit speed
    public void SetCustomMaxspeed(float maxs)
    {
        maximumBrideSpeed = maxs;
        goalMaxSpeed = maxs;
        // The controller's maxspeed is raised only for values above 210, so lower limits leave it
        // unchanged. Setting boostInput to 1 cancels an active nos boost without clearing
        // wantToUseNos.
        if (maxs > 210f)
        {
            RCCController.maxspeed = maxs;
        }
        RCCController.boostInput = 1f;
    }
    //Set the speed can change on heli mission the limit speed
    public void SetDefaultMaxspeed()
    {
        maximumBrideSpeed = RCCController.maximumBrideSpeedDefaultInit;
        goalMaxSpeed = RCCController.maximumBrideSpeedDefaultInit;
        RCCController.maxspeed = 210f;
        RCCController.boostInput = 1f;
    }
    public void SetNosSpeed(bool yes)
    {
        if (yes && Config.MySmash.Nos > 0)
        {
            RCCController.boostInput = 2.5f;
            // With a base of 100, the goal becomes 135; Update then eases toward it instead of
            // jumping.
            goalMaxSpeed = maximumBrideSpeed * COEF_BOOST_SPEED;
        }
        else
        {
            RCCController.boostInput = 1f;
            goalMaxSpeed = maximumBrideSpeed;
        }
    }

    //just to check the maxspeed, to apply the real power?
    public float GetRealMaxspeed()
    {
        return RCCController.maxspeed;
    }

    public void SetRealMaxspeed(float maxs)
    {
        RCCController.maxspeed = maxs;
    }


    //start the splash sequence when the car touches the water
    public void FailedWater()
    {
        // The mission is lost first. Gravity then stays off and drag stays high until ResetPhysics
        // runs.
        manageMission.LostMission();
        thisRigidbody.useGravity = false;
        thisRigidbody.drag = 3f;
        thisRigidbody.angularDrag = 0.8f;
        thisRigidbody.AddRelativeTorque(new Vector3(30000, 20000 * Utils.nbRandomSens(), 20000 * Utils.nbRandomSens()), ForceMode.Impulse);

        Instantiate(heliSplash, thisTransform.position, Quaternion.identity);
    }


    /// <summary>
    /// Raised by NewCarDamage; with no subscriber the call does nothing.
    /// </summary>
    public event System.Action GetCarDamageFunc;
    //Only to slow motion when you touch car??
    public void NewCarDamage()
    {
        if (GetCarDamageFunc != null)
        {
            GetCarDamageFunc();
        }
    }


    void OnCollisionEnter(Collision check)
    {
        // Order matters: ignored layers and tags return first, a "Terrain" hit kills the character
        // before any speed check, and only then does part loss apply.
        if (check.gameObject.layer == 12 || check.gameObject.CompareTag("NoDamage")/*on excpec pas le platformcar*/)
        {
            return;
        }

        if (check.gameObject.CompareTag("Terrain"))
        {
            Config.MyCharacter.InputKill();
            return;
        }

        //not suffisant speed to lose part and no part lost for a certain time
        if (WaitUntilNextDestruct > 0 || Speed * Config.SpeedAdjust < RCCController.maximumBrideSpeedDefaultInit * 0.75f)
        {
            return;
        }

        // The cooldown starts even if no part breaks below, whether the roll fails or no intact
        // part is left.
        WaitUntilNextDestruct = TimeBwt2Destruct;

        Vector3 posCol;

        // Only the first contact point decides the side.
        Vector3 diffVector = check.contacts[0].point - thisTransform.position;
        posCol = diffVector.normalized;

        Vector3 fwd = thisTransform.forward;
        // For Unity's axes, forward (0,0,1) crossed with right (1,0,0) gives y = +1, so a positive
        // value means the hit is on the right. Mathf.Sign returns 1 for 0, so a dead-ahead hit
        // counts as right.
        float dir = Vector3.Cross(fwd, posCol).y;
        float oncoteFromLeft = Mathf.Sign(dir);
        DestructableCarPart[] destructTab;
        if (oncoteFromLeft > 0)
        {
            destructTab = destructRight;
        }
        else
        {
            destructTab = destructLeft;
        }
        DestructableCarPart toDestruct = null;
        int startTab = 0;
        int lengthTab = destructTab.Length;
        int indexTab = 0;

        // The scan starts at a random index and wraps around, visiting each entry once, e.g. with
        // length 4 and start 2 the order is 2, 3, 0, 1.
        startTab = Utils.nbRandom(lengthTab);

        for (int i = 0; i < lengthTab; i++)
        {
            indexTab = startTab + i;

            if (indexTab >= destructTab.Length)
            {
                indexTab -= lengthTab;
            }

            if (!destructTab[indexTab].isDestroyed)
            {
                toDestruct = destructTab[indexTab];
                break;
            }
        }



        // Finding an intact part is not enough: it breaks only when Utils.nbRandom(OneChanceOn *
        // 2) returns 0.
        if (toDestruct && (Utils.nbRandom(toDestruct.OneChanceOn * 2) == 0))
        {
            // The part is unparented and marked destroyed so later scans skip it. It gets its own
            // Rigidbody of mass 25 and an upward impulse of 190, about 7.6 m/s, plus spin of
            // random sign.
            toDestruct.transform.parent = null;
            toDestruct.isDestroyed = true;
            Rigidbody rig = toDestruct.gameObject.AddComponent<Rigidbody>();
            toDestruct.gameObject.AddComponent<BoxCollider>();
            toDestruct.gameObject.layer = 8;
            rig.mass = 25;
            rig.AddForce(Vector3.up * 190f, ForceMode.Impulse);
            rig.AddTorque(Vector3.right * 100f * Utils.nbRandomSens(), ForceMode.Impulse);
            if (Config.Quality >= 0)
            {
                // The effect is parented to the loose part so it travels with it.
                Instantiate(DestructEffect, toDestruct.transform);
            }
        }
        if (toDestruct == null)
        {
            if (Config.DEBUG)
            {
                Debug.Log("No more destruct part");
            }
        }
    }

    /// <summary>
    /// Repairs both part lists, stops the engine and restores the rigidbody and platform state.
    /// </summary>
    public void ResetAndRepare()
    {
        foreach (DestructableCarPart item in destructRight)
        {
            item.Repare();
        }
        foreach (DestructableCarPart item in destructLeft)
        {
            item.Repare();
        }
        InputStartEngine(false);
        ResetPhysics();
    }

    void ResetPhysics()
    {
        thisRigidbody.drag = 0.05f;
        thisRigidbody.angularDrag = 0.5f;
        thisRigidbody.useGravity = true;
        nbPlatformCol = 0;
        isMovingPlatform = false;
        // Unparenting and zeroing the counter together keep a later platform exit from acting on
        // stale state.
        thisTransform.parent = null;
        isGrounded = true;
    }

    void OnTriggerEnter(Collider check)
    {
        if (check.CompareTag("DecrocheCam"))
        {
            DecrocheCam infosCam = check.GetComponent<DecrocheCam>();
            myCameraMove.DecrocheAndGo(infosCam.DecrochePos.position, infosCam.DecrocheSpeed, infosCam.DecrocheTime, infosCam.SlowMotion);
        }


        if (check.CompareTag("DeadZone"))
        {
            Config.MyCharacter.InputKill();
        }


        if (check.gameObject.CompareTag("Moving"))
        {
            if (nbPlatformCol == 0)
            {
                // Only the first overlapping platform reparents the car, to the trigger's parent
                // rather than the trigger itself.
                thisTransform.parent = check.transform.parent;
                isMovingPlatform = true;
            }
            nbPlatformCol++;
        }

        if (check.gameObject.CompareTag("DontAllege"))
        {
            DontAllege = true;
        }
    }


    void OnTriggerExit(Collider check)
    {
        if (check.gameObject.CompareTag("Moving"))
        {
            // Max keeps the count at zero when an exit arrives after ResetPhysics has already
            // cleared it.
            nbPlatformCol = Mathf.Max(0, nbPlatformCol - 1);
            if (nbPlatformCol == 0)
            {
                thisTransform.parent = null;
                isMovingPlatform = false;
            }
        }
        if (check.gameObject.CompareTag("DontAllege"))
        {
            DontAllege = false;
        }
    }



    /// <summary>
    /// The door counts as destroyed once DoorLeft has no children; the part's isDestroyed flag is
    /// not consulted.
    /// </summary>
    public bool isDoorLeftDestroyed()
    {
        if (DoorLeft.childCount > 0)
        {
            return false;
        }
        return true;
    }

    public void ActiveCollider(bool yes)
    {
        foreach (Collider item in colCharacterInterractiveCar)
        {
            item.enabled = yes;
        }
    }



    float countAllegeCar;
}

/*
 * Flies one player's bat forward every physics step and steers it from that player's input axes.
 * Update also handles a respawn countdown, the confusion stun, boost expiry, the sonar and weapon
 * buttons, pitch and roll limits, and a wrong-way warning. An obstacle trigger calls Dead, which
 * takes away control and drops the bat under gravity, and four seconds later Update calls Respawn.
 * Powerups call InstaboostStart and projectiles call Confused, and both change the state and
 * timers that Update reads. Nothing moves until StartRace clears isStop.
 */
using Assets.Scripts.UI;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Assets.Scripts.Global;

/// <summary>
/// Normal accepts input; Confused blocks input until the stun timer runs out; Dead blocks input and
/// forward motion until Respawn.
/// </summary>
public enum FlightControlState {
    Normal,
    Confused,
    Dead,
}

public class BatFlightControl : MonoBehaviour {
    /// <summary>
    /// Boost length in seconds, also used as the lifetime of the boost particles.
    /// </summary>
    float maxBoostTime = 5;

    const float deadZone = 0.2f;
    const float maxXRotation = 50;
    const float maxYRotation = 70;

    const float horizontalSensitivity = 50;
    const float tiltNormalizationSpeed = 30;
    const float verticalNormalizationSpeed = 30;

    float minimumSpeed = 2;
    float acceleration = 2;
    float stunDuration;
    float boostTime;

    public BatRaceUI BatUI;
    public float moveSpeed = GameGlobal.Gameplay.normalSpeed;
    float maxSpeed = GameGlobal.Gameplay.normalSpeed;
    float respawnDelay;

    public GameObject Batcam;
    public WeaponSlot Weapon;
    public int playerNum;
    public bool isStop;
    public FlightControlState BatState;
    public ScreenFader ScreenFader;
    public Light PlayerLightColor;
    public GameObject RainEffect;
    float sonarCooldown;

    /// <summary>
    /// Remembers whether the warning is showing, so ShowMessage and HideMessage run once per change
    /// instead of every frame.
    /// </summary>
    bool isWrongWay;

    Vector3 lastPosition;
    Vector3 lastRotation;

    Animator animator;

    // Use this for initialization
    void Start(){
        name += playerNum;
        boostTime = 0;
        sonarCooldown = 0;
        animator = GetComponentInChildren<Animator>();
        // Every obstacle hit that the ObstacleListener reports goes to Dead.
        GetComponent<ObstacleListener>().OnTrigger += Dead;
        isStop = true;
    }

    public void InstaboostStart() {
        SoundManager.PlaySoundEffectOneShot("Boost");
        // Adding 180 degrees on x points the particles back along the flight path.
        GameObject boostPar = PoolingSystem.Instance.InstantiateAPS("BoostParticles", transform.position, Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(180, 0, 0)), gameObject);
        boostPar.GetComponent<ParticleAutoKill>().StartTimer(maxBoostTime);
        // Sets the speed directly, and Update's acceleration branch only raises speed below
        // maxSpeed. A speed set above it therefore stays until the boost ends or the player
        // brakes, and braking stops at the raised minimum of 9.
        moveSpeed = GameGlobal.Gameplay.boostedSpeed;
        acceleration = 5;
        minimumSpeed = 9;
        boostTime = maxBoostTime;
    }

    void Update() {
        if (isStop) {
            return;
        }

        // While dead, only the camera follows the falling bat; respawn happens once the timer
        // runs out.
        if (respawnDelay > 0) {
            respawnDelay -= Time.deltaTime;
            // AutoCam is switched off in Dead, so this keeps the camera aimed at the falling bat.
            Batcam.transform.LookAt(transform);
            if (respawnDelay <= 0) {
                // There is no return after Respawn, so the rest of Update runs in the same frame
                // with the bat back in Normal.
                Respawn();
            }
            else {
                return;
            }
        }

        if (stunDuration > 0) {
            stunDuration -= Time.deltaTime;
            if (stunDuration <= 0) {
                stunDuration = 0;
                if (BatState == FlightControlState.Confused) {
                    BatState = FlightControlState.Normal;
                    animator.SetBool("Confused", false);
                }
            }
        }

        // Confused and Dead both stop here, so they lose steering, the buttons and the speed
        // changes below.
        if (BatState != FlightControlState.Normal) {
            return;
        }

        // Input names use a zero-based suffix, so player 1 reads Brake0, Horizontal0 and so on.
        if (Input.GetButton("Brake" + (playerNum - 1)) && moveSpeed > minimumSpeed) {
            moveSpeed -= acceleration * Time.deltaTime;
        }else if(!Input.GetButton("Brake" + (playerNum - 1)) && moveSpeed < maxSpeed) {
            moveSpeed += acceleration * Time.deltaTime;
            if (moveSpeed > maxSpeed)
                moveSpeed = maxSpeed;
        }

        if (boostTime > 0) {
            boostTime -= Time.deltaTime;
        }

        // Runs when the countdown crosses below zero, for example 0.01 left minus a 0.016 frame
        // gives -0.006. It then restores normal speed, acceleration 4 and minimum 3.
        if (boostTime < 0) {
            animator.SetFloat("MoveSpeed", moveSpeed);
            moveSpeed = GameGlobal.Gameplay.normalSpeed;
            acceleration = 4;
            minimumSpeed = 3;
            boostTime = 0;
        }
        animator.SetFloat("MoveSpeed", moveSpeed);

        if(sonarCooldown > 0) {
            sonarCooldown -= Time.deltaTime;
        }

        if (Input.GetButtonDown("Sonar" + (playerNum - 1)) && sonarCooldown <= 0) {
            Batcam.GetComponent<ScannerEffect>().StartScan(false);
            BatUI.StartSonarCooldown();
            sonarCooldown = GameGlobal.Gameplay.sonarCooldown;
        }

        if (Input.GetButtonDown("Weapon" + (playerNum - 1)) && Weapon.WeaponAtReady != PowerupType.None) {
            Weapon.Use();
            BatUI.SkillUsed();
        }

        // Movement comes only from the Translate in FixedUpdate, so any velocity or spin left by
        // physics contacts is cleared each frame.
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        GetComponent<Rigidbody>().velocity = Vector3.zero;

        float rotAmount = Input.GetAxis("Horizontal" + (playerNum - 1));
        float goUpDown = Input.GetAxis("Vertical" + (playerNum - 1));

        // Euler angles arrive in the range 0 to 360, and this maps them to -180 to 180 so the
        // limits can be signed, for example 350 becomes -10.
        float currentXRotation = transform.rotation.eulerAngles.x > 180 ? transform.rotation.eulerAngles.x - 360 : transform.rotation.eulerAngles.x;
        float currentZRotation = transform.rotation.eulerAngles.z > 180 ? transform.rotation.eulerAngles.z - 360 : transform.rotation.eulerAngles.z;

        // Within ±50 degrees, pitch follows the stick at up to 50 degrees a second. Past the limit
        // only input that turns back is applied, for example at 55 degrees a positive stick
        // rotates by a negative amount.
        if(currentXRotation > -maxXRotation && currentXRotation < maxXRotation || (currentXRotation > maxXRotation && goUpDown > 0 || currentXRotation < -maxXRotation && goUpDown < 0)) {
            transform.Rotate(new Vector3(goUpDown * Time.deltaTime * -maxXRotation, 0));
        }

        // With the stick in the dead zone, the pitch input is replaced by ±1 matching the tilt, so
        // the bat levels at 30 degrees a second. Within 1 degree of level only the small raw stick
        // value is applied.
        if(goUpDown < deadZone && goUpDown > -deadZone) {
            if (currentXRotation > 1) {
                goUpDown = 1;
            }else if(currentXRotation < -1) {
                goUpDown = -1;
            }

            transform.Rotate(new Vector3(goUpDown * Time.deltaTime * -1 * tiltNormalizationSpeed, 0));
        }



        if (rotAmount > deadZone || rotAmount < -deadZone) {
            // Turns at 50 degrees a second at full stick.
            transform.Rotate(new Vector3(0, rotAmount * Time.deltaTime * horizontalSensitivity));
            // Banks into the turn at 40 degrees a second until the roll reaches 15 degrees either
            // way.
            if (rotAmount > deadZone && currentZRotation > -15) {
                transform.Rotate(new Vector3(0, 0, -40 * Time.deltaTime));
            }
            else if (rotAmount < -deadZone && currentZRotation < 15) {
                transform.Rotate(new Vector3(0, 0, 40 * Time.deltaTime));
            }

            // Clamps any roll past 30 degrees back to exactly 30 and keeps pitch and yaw.
            if (currentZRotation > 30) {
                transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 30));
            }
            if (currentZRotation < -30) {
                transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, -30));
            }
        }
        else {
            //Z Rotation normalizer at 0
            if (currentZRotation > 1) {
                transform.Rotate(new Vector3(0, 0, -30 * Time.deltaTime));
            }
            else if (currentZRotation < -1) {
                transform.Rotate(new Vector3(0, 0, 30 * Time.deltaTime));
            }
        }

        //In right y axis, quad should technically be at 90 or -90. If bat is not in range of that value, display wrong way badge
        float currentYRotation = transform.rotation.eulerAngles.y > 180 ? transform.rotation.eulerAngles.y - 360 : transform.rotation.eulerAngles.y;
        if(currentYRotation > 90 || currentYRotation < -90) {
            if (!isWrongWay) {
                isWrongWay = true;
                BatUI.ShowMessage(null, MessageType.Warning);
            }
        }
        if (isWrongWay && currentYRotation < 90 && currentYRotation > -90) {
            isWrongWay = false;
            BatUI.HideMessage();
        }

        if (isWrongWay) {
            Debug.Log("WRONG WAY");
        }
    }

    public void Confused() {
        // Only a Normal bat can be confused, so hits while stunned or dead do not extend the stun.
        if (BatState == FlightControlState.Normal) {
            animator.SetBool("Confused", true);
            GameObject confParticle = PoolingSystem.Instance.InstantiateAPS("ConfusedParticles", transform.position, transform.rotation, gameObject);
            confParticle.transform.localPosition += new Vector3(0, 0.8f, 0);
            // The particle lifetime matches the 2-second stun set below.
            confParticle.GetComponent<ParticleAutoKill>().StartTimer(2);
            BatState = FlightControlState.Confused;
            stunDuration = 2;
        }
    }

    public void StartRace() {
        isStop = false;
    }

    void OnCollisionEnter(Collision collision) {

    }

    public void Dead(WorldTrigger trigger,GameObject obj) {
        if(BatState != FlightControlState.Dead) {
            SoundManager.PlaySoundEffectOneShot("Hit Obstacle");
            // Clears the stun and the boost, so the bat comes back with the same settings used
            // when a boost ends.
            stunDuration = 0;
            animator.SetBool("Confused", false);
            moveSpeed = GameGlobal.Gameplay.normalSpeed;
            acceleration = 4;
            minimumSpeed = 3;
            boostTime = 0;
            respawnDelay = 4;
            Batcam.GetComponent<ScannerEffect>().StartScan(true);
            Batcam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().enabled = false;
            animator.SetTrigger("Dead");
            lastPosition = transform.position;
            lastRotation = transform.rotation.eulerAngles;
            // Gravity drops the bat, and FixedUpdate stops translating it while it is Dead.
            GetComponent<Rigidbody>().useGravity = true;
            Batcam.GetComponent<Grayscale>().enabled = true;
            // Invoke finds the method by its name, so renaming ShowWasted breaks this call. The
            // wasted screen appears one second after death.
            Invoke("ShowWasted", 1);
            BatState = FlightControlState.Dead;
        }
    }

    void ShowWasted() {
        BatUI.ShowWasted();
    }

    public void Respawn() {
        BatState = FlightControlState.Normal;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
        // Vector3.forward is world space here, so the bat reappears 10 units back along world Z
        // from where it died, whatever its heading.
        transform.position = lastPosition + Vector3.forward * -10;
        Batcam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().enabled = true;
        Batcam.GetComponent<Grayscale>().enabled = false;
        isWrongWay = false;
        BatUI.HideMessage();
        BatUI.HideWasted();
        // Needs a direct child named CameraTarget, and snaps the re-enabled AutoCam's camera to
        // the chase position.
        Batcam.transform.position = transform.FindChild("CameraTarget").position;
        // Keeps only the heading at death and resets pitch and roll to level.
        transform.rotation = Quaternion.Euler(new Vector3(0, lastRotation.y, 0));
        Batcam.transform.rotation = transform.FindChild("CameraTarget").rotation;
        animator.SetTrigger("Respawn");
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the bat moves moveSpeed units
    /// a second along its own forward axis. A Confused bat still drifts forward, but a Dead one
    /// does not.
    /// </summary>
    void FixedUpdate () {
        if(!isStop && BatState != FlightControlState.Dead)
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
    }
}

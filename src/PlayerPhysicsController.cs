/*
 * Moves a player over the surface of a sphere and lets it repair satellites. Start snaps the
 * player onto the orbit collider's radius and starts a looping background sound. Each FixedUpdate
 * pulls the player back to that radius before applying throttle and steering. Each Update selects
 * the nearest satellite within one unit, and on Jump or Fire1 switches that satellite's shield on,
 * plays sounds and sets the background volume from the share of shielded satellites.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

[RequireComponent(typeof(Rigidbody))]
public class PlayerPhysicsController : MonoBehaviour 
{
    public GameObject OrbitObject;

    private SphereCollider _orbitCollider;
    private Rigidbody _rigidBody;

    private const float TOLERANCE = 0.01f;

    public float Acceleration = 0.05f;
    public float Break = 0.1f;
    public float Torque = 100.0f;
    public float MaxSpeed = 6.0f;

    private float _speed;
    private float _rotation;
    private SatControl currentSelection;

    public AudioSource audioSource1;
    public AudioSource audioSource2;
    public AudioSource audioSource3;
    public AudioClip repairSound;
    public AudioClip[] shieldSounds;
    public AudioClip shieldStaticBackground;

    private SatControl[] satControls;

	// Use this for initialization
	void Start () 
    {
        this._rigidBody = this.GetComponent<Rigidbody>();
        this._orbitCollider = OrbitObject.GetComponent<SphereCollider>();
        //Normalize to orbit radius
        Vector3 directionFromOrbit = (this.transform.position - OrbitObject.transform.position);
        this.transform.position = OrbitObject.transform.position + _orbitCollider.radius * directionFromOrbit.normalized;

        // The list is taken once, so the volume share counts only satellites that exist at Start.
        satControls = FindObjectsOfType<SatControl>();

        AdjustBackgroundShieldNoise();

        audioSource3.clip = shieldStaticBackground;
        audioSource3.loop = true;
        audioSource3.Play();
	}

    void Update()
    {
        Collider nearest = GetNearestSat();
        SatControl nearestControl = null;
        if (nearest != null)
        {
            nearestControl = nearest.GetComponentInParent<SatControl>();
        }

        // A press repairs only when a satellite is in range; otherwise it does nothing.
        if (Input.GetButtonDown("Jump") || Input.GetButtonDown("Fire1"))
        {
            if (nearestControl != null)
            {
                nearestControl.Activate(true);

                int randomIndex = Random.Range(0, shieldSounds.Length);
                AudioClip clip = shieldSounds[randomIndex];

                audioSource1.PlayOneShot(repairSound, 0.2f);
                audioSource2.clip = clip;
                audioSource2.PlayDelayed(0.4f);

                AdjustBackgroundShieldNoise();
            }
        }

        // The previous selection is cleared every frame before the nearest one is set, so only the
        // current nearest satellite stays highlighted by this player.
        if (currentSelection != null)
        {
            currentSelection.Select(false);
        }
        currentSelection = nearestControl;
        if (currentSelection != null)
        {
            currentSelection.Select(true);
        }
    }

    private Collider GetNearestSat()
    {
        Collider[] foundColliders = Physics.OverlapSphere(this.transform.position, 1f, LayerMask.GetMask(new string[] { "Sat"}));

        float nearest = float.MaxValue;
        Collider nearestCollider = null;
        foreach(Collider c in foundColliders)
        {
            float distance = Vector3.Distance(c.transform.position, transform.position);
            if (distance < nearest)
            {
                nearest = distance;
                nearestCollider = c;
            }
        }
        return nearestCollider;
    }

    void FixedUpdate()
    {
        FixToOrbit();
        UpdateInput();
    }

    private void FixToOrbit()
    {
        float currentDistance = Vector3.Distance(this._rigidBody.transform.position, OrbitObject.transform.position);
        // The position is corrected only when the gap exceeds TOLERANCE, and then it moves 90% of
        // the way back. At radius 5 and distance 5.5, the body ends 5.05 from the centre.
        if (currentDistance + TOLERANCE < this._orbitCollider.radius || currentDistance - TOLERANCE > this._orbitCollider.radius)
        {
            Vector3 directionFromOrbit = (this._rigidBody.transform.position - OrbitObject.transform.position);
            Vector3 nextPosition = OrbitObject.transform.position + (this._orbitCollider.radius * directionFromOrbit.normalized);
            this._rigidBody.transform.position = Vector3.Lerp(this._rigidBody.transform.position, nextPosition, 0.9f);
        }
    }

    private void UpdateInput()
    {
        if (Input.GetAxis("Vertical") < 0)
        {
            _speed += Input.GetAxis("Vertical") * Break;
        }
        else
        {
            // Acceleration shrinks as speed nears MaxSpeed. At speed 3 of 6, with full throttle
            // and Acceleration 0.05, speed grows by 0.025 per step. Braking above is not scaled
            // this way.
            float speedFactor = 1.0f - (_speed / MaxSpeed);
            _speed += Input.GetAxis("Vertical") * Acceleration * speedFactor;
        }
        _rotation = Input.GetAxis("Horizontal") * Torque;

        if (_speed > MaxSpeed)
        {
            _speed = MaxSpeed;
        }
        if (_speed < 0)
        {
            _speed = 0;
        }

        this._rigidBody.MovePosition(this._rigidBody.position + this.transform.forward * _speed * Time.fixedDeltaTime);
        // Inside FixedUpdate, Time.deltaTime equals the fixed step. With a 0.02 s step the Slerp
        // factor is 1, so the turn is applied in full.
        this._rigidBody.MoveRotation(Quaternion.Slerp(this._rigidBody.rotation, this._rigidBody.rotation * Quaternion.Euler(Vector3.up * _rotation * Time.fixedDeltaTime), 50f * Time.deltaTime));

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(this.transform.position, this.transform.position + this.transform.right * 10f);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(this.transform.position, this.transform.position + this.transform.forward * 1f);
    }

    private void AdjustBackgroundShieldNoise()
    {
        // For example, 2 shielded satellites out of 4 give a share of 0.5 and a volume of 0.035.
        // With no satellites the share is 0/0, which is NaN.
        float activeSatShare = (float)satControls.Count(x => x.Shield.activeSelf) / satControls.Length;
        float maxVolume = 0.07f;
        float volume = maxVolume * activeSatShare;
        audioSource3.volume = volume;
    }
}

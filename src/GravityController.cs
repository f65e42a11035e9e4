using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GravityController : MonoBehaviour 
{
    public GameObject GravityObject;

    /// <summary>
    /// Applied once as a velocity change, so it ignores mass.
    /// </summary>
    public Vector3 InitialForce = Vector3.zero;
    public float DistanceTolerance = 0.01f;
    public bool LinkUp = true;
    public bool FixedDistance = true;


	// Use this for initialization
	void Start () 
    {
        if (this.GravityObject == null)
        {
            this.GravityObject = GameObject.FindWithTag("GravitySource");
        }
        this._rigidBody = this.GetComponent<Rigidbody>();
        this._rigidBody.AddForce(InitialForce, ForceMode.VelocityChange);
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void FixedUpdate()
    {
        ApplyGravity(this.GravityObject);
        Debug.DrawLine(this._rigidBody.transform.position, this._rigidBody.transform.position + _rigidBody.velocity, Color.black);
    }

    private void ApplyGravity(GameObject gravityObject)
    {
        float distance = Vector3.Distance(this._rigidBody.transform.position, gravityObject.transform.position);
        Vector3 directionVector = Vector3.Normalize(_rigidBody.transform.position - gravityObject.transform.position);
        // Pull falls off as 1/distance, not 1/distance², whatever the mass. For example, at
        // distance 4 the acceleration is 0.25. A body sitting exactly on the source
        // divides by zero.
        Vector3 force = -1.0f * directionVector * (1.0f / distance);

        _rigidBody.AddForce(force, ForceMode.Acceleration);
    }

    void OnCollisionEnter(Collision collision)
    {
        foreach(ContactPoint point in collision.contacts)
        {
            Debug.DrawRay(point.point, point.normal, Color.white);
        }
    }

    private Rigidbody _rigidBody;
}

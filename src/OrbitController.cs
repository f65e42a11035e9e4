/*
 * Each physics step pushes the rigidbody along its own forward axis with Force times the step
 * time, and draws a red debug line along that axis.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class OrbitController : MonoBehaviour 
{
    public float Force = 1.0f;
    public GameObject OrbitTarget;

    private Rigidbody _rigidBody;

	// Use this for initialization
	void Start () 
    {
        this._rigidBody = this.GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        _rigidBody.AddForce(this._rigidBody.transform.forward * this.Force * Time.deltaTime);
        Debug.DrawLine(this._rigidBody.transform.position, this._rigidBody.transform.position + this._rigidBody.transform.forward, Color.red);
	}
}

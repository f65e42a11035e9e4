/*
 * Keeps the camera at the distance from the followed object that it had at Start. It sits on the
 * ray from the look-at object through the camera's current position, and it aims at the look-at
 * object with the followed object's forward as its up.
 */
using UnityEngine;

public class CameraFollowController : MonoBehaviour {
    public GameObject FollowPositionObject;
    public GameObject FollowLookAtObject;

    // Use this for initialization
    void Start ()
    {
        this._distance = Vector3.Distance(this.transform.position, this.FollowPositionObject.transform.position);
    }
	
	// Update is called once per frame
	void FixedUpdate () 
    {
        UpdateInput();

        Vector3 directionToLookAt = Vector3.Normalize(this.transform.position - this.FollowLookAtObject.transform.position);
        this.transform.position = this.FollowPositionObject.transform.position + (directionToLookAt * this._distance);
        this.transform.LookAt(FollowLookAtObject.transform.position, this.FollowPositionObject.transform.forward);
	}

    private void UpdateInput()
    {
    }

    private float _distance;
}

using UnityEngine;

public class Rotate : MonoBehaviour {

    /// <summary>
    /// Degrees a second that the object turns about its up axis.
    /// </summary>
    public float Speed = 10f;
	
	// Update is called once per frame
	public void Update () {
        this.transform.Rotate(Vector3.up * this.Speed * Time.deltaTime);
	}
}

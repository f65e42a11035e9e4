using UnityEngine;

public class Rotate : MonoBehaviour {

    /// <summary>
    /// Not read anywhere in this class; Update is empty, so the component applies no rotation.
    /// </summary>
    public float Speed = 10f;
	
	// Update is called once per frame
	public void Update () {
	}
}

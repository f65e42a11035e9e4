using UnityEngine;

public class RandomRotate : MonoBehaviour {

    public float MaxSpeed = 10.0f;
    public Vector3 RandomRotation = Vector3.zero;
    private Rigidbody body;

    public void Start()
    {
        this.body = GetComponent<Rigidbody>();

        // Each axis gets a random value from 0 to MaxSpeed, so spin is never negative on any axis.
        this.RandomRotation = new Vector3(Random.Range(0.0f, MaxSpeed), Random.Range(0.0f, MaxSpeed), Random.Range(0.0f, MaxSpeed));
    }

    public void Update()
    {
        // Spins at RandomRotation about the body's own axes, at the same rate every frame.
        body.angularVelocity = body.rotation * RandomRotation;
    }
}

/*
 * Handles the two ways an asteroid ends. Hitting a shield removes the asteroid and its trail at
 * once, switches that satellite's shield off and adds a point. Hitting the gravity source swaps
 * the whole model for fragment pieces, removes a point, plays a random clip and leaves a crater,
 * then Update destroys the object after DestroyAfter seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class OnHitExplode : MonoBehaviour 
{
    public GameObject NonDestructablePart;
    public List<GameObject> DestructableParts = new List<GameObject>();
    public GameObject KraterPrefab;
    public float DestroyAfter = 3.0f;
    private bool destroyObject;
    ScoreCounter scoreCounter;
    private AudioSource audioSource;
    public AudioClip[] shoot;
    private AudioClip shootClip;
	
	// Use this for initialization
	public void Start () {
        scoreCounter = FindObjectOfType<ScoreCounter>();
        this.audioSource = this.gameObject.GetComponent<AudioSource>();
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Shield")
        {
            Destroy(this.gameObject.GetComponent<EffectSpawner>().EffectInstance);
            Destroy(this.gameObject);
            other.GetComponentInParent<SatControl>().Activate(false);
            scoreCounter.UpdateScore(1);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "GravitySource" && !this.destroyObject)
        {
            GetComponent<RandomRotate>().enabled = false;
            this.NonDestructablePart.SetActive(false);
            foreach (GameObject destructibleObject in DestructableParts)
            {
                destructibleObject.SetActive(true);
            }
            Destroy(this.gameObject.GetComponent<EffectSpawner>().EffectInstance);
            // The flag stops later contacts with the source from repeating these effects, and it
            // starts the countdown in Update.
            this.destroyObject = true;
            scoreCounter.UpdateScore(-1);

            // shoot must hold at least one clip; with an empty array, index 0 is out of range.
            int randomIndex = Random.Range(0, shoot.Length);
            this.shootClip = shoot[randomIndex];
            audioSource.clip = this.shootClip;
            audioSource.Play();

            ContactPoint contactPoint = collision.GetContact(0);
            Vector3 rotatedNormal = Quaternion.Euler(90, 90, 0) * contactPoint.normal;

            // The crater faces into the surface, and its up vector is perpendicular to the contact
            // normal.
            GameObject.Instantiate(KraterPrefab,contactPoint.point,Quaternion.LookRotation(-1.0f * contactPoint.normal, Vector3.Cross(rotatedNormal, contactPoint.normal)));
        }
    }

    // Update is called once per frame
    public void Update () {
        if (destroyObject)
        {
            DestroyAfter -= Time.deltaTime;
            if (DestroyAfter <= 0)
            {
                Destroy(gameObject);
            }
        }
	}
}

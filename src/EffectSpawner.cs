using UnityEngine;

public class EffectSpawner : MonoBehaviour {

    public GameObject Effect;
    /// <summary>
    /// Public so OnHitExplode can destroy the trail when the asteroid goes away, since the trail is
    /// a separate object.
    /// </summary>
    public GameObject EffectInstance;
    public GameObject GravityObject;

    // Use this for initialization
    public void Start () 
    {
        if (GravityObject == null)
        {
            GravityObject = GameObject.FindWithTag("GravitySource");
        }
        //Spawn effect at latest position
        //Rotate looking at gravity source
        EffectInstance = GameObject.Instantiate(Effect);
        EffectInstance.transform.position = this.transform.position;
        // Points the trail at the planet so the rotation below can line it up with the approach
        // path.
        EffectInstance.transform.LookAt(this.GravityObject.transform.position);
        //Rotate instance inverse to local x to make things look pretty
        //Makes the trail face the middle object
        EffectInstance.transform.Rotate(new Vector3(-90f, 0, 0));
    }
	
	// Update is called once per frame
	public void Update () 
    {
        if (this.EffectInstance != null)
        {
            // The trail only follows the position; its rotation stays as set in Start.
            this.EffectInstance.transform.position = this.transform.position;
        }
	}
}

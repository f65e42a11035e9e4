/*
 * Periodically spawns a random-sized batch of prefab copies around a gravity object and wires each
 * copy to that object. Update counts a timer down. When it runs out, Spawn resets the timer,
 * places each copy at radius Distance in a random direction, and gives every copy's
 * GravityController and EffectSpawner the same GravityObject.
 */
using UnityEngine;

public class AstroidSpawner : MonoBehaviour {
    public GameObject GravityObject;

    public GameObject SpawnPrefab;
    public float Distance = 10f;
    public int MinSpawnCount = 1;
    public int MaxSpawnCount = 3;
    public float SpawnDelay = 1f;

    private float currentSpawnDelay;

    // Use this for initialization
    public void Start () {
        if (GravityObject == null)
        {
            GravityObject = GameObject.FindWithTag("GravitySource");
        }
        // The first batch therefore appears only after a full SpawnDelay has passed.
        currentSpawnDelay = SpawnDelay;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(GravityObject.transform.position, Distance);
    }
	
	// Update is called once per frame
	public void Update () {
        currentSpawnDelay -= Time.deltaTime;
        if (currentSpawnDelay < 0)
        {
            Spawn();
        }
	}

    private void Spawn()
    {
        currentSpawnDelay = SpawnDelay;
        // The int overload of Random.Range excludes the maximum, hence the + 1.
        int spawnCount = Random.Range(MinSpawnCount, MaxSpawnCount + 1);
        for (int i = 0; i < spawnCount; i++)
        {
            // Rotating the up vector by three random angles still gives a unit vector, so each
            // copy lands exactly Distance from the source.
            Vector3 direction = Quaternion.Euler(Random.Range(-180f, 180f), Random.Range(-180f, 180f), Random.Range(-180f, 180f)) * Vector3.up;
            
            GameObject spawned = GameObject.Instantiate(SpawnPrefab);
            spawned.transform.position = GravityObject.transform.position + direction * Distance;
            GravityController[] controllers = spawned.GetComponentsInChildren<GravityController>();
            foreach(GravityController c in controllers)
            {
                c.GravityObject = GravityObject;
            }
            // These lines require the prefab to carry a GravityController and an EffectSpawner on
            // its root object.
            spawned.GetComponent<GravityController>().GravityObject = GravityObject;
            spawned.GetComponent<EffectSpawner>().GravityObject = GravityObject;
        }
    }
}

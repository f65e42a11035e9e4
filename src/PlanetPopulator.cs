/*
 * Scatters doodad prefabs in patches over the triangles of the collider mesh that belong to
 * submesh earthMatIndex. Start collects those triangle indices first. For each doodad it then
 * casts rays at the collider and keeps only hits on those triangles, and at the end it disables
 * the collider and drops the lookup data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlanetPopulator : MonoBehaviour
{
	public GameObject[] doodads;
    private List<int> earthTriangleIndexes = new List<int>();

	[SerializeField]
	private int[] patchCount;
	[SerializeField]
	private int[] patchSize;
	[SerializeField]
	private float[] patchNoise;

	[SerializeField]
	private int earthMatIndex;
	private int[] earthTriangles;

    private void Cleanup()
	{
		GetComponent<MeshCollider>().enabled = false;

		earthTriangles = null;
		earthTriangleIndexes = null;
	}

	private void SpawnTrees(GameObject prefab, int pc, int ps, float pn)
	{
		MeshCollider mc = GetComponent<MeshCollider>();

		for(int p = 0; p < pc; p++)
		{
			// The int overload gives whole degrees from 0 to 359 for the patch centre. Each tree
			// then strays up to pn degrees from it; for example, a centre of 90 with pn 5 gives 85
			// to 95 on X.
			float patchRotX = UnityEngine.Random.Range(0, 360);
			float patchRotZ = UnityEngine.Random.Range(0, 360);

			for(int d = 0; d < ps; d++)
			{
				Quaternion qX = Quaternion.Euler(patchRotX + UnityEngine.Random.Range(-pn, pn), 0, patchRotZ + UnityEngine.Random.Range(-pn, pn));
				Vector3 v = qX * Vector3.up;
				Vector3 vAdj = v * 10f;

				Ray ray = new Ray(vAdj, -v);
				RaycastHit hit;

				if(mc.Raycast(ray, out hit, 100f))
				if(earthTriangleIndexes.Contains(hit.triangleIndex))
				GameObject.Instantiate(prefab, Vector3.zero, qX, transform);
			}
		}
	}

	private void InitEarthTriangles()
	{
		Mesh mesh = GetComponent<MeshCollider>().sharedMesh;
		int[] uvTriangles = mesh.GetTriangles(earthMatIndex);

		int tLength = uvTriangles.Length;
		int mLength = mesh.triangles.Length;

		// Map all unique tri instances to an array index value
		var dictionary = new Dictionary<string, int> ();
		for (var i = 0; i < mLength; i+=3)
		{
			dictionary.Add(createKey(mesh.triangles[i], mesh.triangles[i+1], mesh.triangles[i+2]), i / 3);
		}

		// Walk tri set and find matching array index value
		for (var i = 0; i < tLength; i+=3)
		{
			int aIndex;
			if (dictionary.TryGetValue(createKey(uvTriangles[i], uvTriangles[i+1], uvTriangles[i+2]), out aIndex))
			{
				earthTriangleIndexes.Add(aIndex);
			}
		}

	}

	private string createKey(int id1, int id2, int id3)
	{
		return id1 + "/" + id2 + "/" + id3;
	}

	private void Start()
	{
		InitEarthTriangles();

		// patchCount, patchSize and patchNoise are read at each doodad's index, so each must be at
		// least as long as doodads.
		for(int i = 0; i < doodads.Length; i++)
		SpawnTrees(doodads[i], patchCount[i], patchSize[i], patchNoise[i]);

		Cleanup();
	}
}

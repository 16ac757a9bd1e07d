// Stand-in for the Cartoon FX spawn pool: each request gives a new instance of the prefab.
using UnityEngine;

public static class CFX_SpawnSystem {
	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject) {
		GameObject go = (GameObject)Object.Instantiate(sourceObj, sourceObj.transform.position, Quaternion.identity);
		go.SetActive(activateObject);
		return go;
	}
}

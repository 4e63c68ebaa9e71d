/*
 * Spawns one copy of each listed prefab at start, using the position and rotation stored on the
 * prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarterScript : MonoBehaviour
{

    public List<GameObject> prefabsList;
    void Start ()
    {
        foreach (var prefab in prefabsList)
        {
            Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
        }
    }
    
    void Update ()
    {
	
	}
}

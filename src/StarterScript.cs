using UnityEngine;
using System.Collections.Generic;

public class StarterScript : MonoBehaviour
{

    public List<GameObject> prefabsList;
    void Start ()
    {
        foreach (var gameObject in prefabsList)
        {
            // Spawns a copy of each prefab at that prefab's own position and rotation.
            Instantiate(gameObject, gameObject.transform.position, gameObject.transform.rotation);
        }
    }
    
    void Update ()
    {
	
	}
}

/*
 * Waits timeBorn seconds after start, spawns girlPrefab in its place and sets it to follow the
 * player, then destroys itself.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class GirlBorn : MonoBehaviour {

    public float timeBorn;
    public GameObject girlPrefab;
	// Use this for initialization
	void Start ()
	{
	    StartCoroutine(Change());
	}

    public IEnumerator Change()
    {
        yield return new WaitForSeconds(timeBorn);
        var obj = Instantiate(girlPrefab, transform.position, transform.rotation);
        // The agent is toggled off and on at the spawn position before it is told to follow.
        obj.GetComponent<NavMeshAgent>().enabled = false;
        obj.GetComponent<NavMeshAgent>().enabled = true;
        var script = obj.GetComponent<EnemyAI>();
        if (script != null)
        {
            script.Follow(PlayerHero.instance.transform);
        }
        Destroy(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

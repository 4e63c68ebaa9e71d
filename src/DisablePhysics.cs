using UnityEngine;

public class DisablePhysics : MonoBehaviour
{
	public GameObject player;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Within two units of the player the body stops simulating and stops colliding,
		// permanently.
		if (Vector3.Distance (transform.position, player.transform.position) < 2) {
			GetComponent<Rigidbody> ().isKinematic = true;
			GetComponent<Collider> ().enabled = false;
		}
	}
}

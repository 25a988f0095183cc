/*
 * Makes a snowball explode on demand: ExplodeBall takes 50 health from every collider in radius
 * that has a Health component, pushes any Rigidbody found there outward, then spawns the aftermath
 * prefab and destroys itself.
 */
using UnityEngine;

public class TNTsnowball : MonoBehaviour {

	public float radius;
	public float power;
	public GameObject TNTsnowballAftermath;

	Rigidbody rb;

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ExplodeBall() {
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders){
			// Shadows the field; this is the hit object's body, not the snowball's.
			Rigidbody rb = hit.GetComponent<Rigidbody>();
			if (hit.GetComponent<Health>() != null){
				hit.GetComponent<Health>().health -= 50;
			}
			if (rb != null){
				// The 3.0 upward modifier also lifts targets as it pushes them away.
				rb.AddExplosionForce(power, explosionPos, radius, 3.0f);
			}
		}
		Debug.Log("TNT Snowball Explode");
		Instantiate (TNTsnowballAftermath, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}

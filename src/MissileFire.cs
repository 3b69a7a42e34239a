/*
 * Moves a missile forward along its facing every frame and removes it after three seconds. When it
 * hits a tagged car, it updates the player's health and robber counts, destroys both objects and
 * spawns an explosion.
 */
using UnityEngine;

public class MissileFire : MonoBehaviour
{
	public float FuseDelay;
	public int MissileForce; // defines the missile thrust
	public ParticleSystem SmokePrefab; // smoke effect for the missile
	public Rigidbody Missile;
	public GameObject MissileMod;
	public float MTimer;
    public GameObject Explosion;
	// Use this for initialization
	void Start () 
	{
		MTimer = 3.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Kinematic, so physics forces do not move it; with MissileForce 40 at 60 frames per
		// second, the next line moves it about 0.67 units per frame.
		rigidbody.isKinematic = true;
		transform.position += transform.forward * MissileForce * Time.deltaTime;
		MTimer -= Time.deltaTime;
		if(MTimer < 0)
		{
            Destroy(gameObject);
			MTimer = 3.0f;
		}

	}

	void OnCollisionEnter(Collision theCollision)
	{

		if(theCollision.gameObject.tag == "trafficCar" || theCollision.gameObject.tag == "EnemyCar")
		{
			if(theCollision.gameObject.tag == "trafficCar")
			{
				// Hitting traffic costs 10 health; hitting an enemy car gives back 15 health up to
				// a cap of 100 and lowers the robber count, never below 0.
				playerCarControl.playerHealth -=10;
			}
			else if(theCollision.gameObject.tag == "EnemyCar")
			{
				playerCarControl.playerHealth+=15;
				if(playerCarControl.playerHealth >=100)
				{
					playerCarControl.playerHealth =100;
				}
				playerCarControl.numberOfRobbers -=1;
				playerCarControl.robbersEliminated +=1;
				if(playerCarControl.numberOfRobbers <0)
				{
					playerCarControl.numberOfRobbers=0;
				}


			}
			SmokePrefab.emissionRate =0;
			Destroy (gameObject);
			Destroy(theCollision.gameObject);
            // Destroy takes effect at the end of the frame, so the target's transform can still be
            // read here.
            Instantiate(Explosion, theCollision.gameObject.transform.position, theCollision.gameObject.transform.rotation);
		}
	}
}

/*
 * Trigger that ends the run through DieInHole when a Player-tagged collider enters.
 */
using UnityEngine;

public class KillBarrier_script : MonoBehaviour {

	public PlayerMovement Player;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			Player.DieInHole();
		}
	}


}

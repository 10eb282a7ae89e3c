/*
 * Follows the player upward only, easing the camera's y toward player height minus offSet.y while
 * the rigidbody rises.
 */
using UnityEngine;

public class Camera_script : MonoBehaviour {

	public GameObject Player;
	public float Speed;
	private float CurrentSpeed;
	private Vector3 newPosition;
	public Vector3 offSet;

	private Vector3 maxY;




	void Start () {

	}



	void FixedUpdate () {

		if(Player.GetComponent<Rigidbody>().velocity.y > 0)
		{
            float newPos = Player.transform.position.y - offSet.y;

            // The Lerp factor is twice the gap per step, so a gap of 3 with a 0.02 s step gives
            // 0.12.
            float currSpeed = (Player.transform.position.y - transform.position.y) * 2;

            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, newPos,transform.position.z), currSpeed * Time.deltaTime);
		}
	}
}

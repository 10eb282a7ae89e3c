/*
 * Spins the obstacle about three axes at per-second rates and kills the player through Die on a
 * physical collision with a Player-tagged object.
 */
using UnityEngine;

public class ObstacleRotate : MonoBehaviour
{
    public float spinSpeed;
    public float backSpeed;
    public float turnSpeed;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.right * Time.deltaTime * spinSpeed );
        transform.Rotate(Vector3.back * Time.deltaTime * backSpeed );
        transform.Rotate(Vector3.up * Time.deltaTime * turnSpeed );
    }

    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.gameObject.GetComponent<PlayerMovement>().Die();
        }
    }
}

/*
 * Scrolls this renderer's material texture vertically by the player's height times scrollSpeed, so
 * the background moves with the climb.
 */
using UnityEngine;

public class MeshScroll_script : MonoBehaviour {

	public GameObject Player;
	public Renderer myRenderer;
	public float scrollSpeed = 1;



    void Start ()
    {
		myRenderer = GetComponent<Renderer>();
    }

    void Update ()
    {
		myRenderer.material.mainTextureOffset = new Vector2(0, ((Player.transform.position.y) * scrollSpeed ));
    }
}

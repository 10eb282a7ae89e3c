using UnityEngine;

public class Invisd : MonoBehaviour
{
    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Deactivates once the player is 10 units above this object.
        if(player.transform.position.y >= gameObject.transform.position.y + 10)
        {
            gameObject.SetActive(false);
        }
    }
}

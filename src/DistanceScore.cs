/*
 * Copies the player's totalDistance into the label every frame, rounded and shown with group
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceScore : MonoBehaviour
{
    public PlayerMovement player;
    public Text scoreText;
    private float distance;

    // Update is called once per frame
    void Update()
    {
        distance = player.totalDistance;
        scoreText.text = distance.ToString("n0");
    }
}

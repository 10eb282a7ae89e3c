using UnityEngine;

/// <summary>
/// Holds no behaviour; high score handling lives in PlayerMovement and UiBehaviour.
/// </summary>
public class HighScoreCounter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
}

/*
 * Handles slingshot input, climb distance and death. Pressing Fire1 records a world point and
 * slows time to timeScale; while the button is held, the ship turns to face away from the cursor,
 * and release fires an impulse opposite the drag, scaled by its length and capped at maxBoost.
 * Update runs this only while the player is alive and the menu is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{

    private GameObject player;
    private float touchDistance;
   
    public float forceMultiplier;
    public float maxBoost;

    public Vector3 playerVelocity;
    public bool dead;
    public float totalDistance;
    /// <summary>
    /// Peak height counted so far; ShowUI and UiBehaviour reset it to 0.
    /// </summary>
    public float prevYPos;

    //vectors for touch positions
    public Vector3 touchBegin;
    public Vector3 touchEnd;
    //directoin of travel
    private Vector2 moveDirection;

    //player rigidbody
    private Rigidbody playerRigidbody;
    /// <summary>
    /// Zero vector used to clear linear and angular velocity before each impulse.
    /// </summary>
    private Vector3 playerStop;

    //bool for lie renderer
    private bool drawLine;
    //line renderer for direction
    private LineRenderer dirLine;
    private float keepGap;
    private bool rotatePlayer;

    public GameObject portalSound;
    public GameObject explosPart;

    //UI
    public GameObject bannerUI;
    public GameObject playingUI;
    public Text scoreText;
    public Text highscoreText;

    //UI Behaviour 
    public GameObject ui;
    

    //Activate visulaizer at a scale which is appropriate
    public float timeIncrement = 0.5f;
    public float timeScale = 0.2f;
    public float timeScaleReset = 0.2f;
    public float lineWidth = 0.2f;
    public float lineDepth = 1.5f;

    // Use this for initialization
    void Start()
    {


        dead = false;
        player = gameObject;
        playerRigidbody = GetComponent<Rigidbody>();
        playerStop = new Vector3(0, 0, 0);
        prevYPos = player.transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {

        if(dead == false && ui.GetComponent<UiBehaviour>().menuOpen == false)
        {
        // Drops a CallPanel still pending from ShowUI once a new run is live.
        CancelInvoke("CallPanel");
      
      mouseClicked();
        distanceCounter();
        }
    }

    void mouseClicked()
    {
        //if mouse1 is pressed create touch begin position, slow time down, activate line renderer.
        if (Input.GetButtonDown("Fire1"))
        {
            // The player's z is passed as ScreenToWorldPoint's depth, which the call reads as
            // distance from the camera.
            touchBegin = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, player.transform.position.z));
            Time.timeScale = timeScale;
            drawLine = true;
            rotatePlayer = true;
        }
        //if left click is held get position of the mouse in the world for line renderer
        if (drawLine == true)
        {
            touchEnd = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, player.transform.position.z));
        }
        if(rotatePlayer == true)
        {
                // Aim points from the cursor back to the press point: dragging straight down gives
                // (0, 1) and angle 0, so the ship faces up.
                Vector2 direction = touchBegin - touchEnd;
                Vector2 normalized = direction.normalized;
                float angle = Mathf.Atan2(-normalized.x,normalized.y) * Mathf.Rad2Deg; 
                transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        // A release only counts while time is still slowed, which pairs it with a press that was
        // handled.
        if(Time.timeScale == timeScale && Input.GetButtonUp("Fire1"))
        {
            touchEnd = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, player.transform.position.z));
            moveDirection = (touchBegin - touchEnd).normalized;
            touchDistance = Vector3.Distance(touchBegin, touchEnd);
            Time.timeScale = 1;
            boost();
            drawLine = false;
            rotatePlayer = false;
        }
    }
    void boost()
    {
        // For example, a drag of 3 with forceMultiplier 5 gives 15, which is then capped at
        // maxBoost.
        float tempForce = touchDistance * forceMultiplier;
        if (tempForce > maxBoost)
        {
            tempForce = maxBoost;
        }
        playerRigidbody.velocity = playerStop;
        playerRigidbody.angularVelocity = playerStop;
        playerRigidbody.AddForce(moveDirection * tempForce, ForceMode.Impulse);

    }
    void distanceCounter()
    {
        // Only height above the previous peak adds distance, so falling adds nothing.
        if (prevYPos < player.transform.position.y)
        {
            float yToAdd = player.transform.position.y - prevYPos;
            totalDistance += yToAdd;
            prevYPos = player.transform.position.y;
            // Lifts the stored press point by the same climb, so an aim in progress follows the
            // ship.
            touchBegin.y += yToAdd;
       }
    }
    void pause()
    {
        Time.timeScale = 0;
    }
    void play()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Kill-barrier ending: it marks the player dead to halt input, freezes the body, plays the
    /// portal sound unless muted, records the score and schedules ShowUI.
    /// </summary>
    public void DieInHole()
	{
        dead = true;
        gameObject.GetComponent<Rigidbody>().isKinematic = true;

        if(PlayerPrefs.GetInt("Mute") != 1)
        {
            portalSound.GetComponent<AudioSource>().Play();
        }

        Invoke("ShowUI", 0.5f);

        scoreText.text = "Score: " + totalDistance.ToString("n0");
        // Ties also save, and the stored int truncates, so 123.9 is saved as 123.
        if (totalDistance >= PlayerPrefs.GetInt("Highscore"))
        {
            PlayerPrefs.SetInt("Highscore", (int)totalDistance);
            highscoreText.text = "Highscore: " + totalDistance.ToString("n0");
        }
        
        else
        {
            highscoreText.text = "Highscore: " + PlayerPrefs.GetInt("Highscore").ToString("N0");
        }
        // Restores normal time if death came mid-aim, so the scaled-time Invoke fires after 0.5
        // real seconds.
        Time.timeScale =  1;
	}

    /// <summary>
    /// Obstacle-collision ending, the same as DieInHole except that it shows the explosion object
    /// instead of playing the portal sound.
    /// </summary>
    public void Die()
	{
        dead = true;
        gameObject.GetComponent<Rigidbody>().isKinematic = true;

        explosPart.SetActive(true);

        Invoke("ShowUI", 0.5f);

        scoreText.text = "Score: " + totalDistance.ToString("n0"); 
        if (totalDistance >= PlayerPrefs.GetInt("Highscore"))
        {
            PlayerPrefs.SetInt("Highscore", (int)totalDistance);
            highscoreText.text = "Highscore: " + totalDistance.ToString("n0");
        }
        
        else
        {
            highscoreText.text = "Highscore: " + PlayerPrefs.GetInt("Highscore").ToString("N0");
        }
        Time.timeScale =  1;
	}

    /// <summary>
    /// Swaps the HUD for the banner, and after 5 s CallPanel has UiBehaviour close the end panel
    /// and reset the run.
    /// </summary>
    public void ShowUI()
    {
        bannerUI.SetActive(true);
        playingUI.SetActive(false);
        prevYPos = 0;

        Invoke("CallPanel", 5f);
    }

    void CallPanel()
    {
        ui.GetComponent<UiBehaviour>().CloseEndPanel();
    }
}

/*
 * Runs the menu, credits, end panel, sound toggle and restart around PlayerMovement. While
 * menuOpen is true, Update holds the player kinematic without gravity; PlayButton releases it and
 * swaps the menu HUD for the in-game HUD. CloseEndPanel reverses this and returns the player,
 * camera, spawner counters and distance to their start, destroying Obstacle-tagged objects. Mute
 * and Highscore persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiBehaviour : MonoBehaviour
{
    //panels
    public GameObject CreditsPanel;
    public GameObject EndGamePanel;

    //main menu UI
    public GameObject menuHUD;

    //main ui
    public GameObject inGameHUD;


    //player
    public PlayerMovement player;

    //score variables
    public static int score;
    public static int highscore;

    //sound button
    public Button btnOn;
    public Button btnOff;

    //obstacle spawner
    public GameObject spawner;

    //button sound
    public AudioSource buttonAudio;
    public bool buttonAudioPlaying;

    //bool for UI
    public bool menuOpen;
    public bool canPlay;

    //sound bool 
    public Image soundIcon;
    public Sprite soundOn;
    public Sprite soundOff;

    public AudioSource bgm;

    public Text highscoreText;

    public GameObject blackholePart;


    // Start is called before the first frame update
    void Start()
    {
        // The second argument is the fallback when no Highscore pref exists, and the static stays
        // 0 unless it was set earlier in the session.
        highscore = PlayerPrefs.GetInt("Highscore", highscore);
        score = 0;

        UpdateText();

        canPlay = true;
        menuOpen = true;

        blackholePart.SetActive(false);

        // A missing Mute pref reads as 0, so sound starts on.
        if(PlayerPrefs.GetInt("Mute") == 0)
        {
            soundIcon.overrideSprite = soundOn;
            bgm.volume = 0.15f;
        }
        else
        {
            soundIcon.overrideSprite = soundOff;
            bgm.volume = 0f;
        }

    }

    public void UpdateText()
    {
        highscoreText.text = PlayerPrefs.GetInt("Highscore").ToString("N0");
    }

    // Update is called once per frame
    void Update()
    {
        // Writes the pref only when score passes the cached highscore.
        if (score > highscore)
        {
            highscore = score;
            PlayerPrefs.SetInt("Highscore", highscore);
        }

        if (buttonAudio.isPlaying == false)
        {
            buttonAudio.Stop();
            buttonAudioPlaying = false;
        }

        // Reapplied every frame, so the player can't fall while any menu is open.
        if(menuOpen == true)
        {
            player.GetComponent<Rigidbody>().useGravity = false;
            player.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public void PlayButton()
    {
        // canPlay is false while credits are open, so a run can't start behind them.
        if(canPlay == true)
        {
            // Cancels the delayed reset from CloseEndPanel so it can't move the player mid-run.
            CancelInvoke("ResetPlayerPosition");
            menuOpen = false;

            player.GetComponent<Rigidbody>().useGravity = true;
            player.GetComponent<Rigidbody>().isKinematic = false;
            
            menuHUD.SetActive(false);
            inGameHUD.SetActive(true);

            blackholePart.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the end panel only for a dead player, but beeps either way.
    /// </summary>
    public void OpenEndPanel()
    {
        if (player.dead)
        {
            inGameHUD.SetActive(false);
            EndGamePanel.SetActive(true);
        }
        PlayBeep();
    }

    public void CloseEndPanel()
    {
        menuOpen = true;

        EndGamePanel.SetActive(false);
        menuHUD.SetActive(true);

        UpdateText();

        // Moves the player now and again 0.5 s later; PlayButton cancels the second move if a run
        // starts first.
        ResetPlayerPosition();

        // The three 180-degree turns combine to the identity rotation, which undoes any aim.
        player.transform.rotation = Quaternion.Euler(-180,180,-180);

        player.explosPart.SetActive(false);

        // The camera script only moves the camera up, so it has to be put back here.
        Camera.main.transform.position = new Vector3(0, 1, -10);

        player.totalDistance = 0;
        player.prevYPos = 0;
        player.dead = false;

        blackholePart.SetActive(false);
       
       //fix player physics and pos

       Invoke("ResetPlayerPosition", 0.5f);

       // With both counters at 0, the spawner fires again as soon as it reads the reset height of
       // 2.2.
       spawner.GetComponent<ObjectSpawner_script>().distanceTravelled = 0;
       spawner.GetComponent<ObjectSpawner_script>().CurrentDistanceToSpawn = 0;

       DestoryAllObstacles();
    }

    void DestoryAllObstacles()
    {
        foreach (GameObject obstacle in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            Destroy(obstacle);
        }
    }

    void ResetPlayerPosition()
    {
        player.transform.position = new Vector3(0, 2.2f, 0); 

    }


    /// <summary>
    /// Credits hide the menu and block PlayButton until CloseCredits runs.
    /// </summary>
    public void CreditsButton()
    {
        CreditsPanel.SetActive(true);
        menuHUD.SetActive(false);
        PlayBeep();
        canPlay = false;
    }
    public void CloseCredits()
    {
        CreditsPanel.SetActive(false);
        menuHUD.SetActive(true);
        PlayBeep();
        canPlay = true;
    }

    /// <summary>
    /// Toggles the Mute pref between 0 and 1 and matches the icon and music volume, beeping only
    /// when sound is turned on.
    /// </summary>
    public void Sound()
    {
        if (PlayerPrefs.GetInt("Mute") == 0)
        {
            PlayerPrefs.SetInt("Mute", 1);
            soundIcon.overrideSprite = soundOff;
            bgm.volume  = 0;
        }
        else
        {
            PlayerPrefs.SetInt("Mute", 0);
            soundIcon.overrideSprite = soundOn;
            bgm.volume  = 0.15f;
            PlayBeep();
        }
    }



    //Socials
    public void OpenAppleStore()
    {
        // Each link handler passes a fixed web address to the platform to open.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.gamejam.spaceshot");
    }
    public void D1Link()
    {
        Application.OpenURL("https://twitter.com/@designer_one");
    }
    public void D2Link()
    {
        Application.OpenURL("https://twitter.com/@designer_two");
    }
    public void D3Link()
    {
        Application.OpenURL("https://twitter.com/@designer_three");
    }
    public void P1Link()
    {
        Application.OpenURL("https://twitter.com/@producer_one");
    }
    public void A1Link()
    {
        Application.OpenURL("https://www.artstation.com/artist/artist_one");
    }
    public void A2Link()
    {
        Application.OpenURL("https://www.artstation.com/artist/artist_two");
    }
    public void A3Link()
    {
        Application.OpenURL("https://www.artstation.com/artist/artist_three");
    }
    public void A4Link()
    {
        Application.OpenURL("https://www.soundimage.org");
    }
    /// <summary>
    /// Shared button beep, silent while Mute is 1.
    /// </summary>
    void PlayBeep()
    {
        if(PlayerPrefs.GetInt("Mute") != 1)
        {
            buttonAudio.Play();
        }
        

    }
}

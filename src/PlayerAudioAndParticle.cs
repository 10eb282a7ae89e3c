/*
 * Drives thruster sound and particles from the rigidbody's vertical velocity, and plays a death
 * sound once per death. Particles start on any upward motion and stop at a y velocity of 1 or
 * below, and all sound handling is skipped while the Mute pref is 1. The two flags stop clips from
 * restarting every frame.
 */
using UnityEngine;

public class PlayerAudioAndParticle : MonoBehaviour
{

    public AudioSource thruster;
    public bool thrusterPlaying;
    public float thrusterVolume;

    public AudioSource other;
    public bool otherSoundsPlaying;

    public ParticleSystem thrusterParticle; 

    public GameObject player;
    public GameObject UI;

    // Start is called before the first frame update
    void Start()
    {
        // Expects the particle system on the first child of this object's second child, and
        // replaces any value set in the inspector.
        thrusterParticle = transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

        if(gameObject.GetComponent<Rigidbody>().velocity.y > 0)
        {
            thrusterParticle.Play();
        }

        if(PlayerPrefs.GetInt("Mute") != 1)
        {
            thruster.volume = thrusterVolume; 
        

            if(gameObject.GetComponent<Rigidbody>().velocity.y > 0)
            {



                thrusterVolume = 0.6f;

                if(thrusterPlaying == false)
                {
                    thruster.Play();
                    thrusterPlaying = true;
                } 
            }
            if(gameObject.GetComponent<Rigidbody>().velocity.y <= 1)
            {
                // Fades at 4 per second, so from 0.6 the clip stops after about 0.15 s.
                thrusterVolume -= Time.deltaTime * 4;
            }
           

            if(thrusterVolume <= 0)
            {
                thrusterVolume = 0;
                thruster.Stop();
                thrusterPlaying = false;
            }



        //Death Sound
            if(gameObject.GetComponent<PlayerMovement>().dead == true && otherSoundsPlaying == false)
            {
                other.Play();
                otherSoundsPlaying = true;
            }
            // Clearing the flag once the player is alive again lets the next death replay the
            // sound.
            if(gameObject.GetComponent<PlayerMovement>().dead == false)
            {
                otherSoundsPlaying =false;
            }

        }

        if(gameObject.GetComponent<Rigidbody>().velocity.y <= 1)
        {
            thrusterParticle.Stop();
        }

    }
}

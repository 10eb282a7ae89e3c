/*
 * Plays this object's AudioSource on request unless the Mute pref equals 1.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
    public void PlaySound()
    {
        if(PlayerPrefs.GetInt("Mute") != 1)
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}

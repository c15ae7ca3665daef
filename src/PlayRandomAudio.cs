/*
 * Plays a random clip from the array on start and again every secondiDelay seconds through the
 * attached AudioSource.
 */
using UnityEngine;

public class PlayRandomAudio : MonoBehaviour
{
    public AudioClip[] clip = new AudioClip[4];
    public float secondiDelay;

    private AudioSource src;
    private float timer = 0f;
    // Start is called before the first frame update
    void Start()
    {
        src = GetComponent<AudioSource>();
        RandomSound();
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= secondiDelay)
        {
            // Resetting to zero discards overshoot, so intervals run slightly longer than
            // secondiDelay.
            timer = 0f;
            RandomSound();
        }
    }

    private void RandomSound()
    {
        src.clip = clip[Random.Range(0, clip.Length)];
        src.Play();
    }
}

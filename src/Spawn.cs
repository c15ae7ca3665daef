using UnityEngine;

public class Spawn : MonoBehaviour
{
    public GameObject[] Vecchio = new GameObject[2];
    public Reputation reputation;
    public Vector2 delaySpawn;
    private float randomSpawnTime;
    private float timer = 0f;
    // Start is called before the first frame update
    void Start()
    {
        RandomTime();
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // A new delay is drawn after each spawn, so every gap gets its own random length.
        if (timer >= randomSpawnTime)
        {
            timer = 0f;
            Instantiate(Vecchio[Random.Range(0, Vecchio.Length)], transform.position, Quaternion.identity);
            RandomTime();
        }
    }

    /// <summary>
    /// Il tempo random tra 2 vecchi scala in base alla reputazione
    /// Se la reputazione è alta, viene dimezzato
    /// Se la reputazione è bassa, viene raddoppiato
    /// </summary>
    private float RandomTime()
    {
        randomSpawnTime = Random.Range(delaySpawn.x, delaySpawn.y);
        // Reputation is read when the delay is drawn. With a drawn value of 6, reputation of 75 or
        // more gives 3, and 25 or less gives 12.
        if (reputation.Reputazionazione >= 75) return randomSpawnTime /= 2f;
        else if (reputation.Reputazionazione <= 25) return randomSpawnTime *= 2f;
        return randomSpawnTime;
    }
}

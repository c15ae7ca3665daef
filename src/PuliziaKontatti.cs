/*
 * Destroys its own GameObject once durataCadavere seconds have passed since it began updating.
 */
using UnityEngine;

public class PuliziaKontatti : MonoBehaviour
{
    [HideInInspector]
    public float durataCadavere = 10f;

    private float timerMorte = 0f;
    private void Update()
    {
        timerMorte += Time.deltaTime;
        if (timerMorte >= durataCadavere)
        {
            timerMorte = 0f;
            Destroy(gameObject);
        }
    }
}

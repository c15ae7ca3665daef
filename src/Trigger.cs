/*
 * Clears goToSpawnTarget on any object tagged Vecchio that enters this trigger collider.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vecchio"))
        {
            Vecchio vecchio = other.GetComponent<Vecchio>();
            if (vecchio != null && vecchio.goToSpawnTarget) vecchio.goToSpawnTarget = false;
        }
    }
}

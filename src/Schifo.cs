/*
 * Refreshes the shared hand model 0.4 seconds after UpdateMano is called, via a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Schifo : MonoBehaviour
{
    public Inventario inv;
    public void UpdateMano()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.4f);
        Inventario.UpdateMano();
    }
}

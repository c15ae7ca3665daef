/*
 * Request data returned by a Vecchio; Inventario indexes tipiCheCurano by the held Oggetto's tipo.
 */
using UnityEngine;

public class Richiesta : MonoBehaviour
{
    public bool voglioMorire;
    public bool Parla;
    [Header("3 Cibo")]
    [Header("2 Carta Igienica")]
    [Header("1 Pasticche")]
    [Header("0 Siringa")]
    public bool[] tipiCheCurano = new bool[4];
    public Sprite sprite;
    public float tempo;  
}

using UnityEngine;

public class Oggetto : MonoBehaviour
{
    /// <summary>
    /// Index into Richiesta.tipiCheCurano, so it must stay within 0–3.
    /// </summary>
    public byte tipo;     
    //0 Siringa
    //1 Pasticche
    //2 Carta Igienica
    //3 Cibo
    public Sprite sprite;
    /// <summary>
    /// Hand model Inventario shows while this item is selected.
    /// </summary>
    public GameObject mano;
}

// Stand-in for the outline asset: the highlight a looked-at object shows. Drawing it is the renderer's part.
using UnityEngine;

public class Outline : MonoBehaviour
{
}

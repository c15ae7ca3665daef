/*
 * Keeps a four-slot hotbar whose items and selected index are static, so every instance and the
 * static UpdateMano share them. Update picks a slot from number keys or the wheel and casts a ray
 * from the main camera to outline a tagged object in reach. It then either stores a picked-up Item
 * in the selected slot or spends the held item on a clicked Vecchio. Each change of slot or item
 * calls UpdateMano, which swaps the visible hand model.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventario : MonoBehaviour
{
    public GameObject[] slot = new GameObject[4];
    public float scaleSelected = 1.1f;
    private static Oggetto[] objects = new Oggetto[4];
    public static sbyte selected = 0;
    public static GameObject manoPrec;
    private Camera cam;
    public KeyCode Raccogli;
    public float distanzaRaccogli = 1.5f;
    public Animator animatorMano;

    private RaycastHit hit;
    private Outline oldOutline = null;
    private Image childImage = null;
    private sbyte slotLength;

    public sbyte Selected { get => selected; 
        set {
            // Wraps by one step only: with four slots, 4 becomes 0 and -1 becomes 3. slotLength
            // must already be set by Start.
            if (value >= slotLength) value = 0;
            else if (value < 0) value = (sbyte) (slotLength - 1);
            slot[selected].transform.localScale = Vector3.one;
            selected = value;
            slot[selected].transform.localScale = Vector3.one * scaleSelected;
            childImage = slot[selected].transform.GetChild(0).GetComponent<Image>(); 
            UpdateMano(); 
        } 
    }

    void Start()
    {
        UpdateMano();
        cam = Camera.main;
        slotLength = (sbyte) slot.Length;
        slot[0].transform.localScale = Vector3.one * scaleSelected;
        childImage = slot[0].transform.GetChild(0).GetComponent<Image>();
        for (byte i = 1; i < slotLength; i++) slot[i].transform.localScale = Vector3.one;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1)) Selected = 0;
        else if (Input.GetKeyDown(KeyCode.Alpha2)) Selected = 1;
        else if (Input.GetKeyDown(KeyCode.Alpha3)) Selected = 2;
        else if (Input.GetKeyDown(KeyCode.Alpha4)) Selected = 3;
        float scrollDelta = Input.GetAxisRaw("Mouse ScrollWheel");
        bool clicked = Input.GetMouseButtonDown(0);
        bool colpito = false;
        // A delta of 0.1 gives 0.1 * 10 = 1, one slot forward; any delta smaller than 0.1 in size
        // truncates to zero.
        if (scrollDelta != 0) Selected += (sbyte)(scrollDelta * 10f);

        if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, distanzaRaccogli) && (hit.transform.CompareTag("Item") || hit.transform.CompareTag("Vecchio")))
        {
            Outline outline = hit.transform.GetComponent<Outline>();
            if (outline != null)
            {
                outline.enabled = true;
                // Only one outline stays lit: the previously highlighted object is switched off
                // when the ray lands on another.
                if (outline != oldOutline && oldOutline != null) oldOutline.enabled = false;
                oldOutline = outline;
            }
            if (Input.GetKeyDown(Raccogli) && hit.transform.CompareTag("Item"))
            {
                Oggetto obj = hit.transform.GetComponent<Oggetto>();
                if (obj != null)
                {
                    // An empty slot has its icon hidden, so it is shown first; picking up into a
                    // full slot replaces the held item.
                    if (objects[selected] == null) childImage.enabled = true;
                    if (obj.sprite != null) childImage.sprite = obj.sprite;
                    objects[selected] = obj;
                    UpdateMano();
                }
                
            } else if (clicked && hit.transform.CompareTag("Vecchio") && objects[selected] != null)
            {
                Vecchio vecchio = hit.transform.GetComponent<Vecchio>();
                if (vecchio != null)
                {
                    colpito = true;
                    Richiesta richiesta = vecchio.GetCurrenteRequest();
                    // With no current request, or a tipo not marked in tipiCheCurano, Muori(-15)
                    // is called, and voglioMorire calls Muori(15). Parla or a matching tipo
                    // satisfies the request with SolveRequest(10).
                    if (richiesta == null) vecchio.Muori(-15);
                    else if (richiesta.voglioMorire) vecchio.Muori(15);
                    else if (richiesta.Parla || richiesta.tipiCheCurano[objects[selected].tipo])
                    {
                        vecchio.RandomSatisfaction();
                        vecchio.SolveRequest(10);
                    } else vecchio.Muori(-15);
                    // The held item is spent whatever the outcome.
                    objects[selected] = null;
                    childImage.sprite = null;
                    childImage.enabled = false;
                }
            }
        } else if (oldOutline != null) {  
            oldOutline.enabled = false;
        }
        if (clicked && animatorMano != null)
        {
            // A hit on a Vecchio plays Attacca and any other click plays Attacca2; neither
            // restarts while its state is already playing on layer 0.
            if (colpito && !animatorMano.GetCurrentAnimatorStateInfo(0).IsName("Attacca")) animatorMano.Play("Attacca");
            else if (!colpito && !animatorMano.GetCurrentAnimatorStateInfo(0).IsName("Attacca2")) animatorMano.Play("Attacca2");
        }
    }

    /// <summary>
    /// Hides the last shown hand, then shows the selected item's hand and remembers it, or clears
    /// the record when the slot is empty.
    /// </summary>
    public static void UpdateMano()
    {
        if (manoPrec != null)
        {
            manoPrec.SetActive(false);
        }
        if (objects[selected] != null)
        {
            objects[selected].mano.SetActive(true);
            manoPrec = objects[selected].mano;
        } else manoPrec = null;
    }
}

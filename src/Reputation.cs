/*
 * Holds a 0..100 reputation that drops by one every secondiPerditaRep seconds. Every write
 * refreshes the slider, tints the fill from a gradient and toggles the low and high banners.
 */
using UnityEngine;
using UnityEngine.UI;

public class Reputation : MonoBehaviour
{
    public float secondiPerditaRep = 2f;
    private sbyte reputation;
    public sbyte initialReputation;
    public Slider slider;
    public Image fillArea;
    public Gradient colore;
    public GameObject USUCK;
    public GameObject Awesome;

    public sbyte Reputazionazione {
        get => reputation;
        set
        {
            // Clamping happens here, so decrementing at 0 yields -1, which is stored back as 0.
            reputation = (sbyte)Mathf.Clamp(value, 0, 100);
            if (slider != null) slider.value = reputation;
            if (fillArea != null) {
                fillArea.enabled = false;
                // A reputation of 50 samples the gradient at 0.5.
                fillArea.color = colore.Evaluate(reputation / 100f);
                fillArea.enabled = true;
            }
            if (USUCK != null) {
                // Banner thresholds: 15 or less shows USUCK, 85 or more shows Awesome.
                if (reputation <= 15) USUCK.SetActive(true);
                else USUCK.SetActive(false);
            }
            if (Awesome != null) {
                if (reputation >= 85) Awesome.SetActive(true);
                else Awesome.SetActive(false);
            }
        }
    }
    private float timer = 0f;

    // Start is called before the first frame update
    void Start()
    {
        Reputazionazione = initialReputation;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= secondiPerditaRep)
        {
            timer = 0f;
            Reputazionazione--;
        }
    }
}

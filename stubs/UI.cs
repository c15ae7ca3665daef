// Stand-in for the Unity engine's UI: what an image and a slider hold; nothing is drawn.

namespace UnityEngine.UI;

public class Image : Behaviour
{
    public Sprite sprite;
    public Color color = Color.white;
    public float fillAmount = 1;
}

public class Slider : Behaviour
{
    public float value;
}

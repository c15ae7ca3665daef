using UnityEngine;

public class StartMenu : MonoBehaviour
{
    public GameObject InGameHUD;
    public GameObject credits;
    public static bool creditsOpen = false;
    public void Play() {
        InGameHUD.SetActive(true);
        gameObject.SetActive(false);
        creditsOpen = false;
        // Restores normal time and locks and hides the cursor for mouse look.
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void Credits()
    {
        creditsOpen = true;
        credits.SetActive(true);
    }

    private void Update()
    {
        // creditsOpen follows the panel as it was when the frame began (Play, hiding the menu, clears
        // it), so the Escape that closes the credits does not also quit from FPCamera; a later one does.
        creditsOpen = credits && credits.activeSelf;
        if (credits && Input.GetKeyDown(KeyCode.Escape))
        {
            credits.SetActive(false);
        }
    }
}

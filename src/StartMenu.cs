using UnityEngine;

public class StartMenu : MonoBehaviour
{
    public GameObject InGameHUD;
    public GameObject credits;
    public static bool creditsOpen = false;
    public void Play() {
        InGameHUD.SetActive(true);
        gameObject.SetActive(false);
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
        // Closing the credits clears creditsOpen, so Escape can quit again from FPCamera.
        if (credits && Input.GetKeyDown(KeyCode.Escape))
        {
            credits.SetActive(false);
            creditsOpen = false;
        }
    }
}

using UnityEngine;

public class MainMenuClick : MonoBehaviour
{
    public GameObject Logo;
    public GameObject Menu;

    void Click()
    {
        // Restores normal time scale, so time-based updates resume if time was paused at zero.
        Time.timeScale = 1;
        Instantiate(Logo);
        GameObject Camera = Instantiate(Menu);
        // The Menu prefab must carry a MenuCamera component, or GetComponent returns null here.
        Camera.GetComponent<MenuCamera>().CameraCenter = GameboardManager.GetGameboard();
        Camera.GetComponent<MenuCamera>().ChangeOffset(new Vector3(4.2f,-0.5f,-10.2f),2f);
    }
}

/*
 * Saves a double-resolution screenshot when Tab is pressed or the context menu is used.
 */
using UnityEngine;

public class ScreenShotScript : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            Screen();
        }
    }

    [ContextMenu("Screen")]
    public void Screen()
    {
        // At time zero a random integer names the file.
        var t = Time.time == 0 ? UnityEngine.Random.Range(9000, 100000) : Time.time;

        Application.CaptureScreenshot($"{t}.png", 2);
    }
}

/*
 * Appends lines to a single on-screen Text through a static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugLog : MonoBehaviour
{
    [SerializeField]
    private Text textDebug;

    private static DebugLog _current;

    public void Init()
    {
        _current = this;
    }
    
    public static void Log(string value)
    {
        // Init must run before the first Log call, or _current is null.
        _current.textDebug.text += string.Format("{0}\n", value);
    }
}

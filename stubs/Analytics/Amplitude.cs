// Stand-in for the Amplitude analytics SDK: no network here; it keeps the key it was given and,
// when logging is on, prints what it was asked.
using UnityEngine;

public class Amplitude
{
    private static Amplitude instance;

    public static Amplitude Instance
    {
        get
        {
            if (instance == null)
                instance = new Amplitude();
            return instance;
        }
    }

    public bool logging;

    public string apiKey { get; private set; }

    public void init(string apiKey)
    {
        this.apiKey = apiKey;
        if (logging)
            Debug.Log("[Amplitude] init " + apiKey);
    }
}

/*
 * Copies this object's Text into CopyToText, in edit mode as well as play mode. LateUpdate
 * compares the current text with the last copied value and copies again only when it has changed.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(ContentSizeFitter))]
[RequireComponent(typeof(Text))]
public class CopyTextScript : MonoBehaviour
{
    [SerializeField]
    private Text mytext;

    public Text CopyToText;
    
    public Color color
    {
        get { return CopyToText.color; }
        set { CopyToText.color = value; }
    }

    private string lastValue;

    public void SetText(string value)
    {
        CopyToText.text = mytext.text = value;
    }

    public string GetNowText()
    {
        return mytext.text;
    }

    private void LateUpdate()
    {
        if (lastValue != GetNowText())
        {
            OnValidate();
        }
    }

    private void OnValidate()
    {
        SetText(mytext.text);
        // Recording the copied value stops the next LateUpdate from copying again.
        lastValue = GetNowText();
    }
}

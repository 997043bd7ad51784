/*
 * Highlights a TextMeshPro label on hover by changing its color and scaling it up 10%, and
 * restores both on exit; the original color is captured once at Start.
 */
using UnityEngine;
using TMPro;

public class TextHoverEffect : MonoBehaviour
{
    public TextMeshProUGUI textElement;
    public Color hoverColor = Color.yellow;
    private Color originalColor;

    void Start()
    {
        originalColor = textElement.color;
    }

    public void OnHover()
    {
        textElement.color = hoverColor;
        transform.localScale = Vector3.one * 1.1f; // Scale up the text
    }

    public void OnHoverExit()
    {
        textElement.color = originalColor;
        transform.localScale = Vector3.one; // Reset to original scale
    }
}

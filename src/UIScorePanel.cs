/*
 * Shows a score and an accuracy value on two TextMeshPro labels, and lets callers show or hide the
 * whole panel and blank either label on its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScorePanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI accuracyText;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private GameObject panel;

    public void SetVisibility(bool visible) {
        panel.SetActive(visible);
    }

    public void ClearScore() {
        scoreText.text = "";
    }
    
    public void ClearAccuracy() {
        accuracyText.text = "";
    }

    public void UpdateAccuracy(float acc) {
        // F1 rounds to one decimal place, so 87.46 displays as 87.5.
        accuracyText.text = acc.ToString("F1");
    }

    public void UpdateScore(int score) {
        scoreText.text = score.ToString();
    }
}

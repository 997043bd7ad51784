/*
 * Shows progress on a clock by publishing one fill fraction as a global shader value and rotating
 * the hand to match.
 */
using UnityEngine;

public class ClockScript : MonoBehaviour
{
    [SerializeField] private GameObject clockFace;
    [SerializeField] private GameObject clockHand;

    // Start is called before the first frame update
    void Start()
    {
        setFill(0);
    }

    public void setFill(float fill)
    {
        Shader.SetGlobalFloat("ClockFill", fill);
        // Each unit of fill turns the hand a full 360 degrees, and fill 0 sits at -90.
        clockHand.transform.localRotation = Quaternion.Euler(-fill * 360f - 90f, 90, 0);
    }
}

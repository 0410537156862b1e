/*
 * Value is clamped to 0..1 and copied to the fill image, so 1.4 fills the bar fully.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image Fill;

    private float value;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            Fill.fillAmount = this.value;
        }
    }
}

using TMPro;
using UnityEngine;

/// <summary>
/// The end of day screen, hidden until the last checkout shows it.
/// </summary>
public class SummaryFinal : MonoBehaviour
{
    public TextMeshPro text;

    void Start()
    {
        Registry.summaryFinal = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes the day's balance.
    /// </summary>
    public void Setup()
    {
        text.text = "Saldo " + Mathf.Round(Registry.saldo);
    }
}

/*
 * Shows a satellite as broken (smoke) or shielded, and separately as selected or not; Start begins
 * it broken.
 */
using UnityEngine;

public class SatControl : MonoBehaviour {
    public GameObject Shield;
    public GameObject Smoke;

    public GameObject Default;
    public GameObject Selected;

    // Use this for initialization
    public void Start () {
        Activate(false);
    }

    public void Activate(bool isActive)
    {
        Smoke.SetActive(!isActive);
        Shield.SetActive(isActive);
    }

    public void Select(bool isSelected)
    {
        Default.SetActive(!isSelected);
        Selected.SetActive(isSelected);
    }
}

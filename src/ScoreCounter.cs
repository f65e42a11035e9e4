/*
 * Keeps an integer score and writes it to the TextMeshPro text on the same object; UpdateScore
 * needs Start to have run.
 */
using UnityEngine;
using TMPro;

public class ScoreCounter : MonoBehaviour
{
    private TextMeshProUGUI text;
    private int score;

	// Use this for initialization
	public void Start () {
        this.text = GetComponent<TextMeshProUGUI>();
	}
	
    public void UpdateScore(int change)
    {
        this.score += change;
        this.text.text = score + "";
    }

}

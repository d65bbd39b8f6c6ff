using UnityEngine;
using UnityEngine.UI;

// A score display: shows the total it is given.
public class ScoreUI : MonoBehaviour
{
	public Text scoreText;
	public string format = "{0}";

	public int score { get; private set; }

	public void SetScore(int total)
	{
		score = total;
		if (scoreText == null)
			scoreText = GetComponentInChildren<Text>();
		if (scoreText != null)
			scoreText.text = string.Format(format, total);
	}
}

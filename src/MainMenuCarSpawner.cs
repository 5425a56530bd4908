using UnityEngine;

/// <summary>
/// The car on the menu; its number plate shows the player name.
/// </summary>
public class MainMenuCarSpawner : MonoBehaviour
{
	public static MainMenuCarSpawner SP;

	public TextMesh numberPlate;

	void Awake()
	{
		SP = this;
	}

	void Start()
	{
		SetNumberPlates(PlayerPrefs.GetString("playerName", "Player"));
	}

	public void SetNumberPlates(string text)
	{
		numberPlate.text = text;
	}
}

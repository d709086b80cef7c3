using UnityEngine;

/// <summary>
/// The scene's popup. Showing logs its words and keeps it open until its button sends OnButton,
/// which closes it and fires the button's action.
/// </summary>
public class PopUpManager : MonoBehaviour
{
	public enum PopUpButtons { YES, CHALLENGE }

	public bool isOpen;
	public string shown;
	private ButtonAction m_action;

	public static PopUpManager GetInstance()
	{
		PopUpManager popup = FindObjectOfType<PopUpManager>();
		if (popup == null) popup = new GameObject("PopUpManager").AddComponent<PopUpManager>();
		return popup;
	}

	public void Show(string title, string text, PopUpButtons buttons, ButtonAction yes, ButtonAction no, int option)
	{
		Open(title + ": " + text, yes);
	}

	public void ShowChallengeMessage(string title, string text, PopUpButtons buttons, ButtonAction action,
	                                 string challengeText, int reward, int rewardType)
	{
		Open(title + ": " + text + " " + challengeText + " (reward " + reward + ", type " + rewardType + ")", action);
	}

	void Open(string words, ButtonAction action)
	{
		shown = words;
		isOpen = true;
		m_action = action;
		Debug.Log("[PopUp] " + words);
	}

	void OnButton()
	{
		isOpen = false;
		if (m_action != null) m_action.Execute();
	}
}

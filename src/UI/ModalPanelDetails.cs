using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Content of one modal choice: a null button details hides that button.
/// </summary>
public class ModalPanelDetails
{
	public string title;
	public string question;
	public Sprite iconImage;
	public Sprite iconBgImage;
	public EventButtonDetails button1Details;
	public EventButtonDetails button2Details;
	public EventButtonDetails topStickButtonDetails;
	public EventButtonDetails closeButtonDetails;
}

public class EventButtonDetails
{
	public ModalDialogueChoiceButton.ButtonTheme buttonTheme;
	public UnityAction action;
	public bool interactable = true;
}

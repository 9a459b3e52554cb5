using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The item dialog. Lives on an always active object and shows or hides its panel child; while the
/// panel is open it counts as one in UI.ClickBlockCount.
/// </summary>
public class ModalPanelManager : MonoBehaviour
{
	public enum Pos
	{
		Bottom,
	}

	static ModalPanelManager instance;

	public GameObject panel;
	public Text titleText;
	public Text questionText;
	public Image iconImage;
	public Image iconBgImage;
	public ModalDialogueChoiceButton button1;
	public ModalDialogueChoiceButton button2;
	public Button topStickButton;
	public Button closeButton;
	// Background icon of an equipment slot, indexed by Character.BodyPart.
	public Sprite[] bodyPartIcons = new Sprite[0];

	bool isOpen;

	public static ModalPanelManager Instance()
	{
		if (!instance)
		{
			instance = FindObjectOfType<ModalPanelManager>();
		}
		return instance;
	}

	public void NewChoice(ModalPanelDetails details, Pos pos, bool highlight)
	{
		titleText.text = details.title;
		questionText.text = details.question;
		setIcon(iconImage, details.iconImage);
		setIcon(iconBgImage, details.iconBgImage);

		setupButton(button1, details.button1Details, highlight);
		setupButton(button2, details.button2Details, highlight);
		setupButton(topStickButton, details.topStickButtonDetails);
		setupButton(closeButton, details.closeButtonDetails);

		panel.SetActive(true);
		if (!isOpen)
		{
			isOpen = true;
			UI.ClickBlockCount++;
		}
	}

	/// <summary>
	/// Safe to call when already closed.
	/// </summary>
	public void ClosePanel()
	{
		if (!isOpen)
		{
			return;
		}
		isOpen = false;
		panel.SetActive(false);
		UI.ClickBlockCount = Mathf.Max(0, UI.ClickBlockCount - 1);
	}

	public Sprite getIconSpriteForBodyPart(Character.BodyPart bp)
	{
		int i = (int)bp;
		return i < bodyPartIcons.Length ? bodyPartIcons[i] : null;
	}

	/// <summary>
	/// A click that is not on the UI closes the dialog.
	/// </summary>
	public void onMouseClick(Vector3 screenPos)
	{
		if (isOpen && !(EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()))
		{
			ClosePanel();
		}
	}

	void setIcon(Image image, Sprite sprite)
	{
		if (image)
		{
			image.enabled = sprite != null;
			image.sprite = sprite;
		}
	}

	void setupButton(ModalDialogueChoiceButton choice, EventButtonDetails details, bool highlight)
	{
		if (!choice)
		{
			return;
		}
		choice.gameObject.SetActive(details != null);
		if (details != null)
		{
			choice.setButtonAction(details.buttonTheme, highlight);
		}
		setupButton(choice.button, details);
	}

	/// <summary>
	/// A button closes the dialog before it runs its action, so an action may open a new one.
	/// </summary>
	void setupButton(Button button, EventButtonDetails details)
	{
		if (!button)
		{
			return;
		}
		button.gameObject.SetActive(details != null);
		button.onClick.RemoveAllListeners();
		if (details != null)
		{
			button.interactable = details.interactable;
			button.onClick.AddListener(ClosePanel);
			if (details.action != null)
			{
				button.onClick.AddListener(details.action);
			}
		}
	}
}

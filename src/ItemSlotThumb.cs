/*
 * Drives one slot's thumbnail: it sets or clears a text label and an optional image, and shows or
 * hides itself by toggling its GameObject. A click on the button asks the linked item slot to show
 * its throw option.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotThumb : MonoBehaviour
{
    public Text slotText;
    public Image buttonImage;

    [SerializeField]
    protected Button button;
    [SerializeField]
    protected ItemSlot itemSlot;

    void Awake()
    {
        slotText.text = string.Empty;

        if (button != null)
        {
            // Clearing the listeners first means only this handler runs on click, dropping any
            // wired up in the inspector.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { itemSlot.showThrowItem(); });
        }
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void updateSlotText(string s, Color c)
    {
        slotText.color = c;
        slotText.text = s;
    }

    public void updateButtonImage(Sprite s)
    {
        // The image is optional, and Unity's bool test also treats a destroyed image as absent.
        if (buttonImage)
        {
            buttonImage.enabled = true;
            buttonImage.sprite = s;
        }
    }

    public void clearItem()
    {
        slotText.text = string.Empty;

        if (buttonImage)
        {
            buttonImage.enabled = false;
        }

        // Clearing also deactivates the GameObject, so show must be called before the thumb is
        // visible again.
        hide();
    }
}

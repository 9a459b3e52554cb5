/*
 * Choice button for modal dialogs whose icon, label and background are set from a ButtonTheme;
 * setButtonText overrides the label directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalDialogueChoiceButton : MonoBehaviour
{
	public Sprite iconEquip, iconUnEquip, iconThrow, iconUse, iconCast, iconGene;
    public Sprite bgRed, bgGreen;
    public Image iconImage,bgImage;
    public Button button;
	public Text buttonText;

	/// <summary>
	/// Handled in setButtonAction: ToMenu and Restart hide the icon, and the other themes swap in a
	/// matching sprite.
	/// </summary>
	public enum ButtonTheme
	{
		Equip,
		Takeoff,
		Throw,
		Use,
		Cast,
		ToMenu,
		Restart,
		GenePoints
	}

    void Start()
    {
        
    }

    void Update()
    {
    
    }

	/// <summary>
	/// The icon is re-enabled first so themes that use it show it even after ToMenu or Restart hid
	/// it, and each label comes from Design.T with a fixed key per theme. A highlighted button gets
	/// the red background, and any other button gets the green one.
	/// </summary>
	public void setButtonAction(ButtonTheme action,bool highlight)
	{
		//set icon, text
		iconImage.gameObject.SetActive (true);
		switch (action) {
			case ButtonTheme.Equip:
				iconImage.sprite = iconEquip;
				buttonText.text = Design.T ("EQUIP");
			break;
			case ButtonTheme.Takeoff:				
				iconImage.sprite = iconUnEquip;
				buttonText.text = Design.T ("TAKEOFF");
			break;
			case ButtonTheme.Throw:
				iconImage.sprite = iconThrow;
				buttonText.text = Design.T ("THROW");
			break;
			case ButtonTheme.Use:
				iconImage.sprite = iconUse;
				buttonText.text = Design.T ("USE");
			break;
			case ButtonTheme.Cast:
				iconImage.sprite = iconCast;
				buttonText.text = Design.T ("CAST");
			break;

		case ButtonTheme.ToMenu:
				iconImage.gameObject.SetActive (false);
				buttonText.text = Design.T ("To Menu");
				break;
		case ButtonTheme.Restart:
				iconImage.gameObject.SetActive (false);
				buttonText.text =  Design.T ("Restart");
				break;
		case ButtonTheme.GenePoints:
                iconImage.sprite = iconGene;
				buttonText.text =  Design.T ("Activate");
				break;
		}
        //背景色
        if(highlight){
            bgImage.sprite = bgRed;
        }else{
            bgImage.sprite = bgGreen;
        }
	}

	public void setButtonText(string t)
	{
		buttonText.text = t;
	}
}

/*
 * Inventory or equipment slot that shows an item's icon, a stack count or durability percent, and
 * opens a modal with actions for it. putItem and putEquipedEquipment store the item, refresh the
 * text and image, rebind the button's click, and subscribe to durability changes so the label
 * follows wear; clearItem unsubscribes and blanks the slot. An optional thumb mirrors the text,
 * colour and sprite. In a shortcut slot, items with no main action go straight to throwing and
 * wands straight to casting instead of opening the dialog.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;


public class ItemSlot : MonoBehaviour {

	[SerializeField]protected ItemSlotThumb thumb;

	protected Item currentItem;

	public Text slotText;
	public Image buttonImage;
	public Button button;
	public bool isShortcutSlot;

	void Awake () {
		slotText.text = string.Empty;
	}

	public Item clear()
	{
		return null;
	}
		
	/// <summary>
	/// Stackables show their amount, and equipment shows durability rounded to a whole percent,
	/// coloured red under 25, orange under 50, yellow under 75 and white otherwise. For example,
	/// 0.374 rounds to 37, turns orange and shows the thumb, which appears only below 50. Other
	/// items get empty text.
	/// </summary>
	void updateSlotText()
	{
		string text = string.Empty;
		var color = Color.white;
		// This check comes first, so an item that is both stackable and equipment shows its
		// amount.
		if (currentItem is IStackable) {
			text = string.Empty + currentItem.Amount;
		} else if (currentItem is Equipment) {
			int percent = Mathf.RoundToInt ((currentItem as Equipment).getDurabilityPercentage () * 100f);
			text = percent + "%";

			if (percent < 25) {
				color = GameColors.uiRed;
			} else if(percent< 50) {
				color = GameColors.uiOrange;
			} else if(percent< 75) {
				color = GameColors.uiYellow;
			} 

			if (thumb != null) {
				if(percent<50){
					thumb.show ();
				}else{
					thumb.hide ();
				}
			}

		}
		slotText.text = text;
		slotText.color = color;

		if (thumb != null) {
			thumb.updateSlotText (text, color);
		}

	}

	/// <summary>
	/// Reads currentItem's sprite renderer, so it must run after currentItem is set to a non-null
	/// item.
	/// </summary>
	void updateButtonImage()
	{
		if(buttonImage){
			buttonImage.enabled = true;
			buttonImage.sprite = currentItem.getSpriteRenderer ().sprite;
		}

		if (thumb != null) {
			thumb.updateButtonImage (currentItem.getSpriteRenderer ().sprite);
		}
	}

	public void putItem(Item item, bool isShortcutMode)
	{
		currentItem = item;
		updateSlotText ();
		updateButtonImage ();

		//for bag,button only (not shortcutbar)
		if(button){
			// Clearing old listeners first keeps one click handler per slot even when the slot is
			// refilled repeatedly.
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener(() => showItemDetail(item,isShortcutMode));
		}

		if (currentItem is Equipment) {
			(currentItem as Equipment).OnDurabilityChanged += OnDurabilityChanged;
		}
	}

	public void clearItem()
	{
		// Unsubscribing before dropping the reference stops durability events from rewriting this
		// slot after it is emptied.
		if (currentItem is Equipment) {
			(currentItem as Equipment).OnDurabilityChanged -= OnDurabilityChanged;
		}

		currentItem = null;
		slotText.text = string.Empty;
		if(buttonImage){
			buttonImage.enabled = false;	
		}

		if(button){
			button.onClick.RemoveAllListeners ();
		}

		if (thumb != null) {
			thumb.clearItem ();
		}
	}

	public void showItemDetail(Item item, bool isShortcutMode)
	{	
		BagUI.playOkSound ();
		// Counts the primary action (cast, equip or use) plus the throw action that is always
		// added, so a count of 1 means the item has no primary action.
		int buttonCount = 0;
		ModalPanelDetails details = new ModalPanelDetails ();
		details.title = Design.T (item.displayName);
		details.iconImage = item.getSpriteRenderer ().sprite;
		details.question = item.getFullDesc ();

		if (item is Wand) {
			buttonCount++;
			details.button1Details = new EventButtonDetails ();
			details.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Cast ;
			details.button1Details.action = delegate(){
				World.instance.ui.closeBagPanel();
				BagUI.chooseCell (item, I2.Loc.ScriptLocalization.ChooseWhereToCast, CellHandleType.Cast);
			} ;
			details.button1Details.interactable = (item as Wand).canCast ();

		} else if(item is Equipment){			
			buttonCount++;
			details.iconBgImage = null;
			details.button1Details = new EventButtonDetails ();
			details.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Equip ;
				details.button1Details.action = delegate(){
					// Equip and use are ignored once the hero has finished its turn.
					if(!isInHerosTurn())return ; 
					(item as Equipment).equipFromBag();
				} ;

		}else if(item is ICanUseFromBag){
			buttonCount++;
			details.button1Details = new EventButtonDetails ();
			details.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Use ;
			details.button1Details.action = delegate(){
				if(!isInHerosTurn())return ;
				// Uses one unit on the hero, then lets the hero react and redraws the bag slots.
				item.use(item.Owner,World.instance.getHero(),1);
				World.instance.getHero().onItemInBagUsed();
				World.instance.updateHeroBagSlots();
			} ;
		}
		buttonCount++;

		//if is in short cut mode, no button, show throw dialog directlly
		if (isShortcutSlot && buttonCount == 1) {
			World.instance.ui.closeBagPanel ();
			BagUI.chooseCell (item, I2.Loc.ScriptLocalization.ChooseWhereToThrow, CellHandleType.Throw,true);
			return;
		}
		//or is a wand - for wand,will use as default operation
		else if (isShortcutSlot && item is Wand) {			
			World.instance.ui.closeBagPanel ();
			BagUI.chooseCell (item, I2.Loc.ScriptLocalization.ChooseWhereToCast, CellHandleType.Cast,true);
			return;
		}


		details.button2Details = new EventButtonDetails ();
		details.button2Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme .Throw ;
		details.button2Details.action = delegate(){
			World.instance.ui.closeBagPanel();
			BagUI.chooseCell (item, I2.Loc.ScriptLocalization.ChooseWhereToThrow, CellHandleType.Throw);
		} ;

		details.topStickButtonDetails = new EventButtonDetails ();
		details.topStickButtonDetails.action = () => World.instance.getHero().setBagItemToTop(item,true);

		details.closeButtonDetails = new EventButtonDetails ();
		details.closeButtonDetails.action = delegate() {
			ModalPanelManager.Instance().ClosePanel();
			BagUI.playNoSound();
		} ;

		ModalPanelManager.Instance ().NewChoice (details,ModalPanelManager.Pos.Bottom,false);
	}

	/// <summary>
	/// True while the hero has not finished its turn; this gates the equip and use actions.
	/// </summary>
	bool isInHerosTurn()
	{
		return !World.instance.getHero ().isFinishedMyTurn ();
	}

	void OnDurabilityChanged(Equipment e){
		updateSlotText ();
	}

	/// <summary>
	/// Unlike putItem, the click opens the equipped-item dialog, which offers take-off rather than
	/// equip.
	/// </summary>
	public void putEquipedEquipment(Equipment equipment)
	{
		currentItem = equipment;
		equipment.OnDurabilityChanged += OnDurabilityChanged;
		updateSlotText ();
		updateButtonImage ();

		if(button){
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener(() => showEquippedItemDetail(equipment));
		}
	}

	public void clearEquipedEquipment()
	{
		clearItem ();
	}


	/// <summary>
	/// Dialog for worn equipment: the background icon reflects the body part, and the actions are
	/// take off, throw, or close with the cancel sound.
	/// </summary>
	public void showEquippedItemDetail(Equipment equipment)
	{	
		BagUI.playOkSound ();
		ModalPanelDetails details = new ModalPanelDetails ();
		details.title = Design.T (equipment.displayName);
		details.iconImage = equipment.getSpriteRenderer ().sprite;
		details.iconBgImage = ModalPanelManager.Instance ().getIconSpriteForBodyPart (equipment.getBodyPart ());
		details.question = equipment.getFullDesc ();

		details.button1Details = new EventButtonDetails ();
		details.button1Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Takeoff;
		details.button1Details.action = () => equipment.takeoff ();

		details.button2Details = new EventButtonDetails ();
		details.button2Details.buttonTheme = ModalDialogueChoiceButton.ButtonTheme.Throw;
		details.button2Details.action = () => {
			BagUI.chooseCell(equipment, I2.Loc.ScriptLocalization.ChooseWhereToThrow ,CellHandleType.Throw);
		};

		details.closeButtonDetails = new EventButtonDetails ();
		details.closeButtonDetails.action = delegate() {
			ModalPanelManager.Instance().ClosePanel();
			BagUI.playNoSound();
		} ;

		ModalPanelManager.Instance ().NewChoice (details,ModalPanelManager.Pos.Bottom,false);
	}

	/// <summary>
	/// Does nothing for an empty slot; otherwise it starts cell selection for throwing the current
	/// item.
	/// </summary>
	public void showThrowItem()
	{
		if (currentItem == null) {
			return;
		}
		BagUI.chooseCell (currentItem, I2.Loc.ScriptLocalization.ChooseWhereToThrow, CellHandleType.Throw);
	}

	public void setInteractable(bool canInteract)
	{
		button.interactable = canInteract;
	}
}

/*
 * A plain stackable item type, used as the base for the throwable special items.
 */
using UnityEngine;

public class MiscItem : Item, IStackable {
	public MiscItem () {}

}

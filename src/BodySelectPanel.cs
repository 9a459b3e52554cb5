/*
 * Shows a choice of randomly rolled starting attribute sets. Each set goes to a button, and
 * picking one closes the panel and notifies the interaction that opened it.
 */
using UnityEngine;

public class BodySelectPanel : MonoBehaviour {
	[SerializeField]
	private BodySelectButton[] buttons;

	private Hero.RandomInitAttributes[] attributes;
	private InteractShowBodySelect interactable;

	// Use this for initialization
	void Start () {
	}

	public void Show(InteractShowBodySelect _interactable) {
		interactable = _interactable;
		gameObject.SetActive(true);
		// Rolls three sets each time the panel is shown; extra buttons beyond three keep their old
		// setup.
		attributes = World.instance.getHero().generateRandomInitAttributes(3);
		for (int i = 0; i < buttons.Length && i < attributes.Length; i++) {
			buttons[i].Setup(this, attributes[i]);
		}
	}

	public void Close() {
		this.gameObject.SetActive( false );
		// Called after every close, including one that follows a choice.
		interactable.Canceled();
	}

}

/*
 * A button offering one randomly rolled set of hero attributes. Clicking it applies that set to
 * the hero and closes its panel. Setup must run before a click, because the click handler uses the
 * panel and attributes it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class BodySelectButton : MonoBehaviour {
	[SerializeField]
	private Text text;

	private Hero.RandomInitAttributes attributes;
	private BodySelectPanel panel;

	void Awake() {
		Button btn = GetComponent<Button>();
		// Applies first, then closes the panel.
		btn.onClick.AddListener( delegate() {
			World.instance.getHero().applyRandomAttributes(attributes);
			panel.Close();
		} );
	}

	public void Setup(BodySelectPanel bodySelectPanel, Hero.RandomInitAttributes a) {
		this.panel = bodySelectPanel;
		this.attributes = a;

		text.text = a.ToString();
	}
}

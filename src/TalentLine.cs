/*
 * Fades the UI line between two talent buttons to 10% alpha unless both talents are activated,
 * keeping its RGB. The buttons come from the first two UILineConnector transforms, and the line
 * refreshes at Start and on changes to either talent.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class TalentLine : MonoBehaviour
{
	TalentButton[] talents;
	UILineRenderer lineRenderer;
	GameRunData gameRunData;

	void Awake ()
	{
		gameRunData = FindObjectOfType<GameRunData> ();
		lineRenderer = GetComponent<UILineRenderer> ();
	}

	void Start ()
	{
		var lineConnector = GetComponent<UILineConnector> ();
		talents = new TalentButton[2];
		for (int i = 0; i < 2; i++) {
			talents [i] = lineConnector.transforms [i].GetComponent<TalentButton> ();
		}
		this.UpdateState ();

		gameRunData.OnTalentActivationChanged += (Talent t) => {
			if (talents [0].talent == t || talents [1].talent == t) {
				this.UpdateState ();
			}
		};
	}

	void Update ()
	{

	}

	private void UpdateState ()
	{
		// Starts lit and dims on the first inactive talent, so the line stays lit only when both
		// are activated.
		this.Lighten ();
		foreach (var talent in talents) {
			if (!gameRunData.IsTalentActivated (talent.talent)) {
				this.BlackOut ();
				return;
			}
		}
	}

	private void BlackOut ()
	{
		lineRenderer.color = new Color (lineRenderer.color.r, lineRenderer.color.g, lineRenderer.color.b, 0.1f);
	}

	private void Lighten ()
	{
		lineRenderer.color = new Color (lineRenderer.color.r, lineRenderer.color.g, lineRenderer.color.b, 1.0f);
	}
}

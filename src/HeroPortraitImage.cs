using UnityEngine;
using UnityEngine.UI;

public class HeroPortraitImage : MonoBehaviour
{
	public Image body;
	public Image face;
	public Image hair;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Copies the hero's current body, hair and face sprites. Skipped when the hero or its body
	/// renderer is missing.
	/// </summary>
	public void updateImage(Hero hero)
	{

        if (hero != null && hero.bodySR != null)
        {
            body.sprite = hero.bodySR.sprite;
            hair.sprite = hero.hairSR.sprite;
            face.sprite = hero.faceSR.sprite;    
        }
	}
}

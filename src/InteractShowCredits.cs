/*
 * Interactable that opens the credits screen and plays its configured sound effect.
 */
using UnityEngine;

public class InteractShowCredits : Interactable
{
    public string readSFXFileName;

    public override void Interact(BaseObject src)
    {
        World.instance.ui.showCredits();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(readSFXFileName);
    }
}

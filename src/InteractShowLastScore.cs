/*
 * Interactable that shows the previous run's score and plays its configured sound effect.
 */
using UnityEngine;

public class InteractShowLastScore : Interactable
{
    public string readSFXFileName;

    public override void Interact(BaseObject src)
    {
        World.instance.ui.showLastRunScore();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(readSFXFileName);
    }
}

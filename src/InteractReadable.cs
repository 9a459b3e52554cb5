using UnityEngine;

public class InteractReadable : Interactable
{
    protected string text = "text content";

    public string readSFXFileName;

    public void SetText(string t)
    {
        text = t;
    }

    /// <summary>
    /// Base Interact is not called, so OnInteract handlers are never raised for readables.
    /// </summary>
    public override void Interact(BaseObject src)
    {
        World.instance.ui.showTipDialogue(text);
        AudioManager.Instance.PlaySE(readSFXFileName);
    }
}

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

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write<string>(text);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        // The text exists only in saves of version 6 or later; older saves leave the default.
        if (GameRunData.LoadingDataVer >= 6)
        {
            text = reader.Read<string>();
        }
    }
}

/*
 * Base interactable component: Interact raises the OnInteract event, and save and load do nothing,
 * so subclasses can call them first and then add their own data.
 */
using UnityEngine;

public class Interactable : MonoBehaviour, IComponentSaver
{
    public delegate bool OnInteractDelegate(BaseObject src);
    public event OnInteractDelegate OnInteract;

    public virtual void Interact(BaseObject src)
    {
        if (this.OnInteract != null)
        {
            // The return values of the handlers are discarded.
            this.OnInteract(src);
        }
    }

    public virtual void save(ES2Writer writer)
    {
    }

    public virtual void load(ES2Reader reader)
    {
    }
}

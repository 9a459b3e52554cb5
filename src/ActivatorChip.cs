/*
 * Component saver that writes and reads nothing beyond its type name.
 */
using UnityEngine;

public class ActivatorChip : MonoBehaviour, IComponentSaver {
    private void Awake() { }
    
    public virtual void load(ES2Reader reader) { }

    public virtual void save(ES2Writer writer) { }
}

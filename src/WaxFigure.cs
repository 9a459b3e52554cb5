/*
 * Shows an actor sprite chosen by a mob name. The name is set by Create or restored by load, and
 * each of them refreshes the child named "sprite".
 */
using UnityEngine;

public class WaxFigure : MonoBehaviour, IComponentSaver {
    protected string mobName;
    private BaseObject baseObject;

	// Use this for initialization
	void Start () {

        baseObject = GetComponent<BaseObject>();
	}

    public void Create(string mobname)
    {
        mobName = mobname;
        UpdateSprite();
    }

    private void UpdateSprite() {
        Transform spriteTransform = transform.Find("sprite");
        SpriteRenderer render = spriteTransform.GetComponent<SpriteRenderer>();
        render.sprite = SpriteMgr.I.getSprite(Design.Instance.getActorDesign(mobName).sprite);
    }

    /// <summary>
    /// save writes exactly one string, and load must read it back in the same order.
    /// </summary>
    public void save(ES2Writer writer) {
        writer.Write(mobName);
    }

    public void load(ES2Reader reader)
    {
        mobName = reader.Read<string>();
        UpdateSprite();
    }
}

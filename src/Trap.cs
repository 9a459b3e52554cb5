/*
 * Base class for traps placed as world objects. Awake names the object and takes the World
 * component from the GameObject named World. interactWith and stepOnByChar are empty hooks for
 * subclasses.
 */
using UnityEngine;

public class Trap : BaseObject {

	// Use this for initialization
    protected override void Awake() {
        base.Awake();
        gameObject.name = "noname trap";
        world = GameObject.Find("World").GetComponent<World>();
    }

    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();
    }

    public override bool initDesign(ActorDesign c) {
        if (!base.initDesign(c)) return false;
        return true;
    }

    public virtual void interactWith(Actor actor)
    {

    }

    public virtual void stepOnByChar(Character ch) {
        
    }

    /// <summary>
    /// A trap spends one Design.TICK and ends its turn only when the base turn goes ahead; a
    /// skipped turn returns false at once.
    /// </summary>
    public override bool doTurn()
    {
        bool endTurnNow = base.doTurn();
        if (!endTurnNow) return false;
        this.spendTime(Design.TICK);
        endMyTurn();
        return endTurnNow;
    }

    public virtual string getFullDesc() {
        return gameObject.name + ", be careful.";
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
    }
}

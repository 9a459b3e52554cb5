/*
 * A trap named Spikes whose overrides all defer to Trap, so it acts, spends time and saves exactly
 * as the base class does.
 */
using UnityEngine;

public class TrapSpikes : Trap 
{

	// Use this for initialization
    protected override void Awake()
    {
        // Runs after Trap.Awake, so this name replaces the base name.
        base.Awake();
		gameObject.name = "Spikes";
	}

    protected override void Start()
    {
        base.Start();
    }

	// Update is called once per frame
    protected override void Update () {
        base.Update();
    }

    public override bool initDesign(ActorDesign c)
    {
        if (!base.initDesign(c))
            return false;
        return true;
    }

    public override void interactWith(Actor actor)
    {
        base.interactWith(actor);
    }

    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);
    }

    /// <summary>
    /// Trap.doTurn has already spent the tick and ended the turn; this only passes its result on.
    /// </summary>
    public override bool doTurn()
    {
        bool endTurnNow = base.doTurn();
        if (!endTurnNow) return false;
        return endTurnNow;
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

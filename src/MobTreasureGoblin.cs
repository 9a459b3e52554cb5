/// <summary>
/// Runs a mob that marks itself a hologram with its ticker set to MaxAliveTime (2 × 60000). While
/// wandering it keeps heading to its target and, when that fails, picks a random destination and
/// waits a tick. Every hit drops loot before base damage runs: one gene when itemNameToDrop is
/// "Gene", otherwise itemAmountToDropPerDamage of the named item scattered around its cell.
/// </summary>
public class MobTreasureGoblin : Mob
{
    public const int MaxAliveTime = 2 * 60000;
    public int itemAmountToDropPerDamage;
    public string itemNameToDrop = "Gene";

    protected override void Start()
    {
        base.Start();
        isHologram = true;
        holoGramTicker = MaxAliveTime;
    }

    protected override bool aiWandering(bool enemyInFOV, bool justAlerted)
    {
        if (targetPos != -1)
        {
            if (getCloser(targetPos))
            {
                return true;
            }
        }

        state = MobAiState.Wandering;
        targetPos = world.getLevel().randomDestination();
        spendTime(Design.TICK);
        endMyTurn();

        return true;
    }

    public override bool damage(Damage dmg, BaseObject src)
    {
        if (itemNameToDrop == "Gene")
        {
            world.CreateGene(1, pos);
        }
        else
        {
            var item = world.createItemInCell(itemNameToDrop, pos, itemAmountToDropPerDamage);
            item.dropAround(pos, false, true);
        }
        return base.damage(dmg, src);
    }
}

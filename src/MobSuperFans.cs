
/// <summary>
/// Runs a fan mob that rolls a sprite index with RandomExt.IntRange(18, 21) when its ID is created
/// and shows the matching human sprite. The index is saved after base data and redrawn on load.
/// </summary>
public class MobSuperFans : Mob
{
    private int spriteIndex;

    public override void CreateID()
    {
        base.CreateID();
        spriteIndex = RandomExt.IntRange(18, 21);
        UpdateSprite();
    }

    private void UpdateSprite()
    {
        charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/human_" + spriteIndex.ToString());
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(spriteIndex);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        spriteIndex = reader.Read<int>();
        UpdateSprite();
    }
}

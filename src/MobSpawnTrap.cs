/// <summary>
/// A trapped object: its mobs come out hunting whoever opened it.
/// </summary>
public class MobSpawnTrap : MobContainer
{
	protected override void onMobReleased(Mob mob, BaseObject src)
	{
		mob.state = MobAiState.Hunting;
		if (src is Character)
		{
			mob.setEnemy(src as Character, true);
		}
	}
}

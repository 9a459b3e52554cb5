/// <summary>
/// Marks who gives and receives quest items and rewards; implementations cast it to Character.
/// </summary>
public interface IRewardGiver
{
}

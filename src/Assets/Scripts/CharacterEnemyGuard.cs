/// <summary>
/// An enemy with no behaviour beyond CharacterEnemy, kept as its own type.
/// </summary>
public class CharacterEnemyGuard : CharacterEnemy
{
}

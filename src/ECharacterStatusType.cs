/// <summary>
/// Battle status effects. The order matters: BattleUI shows the icon of the lowest active value.
/// </summary>
public enum ECharacterStatusType
{
    None,
    Paralysis,
    Demoralized,
    Euphory,
    Marked,
    Bleed,
    Blind,
}

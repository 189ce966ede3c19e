/// <summary>
/// Hook around an out-of-battle cast, given the target's HP and morale.
/// </summary>
public delegate void CastActionHookDelegate(int hp, int morale);

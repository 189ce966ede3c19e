using System.Collections.Generic;

/// <summary>
/// Hook around an out-of-battle multi-target cast: actor ID to { HP, morale }.
/// </summary>
public delegate void CastActionHookDelegateMulti(Dictionary<string, int[]> vitalInfoCollection);

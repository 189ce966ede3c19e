/// <summary>
/// Abstract button IDs; each InputController maps them to the Rewired action names of its input
/// mode.
/// </summary>
public enum EButtonCode
{
    A_Button,
    B_Button,
    X_Button,
    Y_Button,
    FAKE_UI_UP,
    FAKE_UI_DOWN,
    BATTLE_SUBMIT,
    BATTLE_CANCEL,
    BATTLE_UP,
    BATTLE_DOWN,
    BATTLE_LEFT,
    BATTLE_RIGHT,
}

/// <summary>
/// Whether a dialogue shows text only or text followed by choices.
/// </summary>
public enum EDialogueShowMode
{
    Text,
    Choice,
}

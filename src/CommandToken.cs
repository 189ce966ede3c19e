using System.Collections.Generic;

/// <summary>
/// An inline dialogue command such as {t=0.5}, parsed from the message: the character index it
/// sits at (counted from the start of its page), the page it falls in, its type and arguments.
/// </summary>
public class CommandToken
{
    private int m_index;
    private int m_chunkIndex;
    private EDialogueTokenType m_type;
    private List<object> m_values;

    /// <summary>
    /// An empty token of type Unknow, for commands that could not be parsed.
    /// </summary>
    public CommandToken()
    {
        m_type = EDialogueTokenType.Unknow;
        m_values = new List<object>();
    }

    public CommandToken(int index, int chunkIndex, EDialogueTokenType type, List<object> values)
    {
        m_index = index;
        m_chunkIndex = chunkIndex;
        m_type = type;
        m_values = values;
    }

    public int Index { get { return m_index; } }
    public int ChunkIndex { get { return m_chunkIndex; } }
    public EDialogueTokenType Type { get { return m_type; } }
    public List<object> Values { get { return m_values; } }

    /// <summary>
    /// Set once the command has run, so it runs only once while its page is typed.
    /// </summary>
    public bool Used { get; set; }
}

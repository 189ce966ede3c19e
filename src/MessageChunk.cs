/// <summary>
/// Holds one page of dialogue text and its zero-based position among the pages.
/// </summary>
public class MessageChunk {
    private int m_index;
    private string m_content;

    public MessageChunk(int index, string content) {
        m_index = index;
        m_content = content;
    }

    public int Index => m_index;
    public string Content => m_content;
}

using I2.Loc;
using System.Runtime.Serialization;
using UnityEngine;

public class TextMessageData : BaseMessageData
{
    [SerializeField]
    private string m_title = default;
    [SerializeField]
    private string m_content = default;

    [SerializeField]
    private string m_spritePath = default;

    protected Sprite m_sprite = default;


    public TextMessageData()
    {
        m_title = string.Empty;
        m_content = string.Empty;
    }

    #region SerializationHandlers

    [OnSerializing()]
    internal void OnSerializingMethod(StreamingContext context)
    {
#if UNITY_EDITOR

        m_spritePath = UnityEditor.AssetDatabase.GetAssetPath(m_sprite); 

#endif
    }

    [OnDeserialized()]
    internal void OnDeserializedMethod(StreamingContext context)
    {
#if UNITY_EDITOR

        m_sprite = UnityEditor.AssetDatabase.LoadAssetAtPath<Sprite>(m_spritePath);

#endif
    }

    #endregion


    #region Properties

    public string Title
    {
        get { return m_localized ? ScriptLocalization.Get(m_title) : m_title; }
        set { m_title = value; }
    }

    public string Content
    {
        get { return m_localized ? ScriptLocalization.Get(m_content) : m_content; }
        set { m_content = value; }
    }

    public Sprite Sprite
    {
        get { return m_sprite; }
        set { m_sprite = value; }
    }

    #endregion
    
}

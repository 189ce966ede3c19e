/*
 * Asset describing one battle field: its identity, enemy placements, background as a sprite or an
 * object, sound configuration, and item and morale rewards. BattleField reads its enemy
 * descriptors to create enemies and its sound configuration to start ambience music.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/BattleField/Battle Field Data")]
public class BattleFieldData : ScriptableObject, IIdentifiable
{
    [SerializeField]
    private string m_id;
    public string ID
    {
        get => m_id;
        set => m_id = value;
    }

    [SerializeField]
    private string m_name;
    public string Name
    {
        get => m_name;
        set => m_name = value;
    }

    [SerializeField]
    private List<BattleFieldEnemyDescriptor> m_enemyDescriptors;
    public List<BattleFieldEnemyDescriptor> EnemyDescriptors
    {
        get => m_enemyDescriptors;
    }

    [SerializeField]
    private GameObject m_backgroundObject;
    public GameObject BackgroundObject
    {
        get => m_backgroundObject;
        set => m_backgroundObject = value;
    }

    [SerializeField]
    private Sprite m_backgroundImage;
    public Sprite BackgroundImage
    {
        get => m_backgroundImage;
        set => m_backgroundImage = value;
    }

    [SerializeField]
    private SoundConfig m_battleSoundConfig;
    public SoundConfig BattleSoundConfig
    {
        get => m_battleSoundConfig;
        set => m_battleSoundConfig = value;
    }

    [SerializeField]
    private ItemReward m_itemReward;
    public ItemReward ItemReward
    {
        get => m_itemReward;
    }

    [SerializeField]
    private int m_moraleReward;
    public int MoraleReward
    {
        get => m_moraleReward;
    }

    /// <summary>
    /// Sets defaults for a newly created asset; when a saved asset loads, Unity replaces the
    /// serialized fields with the stored values. The enemy list, sound config and item reward start
    /// non-null, so a fresh asset has usable empty values.
    /// </summary>
    public BattleFieldData()
    {
        m_id = "default id";
        m_name = "default battle field name";

        m_enemyDescriptors = new List<BattleFieldEnemyDescriptor>();

        m_battleSoundConfig = new SoundConfig();

        m_itemReward = new ItemReward();
    }
}

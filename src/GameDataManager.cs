/*
 * Runtime singleton that owns one holder per kind of entity data, each assigned in the inspector.
 * Init builds every holder's ID dictionary, and the lookup methods forward to the matching holder,
 * so they only work once Init has run. GetHolderByType picks a holder by comparing the type's name
 * with the EntityEditorDatabase type keys.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameDataManager : MonoSingleton<GameDataManager>
{
    [SerializeField]
    private EntityActorsHolder m_actorsHolder;
    [SerializeField]
    private EntityBasicsHolder m_basicsHolder;
    [SerializeField]
    private EntityLocationsHolder m_locationsHolder;
    [SerializeField]
    private EntityItemsHolder m_itemsHolder;
    [SerializeField]
    private EntityBattleFieldsHolder m_battleFielsdHolder;
    [SerializeField]
    private ActorCostumeHolder m_actorCostumeHolder;
    [SerializeField]
    private EntityQuestsHolder m_questsHolder;

    protected override void Init()
    {
        base.Init();

        // The shown holders' lookup methods read dictionaries that are created by these calls.
        m_actorsHolder.InitializeHolder();
        m_basicsHolder.InitializeHolder();
        m_locationsHolder.InitializeHolder();
        m_itemsHolder.InitializeHolder();
        m_battleFielsdHolder.InitializeHolder();
        m_actorCostumeHolder.InitializeHolder();
        m_questsHolder.InitializeHolder();
    }

    public AbstractHolder GetHolderByType<T>() where T : IIdentifiable
    {
        // ToString gives the namespace-qualified name, so a case matches only for types outside
        // any namespace. For example, ActorData yields "ActorData" and selects the actors holder.
        // A type without a case returns null.
        switch(typeof(T).ToString())
        {
            case EntityEditorDatabase.kActorTypeId: return m_actorsHolder;
            case EntityEditorDatabase.kItemTypeId: return m_itemsHolder;
            case EntityEditorDatabase.kBattleFieldTypeId: return m_battleFielsdHolder;
            case EntityEditorDatabase.kLocationTypeId: return m_locationsHolder;
            case EntityEditorDatabase.kBasicTypeId: return m_basicsHolder;
            case EntityEditorDatabase.kQuestTypeId: return m_questsHolder;
            case EntityEditorDatabase.kCostumeTypeId: return m_actorCostumeHolder;
        }

        return null;
    }

    public ItemData GetItem(string id)
    {
        return m_itemsHolder.GetItemData(id);
    }

    public ActorData GetActorData(string id)
    {
        return m_actorsHolder.GetActorData(id);
    }

    public LocationData GetLocation(string id)
    {
        return m_locationsHolder.GetLocationData(id);
    }

    public BattleFieldData GetBattleField(string id)
    {
        return m_battleFielsdHolder.GetBattleFieldData(id);
    }

    public BasicData GetBasic(string id)
    {
        return m_basicsHolder.GetBasicData(id);
    }

    public CostumeData GetCostume(string id)
    {
        return m_actorCostumeHolder.GetCostumeData(id);
    }

    public QuestData GetQuestData(string id)
    {
        return m_questsHolder.GetQuestData(id);
    }

    public List<QuestData> GetAllQuests()
    {
        // Returns the holder's list itself, not a copy.
        return m_questsHolder.GetAll<QuestData>();
    }

} 

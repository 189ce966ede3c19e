/*
 * Editor-side catalogue of entity assets. It fixes the folder for each data type, and
 * EntityDBHelper fills its public lists by scanning those folders. Each generic method picks a
 * list or folder by comparing typeof(T).Name with the k...TypeId constants, so a type without a
 * case gets an empty path or a null list. The typed Get methods search the same lists directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityEditorDatabase 
{
    /// <summary>
    /// EntityDBHelper scans each folder without subfolders, so assets must sit directly inside it.
    /// </summary>
    public static readonly string QuestAssetsPath = "Assets/GameData/EntitiesData/Resources/Quests/";
    public static readonly string ActorAssetsPath = "Assets/GameData/EntitiesData/Resources/Actors/";
    public static readonly string ItemAssetsPath = "Assets/GameData/EntitiesData/Resources/Items/";
    public static readonly string LocationAssetsPath = "Assets/GameData/EntitiesData/Resources/Locations/";
    public static readonly string BattleFieldsAssetsPath = "Assets/GameData/EntitiesData/Resources/BattleFields/";
    public static readonly string AbilityEffectAssetsPath = "Assets/GameData/EntitiesData/Resources/AbilityEffects/";
    public static readonly string BasicAssetsPath = "Assets/GameData/EntitiesData/Resources/Basics/";

    /// <summary>
    /// These keys must equal typeof(T).Name of each data class, since the switches below compare
    /// against that string; renaming a class breaks the match.
    /// </summary>
    public const string kQuestTypeId = "QuestData";
    public const string kActorTypeId = "ActorData";
    public const string kItemTypeId = "ItemData";
    public const string kLocationTypeId = "LocationData";
    public const string kAbilityTypeId = "AbilityEffectData";
    public const string kBattleFieldTypeId = "BattleFieldData";
    public const string kBasicTypeId = "BasicData";
    /// <summary>
    /// This key has no matching case in GetTypePath or GetEntityList.
    /// </summary>
    public const string kCostumeTypeId = "CostumeData";

    public List<QuestData> Quests;
    public List<ActorData> Actors;
    public List<ItemData> Items;
    public List<LocationData> Locations;
    public List<BattleFieldData> BattleFields;
    public List<AbilityEffectData> AbilityEffects;
    public List<BasicData> Basics;

    public static string GetTypePath<T>()
    {
        switch (typeof(T).Name)
        {
            case kQuestTypeId: return QuestAssetsPath;
            case kActorTypeId: return ActorAssetsPath;
            case kItemTypeId: return ItemAssetsPath;
            case kLocationTypeId: return LocationAssetsPath;
            case kBattleFieldTypeId: return BattleFieldsAssetsPath;
            case kAbilityTypeId: return AbilityEffectAssetsPath;
            case kBasicTypeId: return BasicAssetsPath;
        }

        // Any unmatched type, CostumeData among them, gets an empty path rather than null.
        return string.Empty;
    }

    /// <summary>
    /// Collects IDs in list order; duplicate IDs appear as many times as they occur.
    /// </summary>
    public List<string> GetListAsString<T> (List<T> entityList) where T : IIdentifiable
    {
        List<string> ids = new List<string>();
        foreach (IIdentifiable entity in entityList)
        {
            ids.Add(entity.ID);
        }

        return ids;
    }

    public List<T> GetEntityList<T>() where T : IIdentifiable
    {
        switch (typeof(T).Name)
        {
            case kQuestTypeId: return Quests as List<T>;
            case kActorTypeId: return Actors as List<T>;
            case kItemTypeId: return Items as List<T>;
            case kLocationTypeId: return Locations as List<T>;
            case kBattleFieldTypeId: return BattleFields as List<T>;
            case kAbilityTypeId: return AbilityEffects as List<T>;
            case kBasicTypeId: return Basics as List<T>;
        }

        // A null here is passed to the Find calls below, so those methods need a type that is
        // listed in the switch.
        return null;
    }

    public List<T> GetEntityListFilteredById<T> (string id) where T : IIdentifiable
    {
        List<T> entityList = GetEntityList<T>();
        // Case-insensitive substring match: the filter "sWo" keeps "Sword_Iron" and "Longsword",
        // and an empty filter keeps every entry.
        return entityList.FindAll(x => x.ID.ToLower().Contains(id.ToLower()));
    }

    public T GetEntity<T>(string id) where T : IIdentifiable
    {
        List<T> entityList = GetEntityList<T>();
        // Exact, case-sensitive match. Returns the first hit in list order, or the default of T
        // when nothing matches.
        return entityList.Find(x => x.ID.Equals(id));
    }

    public QuestData GetQuest(string id)
    {
        // Uses the same exact match as GetEntity, but skips the type switch.
        return Quests.Find(x => x.ID.Equals(id));
    }

    public ItemData GetItem(string id)
    {
        return Items.Find(x => x.ID.Equals(id));
    }

    public ActorData GetActor(string id)
    {
        return Actors.Find(x => x.ID.Equals(id));
    }

    public LocationData GetLocation(string id)
    {
        return Locations.Find(x => x.ID.Equals(id));
    }

    public BattleFieldData GetBattleField(string id)
    {
        return BattleFields.Find(x => x.ID.Equals(id));
    }

    public AbilityEffectData GetAbilityEffect(string id)
    {
        return AbilityEffects.Find(x => x.ID.Equals(id));
    }

    public BasicData GetBasic(string id)
    {
        return Basics.Find(x => x.ID.Equals(id));
    }
}

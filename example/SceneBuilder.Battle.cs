// The host's scene builder, battle part: the BattleField prefab that PrefabDatabase hands out under
// "BattleField", an enemy with its battle prefab and parts, and a battle field to fight it in.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Registers the BattleField prefab in the PrefabDatabase's list.
    /// </summary>
    public static void BattleFieldEntry(GameObject prefabDatabase)
    {
        var prefabs = new List<PrefabObject> { new PrefabObject { Key = "BattleField", Prefab = BattleFieldPrefab() } };
        Set(prefabDatabase.GetComponent<PrefabDatabase>(), "m_prefabs", prefabs);
    }

    /// <summary>
    /// The battle prefab: the field with its world, popups and UI, four ally slots with the Attack,
    /// Items and Skills actions, and the lists of items and skills with their entry templates.
    /// </summary>
    public static GameObject BattleFieldPrefab()
    {
        GameObject prefab = Prefab("BattleField", typeof(BattleField));
        BattleUI ui = (BattleUI)Get(prefab.GetComponent<BattleField>(), "m_ui");
        var slots = new List<ActorUI>();
        for (int i = 0; i < 4; i++)
        {
            slots.Add(AllySlot(ui.gameObject, "Ally" + i));
        }

        Set(ui, "m_actorUIItems", slots);
        foreach (string list in new[] { "m_skillsContainer", "m_inventoryContainer" })
        {
            var container = (BattleSelectionContainerUI)Get(ui, list);
            container.gameObject.AddComponent<ViewScrollHandler>();
            Set(container, "m_elementPrefab", Child<BattleUIElementButton>((GameObject)Get(container, "m_elementsContainer"), "Element"));
        }

        for (int pass = 0; pass < 3; pass++)
        {
            foreach (MonoBehaviour component in prefab.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Fill(component);
            }
        }

        Fill((TargetInfoDescriptorUI)Get(prefab.GetComponentInChildren<MultiTargetInfoUI>(true), "m_descriptorPrefab"));
        return prefab;
    }

    private static ActorUI AllySlot(GameObject parent, string name)
    {
        ActorUI slot = Child<ActorUI>(parent, name);
        var actions = new List<BattleActionItem>();
        foreach (string id in new[] { "attack", "items", "skills" })
        {
            GameObject action = Child(slot.ActionsContainer.gameObject, id);
            actions.Add(Value<BattleActionItem>("m_id", id, "m_container", action,
                "m_actionActive", Child<Image>(action, "Active"), "m_actionInactive", Child<Image>(action, "Inactive"),
                "m_actionTextActive", Child<TextMeshProUGUI>(action, "TextActive"),
                "m_actionTextInactive", Child<TextMeshProUGUI>(action, "TextInactive")));
        }

        Set(slot.ActionsContainer, "m_actionsElements", actions);
        return slot;
    }

    /// <summary>
    /// A battle against one enemy, rewarded with two of the setup's first item or 10 morale: the
    /// party gets battle portraits, and the battle field is added to the setup's data.
    /// </summary>
    public static BattleFieldData Battle(GameSetup setup, ActorData enemy, int level = 1)
    {
        foreach (ActorData actor in setup.Party)
        {
            if (actor.PortraitBattle == null)
            {
                Set(actor, "m_portraitBattle", Prefab(actor.ID + "Portrait", typeof(Animator), typeof(AnimatedPortrait)).GetComponent<AnimatedPortrait>());
            }
        }

        var descriptor = new BattleFieldEnemyDescriptor { ActorData = enemy, InitialLevel = level };
        BattleFieldData battle = Asset<BattleFieldData>("BF_" + enemy.ID, "m_id", "BF_" + enemy.ID,
            "m_enemyDescriptors", new List<BattleFieldEnemyDescriptor> { descriptor }, "m_moraleReward", 10,
            "m_itemReward", Value<ItemReward>("m_item", setup.Items[0], "m_quantity", 2));
        setup.BattleFields.Add(battle);
        return battle;
    }

    /// <summary>
    /// An AI-controlled enemy with the given stats, a battle prefab with a body part, a claw that
    /// hits one ally for the enemy's attack, and an AI that passes unless its nodes say otherwise.
    /// </summary>
    public static ActorData Enemy(GameSetup setup, string id, int hp, int attack, int agility, params AINode[] nodes)
    {
        GameObject prefab = Prefab(id + "Battle", typeof(BattleActorBehaviour));
        BattleActorBehaviour behaviour = prefab.GetComponent<BattleActorBehaviour>();
        behaviour.Parts = new List<BattlePartIdBehaviour> { Child<BattlePartIdBehaviour>(prefab, "body") };
        behaviour.Parts[0].IsInfoUIAnchor = true;
        var part = Asset<BattleActorPart>(id + "Body", "m_identifier", EActorPartIdentifier.body, "m_targetName", "Body",
            "m_targetDescriptors", new List<TargetDescriptor> { new TargetDescriptor { Text = "Defense" }, new TargetDescriptor { Text = "Evasion" } });
        var stats = new List<StatGrowthCustomizer>();
        foreach (var stat in setup.Stats)
        {
            int value = stat.Key == "hp" ? hp : stat.Key == "attack" ? attack : stat.Key == "agility" ? agility : 0;
            stats.Add(Asset<StatGrowthCustomizer>(id + stat.Key, "StatOwner", stat.Value, "InitialQuantity", value, "DefaultGrowthQuantity", 0));
        }

        var claw = Asset<LogicNegativeAction>(id + "Hit", "m_targetStatId", "hp");
        ItemData weapon = AbilityItem(id + "Claw", EItemType.Weapon, Ability(id + "Claw", claw,
            "m_isSingleActorPartTarget", false, "m_isSingleEntireActorTarget", true, "m_isWeaponAbility", true));
        AINode pass = new AINode { Conditions = new List<AICondition>(), Action = Asset<AIPassAction>("Pass") };
        BattleActorAI ai = Asset<BattleActorAI>(id + "AI", "m_aiNodes", new List<AINode>(nodes), "m_fallbackNode", pass);
        ActorData enemy = Asset<ActorData>(id, "m_id", id, "m_name", id, "m_AIControlled", true, "m_battlePrefab", behaviour,
            "m_battleActorParts", new List<BattleActorPart> { part }, "m_statCustomizers", stats, "m_AI", ai,
            "m_abilities", new List<AbilityEffectData>(), "m_initialLevel", 1, "m_weaponItemStarter", weapon);
        setup.Actors.Add(enemy);
        return enemy;
    }

    /// <summary>
    /// An ability that always succeeds, aimed at one enemy part unless the fields given say otherwise.
    /// </summary>
    public static AbilityEffectData Ability(string id, AbilityLogic logic, params object[] fields)
    {
        AbilityEffectData ability = Asset<AbilityEffectData>(id, "m_id", id, "m_name", id, "m_castSuccessChance", 100,
            "m_abilityLogics", new List<AbilityLogic> { logic }, "m_isSingleActorPartTarget", true);
        SetAll(ability, fields);
        return ability;
    }

    /// <summary>
    /// A weapon, or an item used from the battle's item list, that casts the ability.
    /// </summary>
    public static ItemData AbilityItem(string id, EItemType type, AbilityEffectData ability)
    {
        return Asset<ItemData>(id, "m_id", id, "m_name", id, "m_description", id, "m_type", type, "m_itemAbility", ability,
            "m_usableInBattle", type != EItemType.Weapon, "m_consumeAfterUse", true, "m_blacklistedActors", new List<string>(),
            "m_actorEquipList", new List<ActorData>(), "m_itemStatModifiers", new List<ItemStatModifier>());
    }
}

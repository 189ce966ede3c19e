/*
 * Calls editor-side APIs directly on objects built here, without starting a game. The tests check
 * how grids are built and resized, how catalogue lookups and ID filters match, how dialogue node
 * IDs are assigned alongside their data nodes, and how a starting node is written to the selected
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The public calls the editor windows make: building grids, looking up the entity catalogue,
/// adding and removing dialogue nodes and choosing an event page's starting node.
/// </summary>
public class EditorTests : GameTest
{
    [Fact]
    public void CreateGridBuildsTheTilesAndResizeGridKeepsAddsAndDropsThem()
    {
        TileMap map = SceneBuilder.Prefab("Map", typeof(TileMap)).GetComponent<TileMap>();
        map.CreateGrid(3, 2, 16f);
        Tile kept = map.TileFromGridPoint(new Vector2Int(1, 1));
        // The world positions asserted in this test fit grid·32 + 16 for a size of 16. For
        // example, (1, 1) gives 48, and (3, 2) gives (112, 80).
        Assert.Equal(new Vector2(48f, 48f), kept.WorldPosition);
        Assert.True(kept.Walkable);

        map.ResizeGrid(4, 3, 16f);
        // Resizing keeps existing tile objects rather than rebuilding them, and it creates the new
        // ones with their own grid positions.
        Assert.Same(kept, map.TileFromGridPoint(new Vector2Int(1, 1)));
        Assert.Equal(new Vector2(112f, 80f), map.TileFromGridPoint(new Vector2Int(3, 2)).WorldPosition);
        Assert.Equal(new Vector2Int(1, 2), map.TileFromGridPoint(new Vector2Int(1, 2)).GridPosition);

        map.ResizeGrid(2, 1, 16f);
        // Shrinking to 2×1 drops both the third column and the second row.
        Assert.Null(map.TileFromGridPoint(new Vector2Int(2, 0)));
        Assert.Null(map.TileFromGridPoint(new Vector2Int(0, 1)));
        // In a 2×1 grid, (1, 0) is the only other tile, so (0, 0) has a single neighbour.
        Assert.Single(map.GetNeighbours(map.TileFromGridPoint(new Vector2Int(0, 0))));
    }

    [Fact]
    public void TheCatalogueLooksUpAndFiltersEntitiesById()
    {
        var database = new EntityEditorDatabase { Actors = Setup.Actors, Items = Setup.Items };
        Assert.Same(Setup.Actors[1], database.GetEntity<Sybevik.ActorData>("Ivan"));
        Assert.Same(Setup.Items[0], database.GetEntity<ItemData>("Potion"));
        // The ID lookup is case-sensitive: "potion" finds nothing.
        Assert.Null(database.GetEntity<ItemData>("potion"));
        // The filter matches "Rourke" from "ROU", so it ignores case.
        Assert.Equal(new[] { "Rourke" }, database.GetListAsString(database.GetEntityListFilteredById<Sybevik.ActorData>("ROU")));
        Assert.Equal(EntityEditorDatabase.ActorAssetsPath, EntityEditorDatabase.GetTypePath<Sybevik.ActorData>());
    }

    [Fact]
    public void DialogueNodesAreAddedAndRemovedBesideTheirDataNodes()
    {
        var editor = new DialogueDataEditor(new DialogueData("Intro"));
        editor.AddMessageNode();
        editor.AddMessageNode();
        // IDs start at 0 and count up, so the third node added gets 2.
        Assert.Equal(2, editor.AddMessageNode().ID);

        editor.RemoveNode(1);
        // Removing a node removes it from both the editor's nodes and the dialogue data's nodes.
        Assert.Equal(new[] { 0, 2 }, editor.MessageNodes.Select(n => n.ID));
        Assert.Equal(new[] { 0, 2 }, editor.DataMessageNodes.Select(n => n.ID));
        // The freed ID 1 is not reused: the next node gets 3, and GetMessageNode returns that same
        // instance.
        Assert.Same(editor.AddMessageNode(), editor.GetMessageNode(3));
        Assert.NotNull(editor.DialogueData.GetMessageNode(3));
    }

    [Fact]
    public void TheStartingNodeIsSetOnTheSelectedPage()
    {
        EventContainer container = SceneBuilder.Asset<EventContainer>("Event", "m_eventPages", new List<EventPage> { new EventPage(), new EventPage() });
        WaitAction wait = SceneBuilder.Asset<WaitAction>("Wait");
        // The wait node is added only to page 1, under ID 4.
        wait.ID = 4;
        container.EventPages[1].ActionNodes.Add(wait);

        container.EditorSelectedPage = 1;
        // EditorSetStartingPage writes to the page named by EditorSelectedPage, so that page must
        // be selected first.
        container.EditorSetStartingPage(wait);
        // Page 0 is left with its initial value of -1.
        Assert.Equal(-1, container.EventPages[0].StartingNodeId);
        Assert.Same(wait, container.GetAction(1, container.EventPages[1].StartingNodeId));
    }
}

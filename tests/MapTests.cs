/*
 * Checks the map and minimap by playing a small level. Picking up the map item unlocks a panel
 * that M toggles and whose room view zooms by wheel or pinch. The minimap colours rooms by visit
 * state, draws tiles into a texture and marks the player, collectables and unlocked portals.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    private const string Wall = "#..........#", Spawn = "#.@........#", Ground = "############";

    [Fact]
    public void MapItemUnlocksTheMapThatTogglesAndZoomsWithinLimits()
    {
        Load(Wall, Spawn, "#.m........#", Ground);
        Play("-", 3);
        GameObject panel = Named("Map Panel"), icon = Named("Map Icon");
        Transform rooms = Named("Rooms").transform;
        Play("M");
        Assert.False(panel.activeSelf);
        Assert.False(icon.activeSelf);
        Play("Z");
        Play("M");
        Assert.True(Burger.IsMapUnlocked);
        Assert.True(icon.activeSelf);
        Assert.True(panel.activeSelf);
        Assert.Contains("mapOpen", Log.ToString());
        // A huge scroll leaves the scale at exactly 4, its upper limit. The next two scrolls, six
        // notches down in all with the second away from the centre, bring it to 3.85.
        Play("Mouse@960,540+Wheel@100");
        Assert.Equal(4f, rooms.localScale.x);
        Play("Mouse@960,540+Wheel@-1");
        Play("Mouse@100,100+Wheel@-5");
        Assert.Equal(3.85f, rooms.localScale.x, 3);
        // Two fingers 300 pixels apart, then 100 apart: this pinch takes the scale from 3.85 to
        // 1.85.
        Play("Touch@800,540+Touch@1100,540");
        Play("Touch@900,540+Touch@1000,540");
        Assert.Equal(1.85f, rooms.localScale.x, 3);
        Play("Mouse@960,540");
        Play("Wheel@1");
        Assert.Equal(2f, rooms.localScale.x, 3);
        Play("-");
        Play("Touch@1840,1000");
        Play("-");
        Assert.False(panel.activeSelf);
        Assert.Contains("mapClose", Log.ToString());
    }

    [Fact]
    public void MinimapShowsTilesRoomsPlayerCollectablesAndPortals()
    {
        Load(Wall, Spawn, "#..cH..P.U.#", Ground);
        Play("-", 3);
        MinimapSystem map = Find<MinimapSystem>();
        // Cells are keyed by room coordinate. This level spans two rooms: (0,0) holds the spawn
        // and (1,0) lies to its right.
        var cells = Field<Dictionary<Vector2Int, MinimapRoomCell>>(map, "cells");
        MinimapRoomCell cell = cells.Values.First();
        Color Colour(int x, int y) => cells[new Vector2Int(x, y)].GetComponent<Image>().color;
        Assert.Equal(2, cells.Count);
        Assert.Equal(Field<Color>(cell, "currentColor"), Colour(0, 0));
        Assert.Equal(Field<Color>(cell, "undiscoveredColor"), Colour(1, 0));
        Assert.Equal(1f, Colour(1, 0).a);
        var texture = (Texture2D)Named("Tile Map Image").GetComponent<RawImage>().texture;
        Assert.Equal(Field<Color>(map, "tileColor"), texture.GetPixel(0, 0));
        // Counting rows from the ground up, pixel (0,0) is a ground cell and (5,2) is an empty
        // cell in the spawn row.
        Assert.Equal(0f, texture.GetPixel(5, 2).a);
        Assert.True(Named("Target Marker").activeSelf);
        Assert.True(Named("Collectable Marker").activeSelf);
        UnlockablePortal portal = Find<UnlockablePortal>();
        RectTransform portalMarker = Field<Dictionary<Component, RectTransform>>(map, "portalMarkers")[portal];
        Assert.False(portalMarker.gameObject.activeSelf);
        // Walks right until the portal unlocks, capped at 40 frames; the same walk carries the
        // burger into the second room.
        for (int i = 0; i < 40 && !portal.IsUnlocked; i++)
            Play("RightArrow");
        Play("-", 3);
        Assert.Equal(Field<Color>(cell, "visitedColor"), Colour(0, 0));
        Assert.Equal(Field<Color>(cell, "currentColor"), Colour(1, 0));
        Assert.True(portalMarker.gameObject.activeSelf);
        Assert.Equal(Field<Color>(map, "unlockedPortalMarkerColor"), portalMarker.GetComponent<Image>().color);
    }
}

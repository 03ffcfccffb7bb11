/*
 * Builds a UI minimap from the scene's tilemaps. Every occupied tile is painted as a block of
 * pixels into one texture, and the world is split into rooms of roomWorldSize, each room holding a
 * tile getting a cell placed over that texture. Start fills in missing references, creates the
 * image and player marker if absent, builds the map and forces a first room refresh. Update then
 * tracks the target's room, records visited rooms and moves the player, portal and collectable
 * markers. Markers show only for visited or current rooms, and positions are offsets from
 * roomRoot's top-left corner, so their y values are negative.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class MinimapSystem : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private Tilemap[] sourceTilemaps;
    [SerializeField] private RectTransform mapRoot;
    [SerializeField] private RectTransform roomRoot;
    [SerializeField] private RawImage tileMapImage;
    [SerializeField] private RectTransform targetMarker;
    [SerializeField] private MinimapRoomCell roomCellPrefab;
    /// <summary>
    /// World size of one room; rooms are centred on multiples of this, so with the default room
    /// (0,0) spans x -1.6..1.6 and y -0.8..0.8.
    /// </summary>
    [SerializeField] private Vector2 roomWorldSize = new Vector2(3.2f, 1.6f);
    /// <summary>
    /// Fallback UI size of a room cell, returned only when no reference tilemap was found.
    /// </summary>
    [SerializeField] private Vector2 cellSize = new Vector2(20f, 10f);
    [SerializeField] private Color tileColor = new Color(1f, 1f, 1f, 0.35f);
    [SerializeField] private Color emptyColor = new Color(0f, 0f, 0f, 0f);
    [SerializeField] private Color targetMarkerColor = new Color(1f, 0.88f, 0.25f, 1f);
    [SerializeField] private Vector2 targetMarkerSize = new Vector2(4f, 4f);
    [SerializeField] private Color collectableMarkerColor = new Color(0.2f, 0.85f, 1f, 1f);
    [SerializeField] private Vector2 collectableMarkerSize = new Vector2(3f, 3f);
    [SerializeField] private Color lockedPortalMarkerColor = new Color(0.7f, 0.35f, 1f, 0.85f);
    [SerializeField] private Color unlockedPortalMarkerColor = new Color(0.2f, 1f, 0.55f, 1f);
    [SerializeField] private Vector2 portalMarkerSize = new Vector2(4.5f, 4.5f);
    /// <summary>
    /// Texture pixels per tile edge; every reader clamps it to at least 1, so 0 or negative behaves
    /// like 1.
    /// </summary>
    [SerializeField] private int pixelsPerTile = 1;
    /// <summary>
    /// When true, cells of rooms neither visited nor current are deactivated; when false they stay
    /// active and are layered as undiscovered.
    /// </summary>
    [SerializeField] private bool showOnlyVisited = false;

    /// <summary>
    /// Room coordinates holding at least one tile from any source tilemap; ScanRooms rebuilds it on
    /// every build.
    /// </summary>
    private readonly HashSet<Vector2Int> allRooms = new HashSet<Vector2Int>();
    /// <summary>
    /// Rooms the target has stood in; BuildMap does not clear it, so discovery survives Rebuild.
    /// </summary>
    private readonly HashSet<Vector2Int> visitedRooms = new HashSet<Vector2Int>();
    private readonly Dictionary<Vector2Int, MinimapRoomCell> cells = new Dictionary<Vector2Int, MinimapRoomCell>();
    private readonly Dictionary<CollectableItem, RectTransform> collectableMarkers = new Dictionary<CollectableItem, RectTransform>();
    /// <summary>
    /// Keyed by Component so UnlockablePortal and HubPortal instances share one marker table.
    /// </summary>
    private readonly Dictionary<Component, RectTransform> portalMarkers = new Dictionary<Component, RectTransform>();
    /// <summary>
    /// Inclusive corners of allRooms, set by CalculateBounds.
    /// </summary>
    private Vector2Int minRoom;
    private Vector2Int maxRoom;
    /// <summary>
    /// Start value that no scanned room is expected to equal, so the first non-forced refresh still
    /// registers a change.
    /// </summary>
    private Vector2Int currentRoom = new Vector2Int(int.MinValue, int.MinValue);
    /// <summary>
    /// Union of every source tilemap's cellBounds; texture pixel (0,0) corresponds to its minimum
    /// corner.
    /// </summary>
    private BoundsInt tileCellBounds;
    private Texture2D tileMapTexture;
    /// <summary>
    /// First non-null source tilemap; its grid turns world positions into cells for all sizing and
    /// placement, so the other tilemaps are expected to share that grid.
    /// </summary>
    private Tilemap referenceTilemap;

    /// <summary>
    /// Fallbacks for callers that read these before Start has filled the fields.
    /// </summary>
    public RectTransform MapRoot => mapRoot != null ? mapRoot : transform as RectTransform;
    public RectTransform RoomRoot => roomRoot != null ? roomRoot : MapRoot;

    private void Start()
    {
        // Without an assigned target, the player controller singleton's transform is used if it
        // exists.
        if (target == null && MonoSingleton<BurgerController>.IsInitialized)
        {
            target = MonoSingleton<BurgerController>.I.transform;
        }

        if (mapRoot == null)
        {
            mapRoot = transform as RectTransform;
        }

        if (roomRoot == null)
        {
            roomRoot = mapRoot;
        }

        if (sourceTilemaps == null || sourceTilemaps.Length == 0)
        {
            // With no tilemaps assigned, every active Tilemap in the scene becomes a source.
            sourceTilemaps = FindObjectsByType<Tilemap>(FindObjectsSortMode.None);
        }

        // The image and marker must exist before BuildMap, or BuildTileMapTexture has nothing to
        // paint into.
        EnsureTileMapImage();
        EnsureTargetMarker();
        BuildMap();
        RefreshCurrentRoom(true);
    }

    private void Update()
    {
        // The room refresh runs first so marker visibility checks see this frame's current room.
        RefreshCurrentRoom(false);
        UpdateTargetMarker();
        UpdatePortalMarkers();
        UpdateCollectableMarkers();
    }

    /// <summary>
    /// Rescans tilemaps and recreates cells and markers; visited rooms are kept.
    /// </summary>
    public void Rebuild()
    {
        BuildMap();
        RefreshCurrentRoom(true);
    }

    private void BuildMap()
    {
        // Destroys old cells and markers before rescanning so nothing is duplicated.
        ClearCells();
        ScanRooms();

        // With no rooms or no roomRoot the map stays empty; RefreshCurrentRoom then returns early
        // because no cells exist.
        if (allRooms.Count == 0 || roomRoot == null)
        {
            return;
        }

        CalculateBounds();
        // The texture is built before the cells because GetRoomAnchoredPosition needs its height
        // and returns zero without it.
        BuildTileMapTexture();

        foreach (Vector2Int room in allRooms)
        {
            MinimapRoomCell cell = CreateCell(room);
            cells.Add(room, cell);
        }

        BuildCollectableMarkers();
        BuildPortalMarkers();
    }

    /// <summary>
    /// Maps the centre of each occupied tile to a room. Every position in each tilemap's cellBounds
    /// is visited, so cost grows with bounds area, not tile count.
    /// </summary>
    private void ScanRooms()
    {
        allRooms.Clear();
        referenceTilemap = null;
        bool hasBounds = false;

        foreach (Tilemap tilemap in sourceTilemaps)
        {
            if (tilemap == null)
            {
                continue;
            }

            if (referenceTilemap == null)
            {
                referenceTilemap = tilemap;
            }

            BoundsInt bounds = tilemap.cellBounds;
            if (!hasBounds)
            {
                tileCellBounds = bounds;
                hasBounds = true;
            }
            else
            {
                // Later tilemaps widen the running bounds; the first one seeds them.
                tileCellBounds = Encapsulate(tileCellBounds, bounds);
            }

            foreach (Vector3Int cellPosition in bounds.allPositionsWithin)
            {
                if (!tilemap.HasTile(cellPosition))
                {
                    continue;
                }

                Vector3 worldPosition = tilemap.GetCellCenterWorld(cellPosition);
                allRooms.Add(WorldToRoom(worldPosition));
            }
        }
    }

    /// <summary>
    /// Smallest box containing both inputs, e.g. a min (0,0,0) size (4,2,1) and b min (-2,1,0) size
    /// (3,3,1) give min (-2,0,0), max (4,4,1), size (6,4,1).
    /// </summary>
    private BoundsInt Encapsulate(BoundsInt a, BoundsInt b)
    {
        Vector3Int min = Vector3Int.Min(a.min, b.min);
        Vector3Int max = Vector3Int.Max(a.max, b.max);
        return new BoundsInt(min, max - min);
    }

    /// <summary>
    /// The first room seeds both corners, so no sentinel values are needed.
    /// </summary>
    private void CalculateBounds()
    {
        bool hasRoom = false;
        foreach (Vector2Int room in allRooms)
        {
            if (!hasRoom)
            {
                minRoom = room;
                maxRoom = room;
                hasRoom = true;
                continue;
            }

            minRoom = Vector2Int.Min(minRoom, room);
            maxRoom = Vector2Int.Max(maxRoom, room);
        }
    }

    /// <summary>
    /// Uses the prefab if assigned, otherwise a generated cell. The top-left anchor and pivot make
    /// anchoredPosition an offset from roomRoot's top-left, matching texture coordinates.
    /// </summary>
    private MinimapRoomCell CreateCell(Vector2Int room)
    {
        MinimapRoomCell cell = roomCellPrefab != null
            ? Instantiate(roomCellPrefab, roomRoot)
            : CreateDefaultCell();

        RectTransform rect = cell.transform as RectTransform;
        if (rect != null)
        {
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = new Vector2(0f, 1f);
            rect.pivot = new Vector2(0f, 1f);
            rect.sizeDelta = GetRoomCellSize(room);
            rect.anchoredPosition = GetRoomAnchoredPosition(room);
        }

        return cell;
    }

    /// <summary>
    /// Converts the room's world corners to cells and returns the span in pixels, at least one cell
    /// per axis. With a 1-unit grid and roomWorldSize (4,2), room (0,0) spans cells -2..2 and
    /// -1..1, giving 4×2 at scale 1.
    /// </summary>
    private Vector2 GetRoomCellSize(Vector2Int room)
    {
        if (referenceTilemap == null)
        {
            return cellSize;
        }

        int scale = Mathf.Max(1, pixelsPerTile);
        Vector3Int minCell = referenceTilemap.WorldToCell(GetRoomMinWorld(room));
        Vector3Int maxCell = referenceTilemap.WorldToCell(GetRoomMaxWorld(room));
        return new Vector2(
            Mathf.Max(1, maxCell.x - minCell.x) * scale,
            Mathf.Max(1, maxCell.y - minCell.y) * scale);
    }

    /// <summary>
    /// x is the pixel offset of the room's first cell from the texture's left edge. y turns the
    /// texture's bottom-up rows into a downward offset: with height 10, min row 2 and cell height 2
    /// the top edge is at row 4, so y = -(10 - 4) = -6.
    /// </summary>
    private Vector2 GetRoomAnchoredPosition(Vector2Int room)
    {
        if (referenceTilemap == null || tileMapTexture == null)
        {
            return Vector2.zero;
        }

        int scale = Mathf.Max(1, pixelsPerTile);
        Vector3Int minCell = referenceTilemap.WorldToCell(GetRoomMinWorld(room));
        Vector2 cellPixelSize = GetRoomCellSize(room);
        float x = (minCell.x - tileCellBounds.xMin) * scale;
        float y = -(tileMapTexture.height - ((minCell.y - tileCellBounds.yMin) * scale + cellPixelSize.y));
        return new Vector2(x, y);
    }

    /// <summary>
    /// Lower-left world corner of a room, half a room below and left of its centre.
    /// </summary>
    private Vector3 GetRoomMinWorld(Vector2Int room)
    {
        return new Vector3(
            room.x * roomWorldSize.x - roomWorldSize.x * 0.5f,
            room.y * roomWorldSize.y - roomWorldSize.y * 0.5f,
            0f);
    }

    /// <summary>
    /// Upper-right world corner, half a room above and right of its centre.
    /// </summary>
    private Vector3 GetRoomMaxWorld(Vector2Int room)
    {
        return new Vector3(
            room.x * roomWorldSize.x + roomWorldSize.x * 0.5f,
            room.y * roomWorldSize.y + roomWorldSize.y * 0.5f,
            0f);
    }

    /// <summary>
    /// Draws one scale×scale block per occupied tile; bounds of 40×20 cells at scale 2 give an
    /// 80×40 texture. It returns early if there is no image or the bounds are empty.
    /// </summary>
    private void BuildTileMapTexture()
    {
        if (tileMapImage == null || tileCellBounds.size.x <= 0 || tileCellBounds.size.y <= 0)
        {
            return;
        }

        int scale = Mathf.Max(1, pixelsPerTile);
        int width = tileCellBounds.size.x * scale;
        int height = tileCellBounds.size.y * scale;

        if (tileMapTexture != null)
        {
            // Textures are not freed when unreferenced, so the previous one is destroyed before
            // replacement.
            Destroy(tileMapTexture);
        }

        tileMapTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        // Point filtering keeps tile blocks sharp when scaled; clamp stops edge pixels wrapping to
        // the far side.
        tileMapTexture.filterMode = FilterMode.Point;
        tileMapTexture.wrapMode = TextureWrapMode.Clamp;

        // Fills the texture with emptyColor first, so a tile position left unset by every tilemap
        // keeps it.
        Color[] pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = emptyColor;
        }
        tileMapTexture.SetPixels(pixels);

        foreach (Tilemap tilemap in sourceTilemaps)
        {
            if (tilemap == null)
            {
                continue;
            }

            foreach (Vector3Int cellPosition in tilemap.cellBounds.allPositionsWithin)
            {
                if (!tilemap.HasTile(cellPosition))
                {
                    continue;
                }

                int x = (cellPosition.x - tileCellBounds.xMin) * scale;
                int y = (cellPosition.y - tileCellBounds.yMin) * scale;
                FillTilePixels(x, y, scale);
            }
        }

        // Apply uploads the pixels. Moving the image last puts it above existing cells until
        // RefreshCells re-layers them.
        tileMapTexture.Apply();
        tileMapImage.texture = tileMapTexture;
        tileMapImage.color = Color.white;
        // One UI unit per pixel, the scale all cell and marker positioning assumes.
        tileMapImage.rectTransform.sizeDelta = new Vector2(width, height);
        tileMapImage.transform.SetAsLastSibling();
    }

    /// <summary>
    /// startX and startY are the block's lower-left pixel, counted from the bottom row.
    /// </summary>
    private void FillTilePixels(int startX, int startY, int scale)
    {
        for (int py = 0; py < scale; py++)
        {
            for (int px = 0; px < scale; px++)
            {
                tileMapTexture.SetPixel(startX + px, startY + py, tileColor);
            }
        }
    }

    /// <summary>
    /// Creates a RawImage anchored and pivoted at roomRoot's top-left with zero offset, so texture
    /// pixels line up with cell and marker positions. Raycasts are off so it does not block UI
    /// clicks.
    /// </summary>
    private void EnsureTileMapImage()
    {
        if (tileMapImage != null || roomRoot == null)
        {
            return;
        }

        GameObject imageObject = new GameObject(
            "Tile Map Image",
            typeof(RectTransform),
            typeof(CanvasRenderer),
            typeof(RawImage));
        RectTransform rect = imageObject.GetComponent<RectTransform>();
        rect.SetParent(roomRoot, false);
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(0f, 1f);
        rect.pivot = new Vector2(0f, 1f);
        rect.anchoredPosition = Vector2.zero;

        tileMapImage = imageObject.GetComponent<RawImage>();
        tileMapImage.raycastTarget = false;
    }

    /// <summary>
    /// The centred pivot makes anchoredPosition the marker's centre, matching the tile-centre
    /// positions from TryGetMapPosition.
    /// </summary>
    private void EnsureTargetMarker()
    {
        if (targetMarker != null || roomRoot == null)
        {
            return;
        }

        GameObject markerObject = new GameObject(
            "Target Marker",
            typeof(RectTransform),
            typeof(CanvasRenderer),
            typeof(Image));
        targetMarker = markerObject.GetComponent<RectTransform>();
        targetMarker.SetParent(roomRoot, false);
        targetMarker.anchorMin = new Vector2(0f, 1f);
        targetMarker.anchorMax = new Vector2(0f, 1f);
        targetMarker.pivot = new Vector2(0.5f, 0.5f);
        targetMarker.sizeDelta = targetMarkerSize;

        Image image = markerObject.GetComponent<Image>();
        image.color = targetMarkerColor;
        image.raycastTarget = false;
    }

    /// <summary>
    /// Inactive collectables are included so items that become active later already have a marker;
    /// per-frame updates decide visibility.
    /// </summary>
    private void BuildCollectableMarkers()
    {
        ClearCollectableMarkers();
        if (roomRoot == null)
        {
            return;
        }

        foreach (CollectableItem collectable in FindObjectsByType<CollectableItem>(
                     FindObjectsInactive.Include,
                     FindObjectsSortMode.None))
        {
            if (collectable == null)
            {
                continue;
            }

            RectTransform marker = CreateCollectableMarker();
            collectableMarkers.Add(collectable, marker);
        }

        UpdateCollectableMarkers();
    }

    private RectTransform CreateCollectableMarker()
    {
        GameObject markerObject = new GameObject(
            "Collectable Marker",
            typeof(RectTransform),
            typeof(CanvasRenderer),
            typeof(Image));
        RectTransform rect = markerObject.GetComponent<RectTransform>();
        rect.SetParent(roomRoot, false);
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(0f, 1f);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.sizeDelta = collectableMarkerSize;

        Image image = markerObject.GetComponent<Image>();
        image.color = collectableMarkerColor;
        image.raycastTarget = false;
        return rect;
    }

    /// <summary>
    /// Both portal types go into one table; the Update methods colour, place and show them.
    /// </summary>
    private void BuildPortalMarkers()
    {
        ClearPortalMarkers();
        if (roomRoot == null)
        {
            return;
        }

        foreach (UnlockablePortal portal in FindObjectsByType<UnlockablePortal>(
                     FindObjectsInactive.Include,
                     FindObjectsSortMode.None))
        {
            AddPortalMarker(portal);
        }

        foreach (HubPortal portal in FindObjectsByType<HubPortal>(
                     FindObjectsInactive.Include,
                     FindObjectsSortMode.None))
        {
            AddPortalMarker(portal);
        }

        UpdatePortalMarkers();
    }

    private void AddPortalMarker(Component portal)
    {
        // Skips null entries and a component that is already registered.
        if (portal == null || portalMarkers.ContainsKey(portal))
        {
            return;
        }

        RectTransform marker = CreatePortalMarker();
        portalMarkers.Add(portal, marker);
    }

    /// <summary>
    /// No colour is set here; UpdatePortalMarkers picks the locked or unlocked colour every frame.
    /// </summary>
    private RectTransform CreatePortalMarker()
    {
        GameObject markerObject = new GameObject(
            "Portal Marker",
            typeof(RectTransform),
            typeof(CanvasRenderer),
            typeof(Image));
        RectTransform rect = markerObject.GetComponent<RectTransform>();
        rect.SetParent(roomRoot, false);
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(0f, 1f);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.sizeDelta = portalMarkerSize;

        Image image = markerObject.GetComponent<Image>();
        image.raycastTarget = false;
        return rect;
    }

    /// <summary>
    /// Used when no prefab is assigned: an object with an Image and a MinimapRoomCell, parented
    /// under roomRoot.
    /// </summary>
    private MinimapRoomCell CreateDefaultCell()
    {
        GameObject cellObject = new GameObject(
            "Minimap Room",
            typeof(RectTransform),
            typeof(CanvasRenderer),
            typeof(Image),
            typeof(MinimapRoomCell));
        cellObject.transform.SetParent(roomRoot, false);
        return cellObject.GetComponent<MinimapRoomCell>();
    }

    /// <summary>
    /// Cell states are recomputed only when the target changes room, unless forced. With no cells
    /// it returns before recording anything, so rooms are not marked visited while the map is
    /// empty.
    /// </summary>
    private void RefreshCurrentRoom(bool force)
    {
        if (target == null || cells.Count == 0)
        {
            return;
        }

        Vector2Int room = WorldToRoom(target.position);
        if (!force && room == currentRoom)
        {
            return;
        }

        currentRoom = room;
        visitedRooms.Add(currentRoom);
        RefreshCells();
    }

    /// <summary>
    /// The marker is hidden when there is no target, no texture, or the target's cell lies outside
    /// tileCellBounds.
    /// </summary>
    private void UpdateTargetMarker()
    {
        if (target == null || targetMarker == null || !TryGetMapPosition(target.position, out Vector2 anchoredPosition))
        {
            if (targetMarker != null)
            {
                targetMarker.gameObject.SetActive(false);
            }
            return;
        }

        targetMarker.gameObject.SetActive(true);
        targetMarker.anchoredPosition = anchoredPosition;
        targetMarker.SetAsLastSibling();
    }

    /// <summary>
    /// A collectable's marker shows when its object is active, it can be interacted with, and its
    /// room is visited or current. Raising portals and then the target afterwards keeps the draw
    /// order collectables, portals, player.
    /// </summary>
    private void UpdateCollectableMarkers()
    {
        foreach (KeyValuePair<CollectableItem, RectTransform> pair in collectableMarkers)
        {
            CollectableItem collectable = pair.Key;
            RectTransform marker = pair.Value;
            if (collectable == null || marker == null)
            {
                continue;
            }

            Vector2Int room = WorldToRoom(collectable.transform.position);
            bool roomDiscovered = visitedRooms.Contains(room);
            bool isCurrentRoom = room == currentRoom;
            bool shouldShow = collectable.gameObject.activeInHierarchy && collectable.CanInteract && (roomDiscovered || isCurrentRoom);
            marker.gameObject.SetActive(shouldShow);
            if (shouldShow)
            {
                if (!TryGetMapPosition(collectable.transform.position, out Vector2 anchoredPosition))
                {
                    marker.gameObject.SetActive(false);
                    continue;
                }

                marker.anchoredPosition = anchoredPosition;
                marker.SetAsLastSibling();
            }
        }

        UpdatePortalMarkerLayers();
        if (targetMarker != null)
        {
            targetMarker.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Portal markers follow the same room rule as collectables but ignore interactability, and
    /// their colour is refreshed each frame from the lock state.
    /// </summary>
    private void UpdatePortalMarkers()
    {
        foreach (KeyValuePair<Component, RectTransform> pair in portalMarkers)
        {
            Component portal = pair.Key;
            RectTransform marker = pair.Value;
            if (portal == null || marker == null)
            {
                continue;
            }

            Vector2Int room = WorldToRoom(portal.transform.position);
            bool roomDiscovered = visitedRooms.Contains(room);
            bool isCurrentRoom = room == currentRoom;
            bool shouldShow = portal.gameObject.activeInHierarchy && (roomDiscovered || isCurrentRoom);
            marker.gameObject.SetActive(shouldShow);
            if (!shouldShow)
            {
                continue;
            }

            if (!TryGetMapPosition(portal.transform.position, out Vector2 anchoredPosition))
            {
                marker.gameObject.SetActive(false);
                continue;
            }

            marker.anchoredPosition = anchoredPosition;
            Image image = marker.GetComponent<Image>();
            if (image != null)
            {
                image.color = IsPortalUnlocked(portal) ? unlockedPortalMarkerColor : lockedPortalMarkerColor;
            }
        }

        UpdatePortalMarkerLayers();
        if (targetMarker != null)
        {
            targetMarker.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Only markers active on their own object are raised, so hidden ones keep their place in the
    /// sibling order.
    /// </summary>
    private void UpdatePortalMarkerLayers()
    {
        foreach (RectTransform marker in portalMarkers.Values)
        {
            if (marker != null && marker.gameObject.activeSelf)
            {
                marker.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// A HubPortal counts as unlocked when it can be interacted with; any other component type
    /// counts as locked.
    /// </summary>
    private bool IsPortalUnlocked(Component portal)
    {
        if (portal is UnlockablePortal unlockablePortal)
        {
            return unlockablePortal.IsUnlocked;
        }

        return portal is HubPortal hubPortal && hubPortal.CanInteract;
    }

    /// <summary>
    /// Sets each cell's activity, state and layer, then refreshes markers so they rise above any
    /// cells that were just moved.
    /// </summary>
    private void RefreshCells()
    {
        foreach (KeyValuePair<Vector2Int, MinimapRoomCell> pair in cells)
        {
            bool isCurrent = pair.Key == currentRoom;
            bool isVisited = visitedRooms.Contains(pair.Key);
            // With showOnlyVisited false every cell is shown and only its state and layer differ.
            bool shouldShowCell = !showOnlyVisited || isVisited || isCurrent;
            bool isUndiscovered = !isVisited && !isCurrent;

            pair.Value.gameObject.SetActive(shouldShowCell);
            pair.Value.Apply(isVisited, isCurrent);
            SetCellLayer(pair.Value, isUndiscovered);
        }

        UpdatePortalMarkers();
        UpdateCollectableMarkers();
        if (targetMarker != null)
        {
            targetMarker.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Undiscovered cells go above the tile texture and visited or current ones below it. Without a
    /// tile image there is nothing to order against, so it does nothing.
    /// </summary>
    private void SetCellLayer(MinimapRoomCell cell, bool isUndiscovered)
    {
        if (cell == null || tileMapImage == null)
        {
            return;
        }

        if (isUndiscovered)
        {
            cell.transform.SetAsLastSibling();
        }
        else
        {
            cell.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Shifting by half a room centres rooms on multiples of roomWorldSize. With width 3.2, x = 1.5
    /// gives floor(0.97) = 0, x = 1.7 gives 1, and x = -1.7 gives -1.
    /// </summary>
    private Vector2Int WorldToRoom(Vector3 worldPosition)
    {
        return new Vector2Int(
            Mathf.FloorToInt((worldPosition.x + roomWorldSize.x * 0.5f) / roomWorldSize.x),
            Mathf.FloorToInt((worldPosition.y + roomWorldSize.y * 0.5f) / roomWorldSize.y));
    }

    /// <summary>
    /// Maps a world position to the centre of its tile's pixel block. With scale 2, height 40 and
    /// cell offset (3,5): x = 3.5 × 2 = 7 and y = -(40 - 11) = -29. It returns false outside
    /// tileCellBounds.
    /// </summary>
    private bool TryGetMapPosition(Vector3 worldPosition, out Vector2 mapPosition)
    {
        mapPosition = Vector2.zero;
        if (referenceTilemap == null || tileMapTexture == null)
        {
            return false;
        }

        Vector3Int cellPosition = referenceTilemap.WorldToCell(worldPosition);
        bool isInside =
            cellPosition.x >= tileCellBounds.xMin &&
            cellPosition.x < tileCellBounds.xMax &&
            cellPosition.y >= tileCellBounds.yMin &&
            cellPosition.y < tileCellBounds.yMax;

        if (!isInside)
        {
            return false;
        }

        int scale = Mathf.Max(1, pixelsPerTile);
        float x = (cellPosition.x - tileCellBounds.xMin + 0.5f) * scale;
        float y = -(tileMapTexture.height - (cellPosition.y - tileCellBounds.yMin + 0.5f) * scale);
        mapPosition = new Vector2(x, y);
        return true;
    }

    /// <summary>
    /// Removes cells and both marker sets. Destroy is deferred to the end of the frame, so the
    /// tables are cleared at once rather than waiting for the objects to go.
    /// </summary>
    private void ClearCells()
    {
        foreach (MinimapRoomCell cell in cells.Values)
        {
            if (cell != null)
            {
                Destroy(cell.gameObject);
            }
        }

        cells.Clear();
        ClearCollectableMarkers();
        ClearPortalMarkers();
    }

    private void ClearCollectableMarkers()
    {
        foreach (RectTransform marker in collectableMarkers.Values)
        {
            if (marker != null)
            {
                Destroy(marker.gameObject);
            }
        }

        collectableMarkers.Clear();
    }

    private void ClearPortalMarkers()
    {
        foreach (RectTransform marker in portalMarkers.Values)
        {
            if (marker != null)
            {
                Destroy(marker.gameObject);
            }
        }

        portalMarkers.Clear();
    }
}

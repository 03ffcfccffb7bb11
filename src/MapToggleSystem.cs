/*
 * Shows and hides a minimap panel through a button click or the M key, but only while
 * BurgerController reports the map as unlocked. While the panel is visible, it zooms the room
 * content with the mouse wheel or a two-finger pinch. Start fills in missing references, applies
 * the initial zoom and hides the map. Update then syncs the icon, forces the map closed while it
 * is locked, and routes input. Visibility is read from MapRoot's activeSelf. Zoom is a single
 * float that is pushed into ZoomTarget's scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapToggleSystem : MonoBehaviour
{
    [SerializeField] private MinimapSystem minimapSystem;
    [SerializeField] private Button mapIconButton;
    [SerializeField] private ScrollRect mapScrollRect;
    [SerializeField] private float minZoom = 1f;
    [SerializeField] private float maxZoom = 4f;
    [SerializeField] private float mouseWheelZoomSpeed = 0.15f;
    [SerializeField] private float pinchZoomSpeed = 0.01f;
    [SerializeField] private bool resetZoomOnOpen;

    private RectTransform MapRoot => minimapSystem != null ? minimapSystem.MapRoot : null;
    private RectTransform ZoomTarget => minimapSystem != null ? minimapSystem.RoomRoot : null;
    private Canvas rootCanvas;
    /// <summary>
    /// Overlay canvases get a null camera, which is what RectTransformUtility expects for
    /// screen-space overlay; other render modes use the canvas's world camera.
    /// </summary>
    private Camera EventCamera => rootCanvas != null && rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay ? rootCanvas.worldCamera : null;
    /// <summary>
    /// SetZoom keeps this within minZoom and maxZoom, but Start applies it without clamping.
    /// </summary>
    private float zoom = 1f;

    private void Awake()
    {
        if (mapIconButton != null)
            mapIconButton.onClick.AddListener(ToggleMap);
    }

    private void Start()
    {
        if (minimapSystem == null)
            minimapSystem = FindFirstObjectByType<MinimapSystem>();

        if (mapScrollRect == null && MapRoot != null)
            mapScrollRect = MapRoot.GetComponent<ScrollRect>();

        // Falls back to the room root as scroll content, so the same rect that gets scaled is the
        // one that scrolls.
        if (mapScrollRect != null && mapScrollRect.content == null)
            mapScrollRect.content = ZoomTarget;

        rootCanvas = MapRoot != null ? MapRoot.GetComponentInParent<Canvas>() : GetComponentInParent<Canvas>();
        ApplyZoom(zoom);
        // Hides the map silently at startup; SetMapVisible does nothing if the map is already
        // inactive.
        SetMapVisible(false, playSound: false);
        RefreshMapIcon();
    }

    private void Update()
    {
        RefreshMapIcon();

        // Runs every frame while the map is locked, but after the first call it is a silent no-op
        // because of the activeSelf check in SetMapVisible.
        if (!MonoSingleton<BurgerController>.I.IsMapUnlocked)
        {
            SetMapVisible(false, playSound: false);
            return;
        }

        if (Input.GetKeyDown(KeyCode.M))
            ToggleMap();

        if (IsMapVisible())
            UpdateMapZoom();
    }

    /// <summary>
    /// Detaches the listener that Awake added.
    /// </summary>
    private void OnDestroy()
    {
        if (mapIconButton != null)
            mapIconButton.onClick.RemoveListener(ToggleMap);
    }

    public void ToggleMap()
    {
        if (!MonoSingleton<BurgerController>.I.IsMapUnlocked)
            return;

        SetMapVisible(!IsMapVisible());
    }

    private void SetMapVisible(bool isVisible, bool playSound = true)
    {
        if (MapRoot == null)
            return;

        // Skips same-state calls, so the sound and the zoom reset fire only on a real change.
        if (MapRoot.gameObject.activeSelf == isVisible)
            return;

        MapRoot.gameObject.SetActive(isVisible);

        if (isVisible && resetZoomOnOpen)
            SetZoom(1f);

        if (!playSound)
            return;

        if (isVisible)
            MonoSingleton<AudioManager>.I.PlayMapOpen();
        else
            MonoSingleton<AudioManager>.I.PlayMapClose();
    }

    private bool IsMapVisible()
    {
        return MapRoot != null && MapRoot.gameObject.activeSelf;
    }

    private void RefreshMapIcon()
    {
        if (mapIconButton != null)
            mapIconButton.gameObject.SetActive(MonoSingleton<BurgerController>.I.IsMapUnlocked);
    }

    private void UpdateMapZoom()
    {
        HandleMouseWheelZoom();
        HandlePinchZoom();
    }

    private void HandleMouseWheelZoom()
    {
        float scroll = Input.mouseScrollDelta.y;

        if (Mathf.Approximately(scroll, 0f))
            return;

        if (!IsScreenPointInsideMap(Input.mousePosition))
            return;

        // One wheel notch (scroll 1) at speed 0.15 moves zoom from 1 to 1.15, and SetZoom then
        // clamps the result.
        SetZoom(zoom + scroll * mouseWheelZoomSpeed);
    }

    private void HandlePinchZoom()
    {
        if (Input.touchCount != 2)
            return;

        Touch touch0 = Input.GetTouch(0);
        Touch touch1 = Input.GetTouch(1);
        Vector2 touchCenter = (touch0.position + touch1.position) * 0.5f;

        if (!IsScreenPointInsideMap(touchCenter))
            return;

        // Finger positions from the previous frame are rebuilt by subtracting deltaPosition;
        // spreading from 200 to 250 px at speed 0.01 adds 0.5 to zoom.
        Vector2 previousPos0 = touch0.position - touch0.deltaPosition;
        Vector2 previousPos1 = touch1.position - touch1.deltaPosition;
        float previousDistance = Vector2.Distance(previousPos0, previousPos1);
        float currentDistance = Vector2.Distance(touch0.position, touch1.position);

        SetZoom(zoom + (currentDistance - previousDistance) * pinchZoomSpeed);
    }

    private bool IsScreenPointInsideMap(Vector2 screenPoint)
    {
        return MapRoot != null
            && RectTransformUtility.RectangleContainsScreenPoint(MapRoot, screenPoint, EventCamera);
    }

    private void SetZoom(float value)
    {
        zoom = Mathf.Clamp(value, minZoom, maxZoom);
        ApplyZoom(zoom);
    }

    private void ApplyZoom(float value)
    {
        RectTransform zoomTarget = ZoomTarget;

        if (zoomTarget != null)
            zoomTarget.localScale = Vector3.one * value;

        if (mapScrollRect != null)
            mapScrollRect.velocity = Vector2.zero;
    }
}

/*
 * Each frame, picks the nearest interactable within range of the burger and triggers it on Z or a
 * mobile interact press. In LateUpdate, it places a screen-space hint over that target. The
 * candidate list is gathered once in Start, so interactables created later are never considered.
 * Targets are chosen by CanShowHint, while triggering needs CanInteract, so locked gates still
 * show a speech bubble with their progress. The hint position is the target's world position plus
 * an offset, converted to screen space, clamped inside padded screen edges and mapped into the
 * hint parent's local space.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InteractionSystem : MonoSingleton<InteractionSystem>, IMonoSingleton
{
    [SerializeField] private RectTransform zKeyHint;
    [SerializeField] private RectTransform speechBubbleHint;
    [SerializeField] private TMP_Text speechBubbleText;
    [SerializeField] private Vector3 zKeyWorldOffset = new Vector3(0f, 1.2f, 0f);
    [SerializeField] private Vector3 speechBubbleWorldOffset = new Vector3(0f, 1.2f, 0f);
    [SerializeField] private Vector2 screenPadding = new Vector2(24f, 24f);
    /// <summary>
    /// A world-space distance, measured in 2D from the burger to each interactable's transform.
    /// </summary>
    [SerializeField] private float interactionRange = 0.24f;

    private Interactable[] interactables;
    private Interactable currentTarget;
    private Camera mainCamera;
    private Canvas hintCanvas;
    private RectTransform hintParent;

    public bool HasInteractableTarget => currentTarget != null && currentTarget.CanInteract;

    public void Initialize()
    {
        // If no camera is found here, TryGetHintAnchoredPosition looks it up again later.
        mainCamera = Camera.main;
    }

    private void Start()
    {
        // By default, Unity's FindObjectsByType excludes inactive objects.
        interactables = FindObjectsByType<Interactable>(FindObjectsSortMode.None);
        // This must run before hints are placed, because it sets hintParent and hintCanvas and may
        // build the speech bubble.
        CacheHintReferences();

        if (zKeyHint != null)
            zKeyHint.gameObject.SetActive(false);

        if (speechBubbleHint != null)
            speechBubbleHint.gameObject.SetActive(false);
    }

    private void Update()
    {
        FindTarget();

        // Because || short-circuits, the mobile press is consumed only on frames when Z was not
        // pressed.
        bool interactPressed = Input.GetKeyDown(KeyCode.Z) || MobileInputBridge.ConsumeInteractPressed();
        if (HasInteractableTarget && interactPressed)
            currentTarget.OnInteract();
    }

    /// <summary>
    /// LateUpdate runs after every Update this frame, so the hint follows positions after movement.
    /// </summary>
    private void LateUpdate()
    {
        UpdateHint();
    }

    private void FindTarget()
    {
        Vector2 playerPos = MonoSingleton<BurgerController>.I.transform.position;
        Interactable nearest = null;
        float nearestDist = float.MaxValue;

        foreach (var interactable in interactables)
        {
            // Targets are selected by CanShowHint, not CanInteract. A nearer locked gate therefore
            // wins over a farther usable interactable.
            if (interactable == null || !interactable.CanShowHint) continue;

            float dist = Vector2.Distance(playerPos, interactable.transform.position);
            if (dist > interactionRange) continue;

            // The comparison is strict, so on a tie the earlier entry in the array is kept.
            if (dist < nearestDist)
            {
                nearestDist = dist;
                nearest = interactable;
            }
        }

        currentTarget = nearest;
    }

    private void UpdateHint()
    {
        bool usesSpeechBubble = currentTarget != null && currentTarget.HintType == InteractionHintType.SpeechBubble;

        // Both hints hide when there is no target, no hint parent, no camera, or the point is
        // behind the camera.
        if (currentTarget == null || !TryGetHintAnchoredPosition(currentTarget, usesSpeechBubble, out Vector2 hintPos))
        {
            SetHintActive(zKeyHint, false);
            SetHintActive(speechBubbleHint, false);
            return;
        }

        SetHintActive(zKeyHint, !usesSpeechBubble);
        SetHintActive(speechBubbleHint, usesSpeechBubble);

        RectTransform activeHint = usesSpeechBubble ? speechBubbleHint : zKeyHint;
        if (activeHint != null)
            activeHint.anchoredPosition = hintPos;

        // Only the speech bubble shows text; the key hint ignores HintText.
        if (usesSpeechBubble && speechBubbleText != null)
            speechBubbleText.text = currentTarget.HintText;
    }

    private void CacheHintReferences()
    {
        // The parent and canvas come from whichever hint exists, preferring the key hint. A
        // generated speech bubble is placed under that same parent.
        RectTransform anyHint = zKeyHint != null ? zKeyHint : speechBubbleHint;
        if (anyHint == null)
            return;

        hintCanvas = anyHint.GetComponentInParent<Canvas>();
        hintParent = anyHint.parent as RectTransform;
        EnsureSpeechBubbleHint();
    }

    private void SetHintActive(RectTransform hint, bool isActive)
    {
        if (hint != null)
            hint.gameObject.SetActive(isActive);
    }

    private void EnsureSpeechBubbleHint()
    {
        // A bubble is built only when none was assigned and a parent exists. For example,
        // assigning only the key hint yields a generated 72x32 translucent white bubble beside it.
        if (speechBubbleHint != null || hintParent == null)
            return;

        GameObject bubbleObject = new GameObject(
            "Collectable Speech Bubble",
            typeof(RectTransform),
            typeof(CanvasRenderer),
            typeof(Image));
        speechBubbleHint = bubbleObject.GetComponent<RectTransform>();
        speechBubbleHint.SetParent(hintParent, false);
        speechBubbleHint.sizeDelta = new Vector2(72f, 32f);

        Image background = bubbleObject.GetComponent<Image>();
        background.color = new Color(1f, 1f, 1f, 0.92f);

        GameObject tailObject = new GameObject("Tail", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
        RectTransform tail = tailObject.GetComponent<RectTransform>();
        tail.SetParent(speechBubbleHint, false);
        tail.anchorMin = new Vector2(0.5f, 0f);
        tail.anchorMax = new Vector2(0.5f, 0f);
        tail.pivot = new Vector2(0.5f, 0.5f);
        tail.anchoredPosition = new Vector2(0f, -5f);
        tail.sizeDelta = new Vector2(10f, 10f);
        // A 10x10 square centred 5 units below the bubble's bottom edge, rotated 45 degrees. Most
        // of the resulting diamond sits below the bubble and points down as a tail.
        tail.localRotation = Quaternion.Euler(0f, 0f, 45f);
        tailObject.GetComponent<Image>().color = background.color;

        GameObject textObject = new GameObject("Text", typeof(RectTransform), typeof(CanvasRenderer), typeof(TextMeshProUGUI));
        RectTransform textRect = textObject.GetComponent<RectTransform>();
        textRect.SetParent(speechBubbleHint, false);
        textRect.anchorMin = Vector2.zero;
        textRect.anchorMax = Vector2.one;
        // The text fills the bubble, inset by 6 units horizontally and 2 vertically.
        textRect.offsetMin = new Vector2(6f, 2f);
        textRect.offsetMax = new Vector2(-6f, -2f);

        speechBubbleText = textObject.GetComponent<TextMeshProUGUI>();
        speechBubbleText.alignment = TextAlignmentOptions.Center;
        speechBubbleText.color = Color.black;
        speechBubbleText.fontSize = 16f;
        speechBubbleText.text = string.Empty;
    }

    private bool TryGetHintAnchoredPosition(Interactable target, bool useSpeechBubbleOffset, out Vector2 anchoredPosition)
    {
        anchoredPosition = Vector2.zero;
        if (target == null || hintParent == null)
            return false;

        if (mainCamera == null)
            mainCamera = Camera.main;

        if (mainCamera == null)
            return false;

        Vector3 worldOffset = useSpeechBubbleOffset ? speechBubbleWorldOffset : zKeyWorldOffset;
        Vector3 fixedWorldPosition = target.transform.position + worldOffset;
        Vector3 screenPosition = mainCamera.WorldToScreenPoint(fixedWorldPosition);

        // A negative z means the point is behind the camera, where the screen coordinates are
        // meaningless.
        if (screenPosition.z < 0f)
            return false;

        // For example, on a 1920-wide screen with padding 24, x stays within 24..1896, so an
        // off-screen target's hint sticks to the edge.
        screenPosition.x = Mathf.Clamp(screenPosition.x, screenPadding.x, Screen.width - screenPadding.x);
        screenPosition.y = Mathf.Clamp(screenPosition.y, screenPadding.y, Screen.height - screenPadding.y);

        Camera canvasCamera = GetCanvasCamera();
        return RectTransformUtility.ScreenPointToLocalPointInRectangle(
            hintParent,
            screenPosition,
            canvasCamera,
            out anchoredPosition);
    }

    private Camera GetCanvasCamera()
    {
        if (hintCanvas == null)
            return null;

        // Overlay canvases need a null camera for this conversion. Other render modes use the
        // canvas camera, falling back to the main camera.
        return hintCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null :
            hintCanvas.worldCamera != null ? hintCanvas.worldCamera :
            mainCamera;
    }
}

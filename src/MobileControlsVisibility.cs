/*
 * On platforms that are neither mobile nor touch-capable, clears all MobileInputBridge state and
 * deactivates this controls object in Awake.
 */
using UnityEngine;

public class MobileControlsVisibility : MonoBehaviour
{
    [SerializeField] private bool forceVisibleInEditor;

    private void Awake()
    {
        if (ShouldShowControls())
        {
            return;
        }

        MobileInputBridge.ResetAll();
        gameObject.SetActive(false);
    }

    private bool ShouldShowControls()
    {
        return Application.isMobilePlatform || Input.touchSupported;
    }
}

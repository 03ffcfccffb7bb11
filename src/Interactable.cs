/*
 * Base class for anything InteractionSystem can target. By default the hint shows only while
 * interactable, uses the key style and has empty text.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    public abstract bool CanInteract { get; }
    public abstract void OnInteract();

    public virtual bool CanShowHint => CanInteract;
    public virtual InteractionHintType HintType => InteractionHintType.Key;
    public virtual string HintText => string.Empty;
}

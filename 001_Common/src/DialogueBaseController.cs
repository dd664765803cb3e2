/*
 * Base type for dialogue sources, advanced with Continue and finished with Complete.
 */
using UnityEngine;

public abstract class DialogueBaseController : MonoBehaviour
{
    public abstract void Continue();
    public abstract void Complete();
}

/*
 * Base MonoBehaviour type for objects that take a ServerResponse callback.
 */
using UnityEngine;
public abstract class IResponseHandler : MonoBehaviour
{
    public abstract void HandleResponse(ServerResponse response);
}

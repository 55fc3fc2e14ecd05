/*
 * Base for network handlers that lanroLia_NetworkManager notifies of joins, leaves, leader changes
 * and server start.
 */
using UnityEngine;

public abstract class lanroLia_NetworkFunction : MonoBehaviour
{
    public abstract void playerConnected(string id);
    public abstract void PlayerDisconnected(string id);
    
    public abstract void OnLeaderChanged(string old, string leader);
    public abstract void serverStarted(); 
    
}

/*
 * Eases this transform toward a position and rotation received from the network. Setting either
 * property marks that channel active and, on first use, starts one endless coroutine. The
 * coroutine lerps by the smoothing fraction every 0.01 seconds, so the remaining gap shrinks
 * geometrically.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_NetworkSmoothing : MonoBehaviour
{
    private Vector3 goalPosition;
    private Quaternion goalRotation;
    public float smoothing = 0.5f;
    public float treshold = 0.001f; 
    Vector3 velocity = Vector3.zero;
    bool activePosition = false;
    bool activeRotation = false;

    bool isRunning = false;

    public Vector3 Position
    {
        get
        {
            return goalPosition;
        }
        set
        {
            activePosition = true;
            goalPosition = value;
            if(!isRunning)
            {
                isRunning = true;
                StartCoroutine("syncSpectatorMode");
            }
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return goalRotation;
        }
        set
        {
            activeRotation = true;
            goalRotation = value;
            if (!isRunning)
            {
                isRunning = true;
                StartCoroutine("syncSpectatorMode");
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // Replaces the inspector value with the configured interpolation fraction.
        smoothing = lanroLia_XML.networkInterpolation;
    }

    // Update is called once per frame
    void Update()
    {
   }

    System.Collections.IEnumerator syncSpectatorMode()
    {
        while (true)
        { 
            // Example: smoothing 0.5 halves the remaining distance each step, so a gap of 8 units
            // becomes 4, then 2.
            if (activePosition)
                transform.position = Vector3.Lerp(transform.position, goalPosition, smoothing);

            if (activeRotation)
                transform.rotation = Quaternion.Lerp(transform.rotation, goalRotation, smoothing);

            yield return new WaitForSeconds(0.01f);
        }
    }
}

/*
 * Drags the list vertically with pointer swipes and lets it coast after release. OnBeginSwipe
 * records the pointer's start Y and the list's position. OnMove and OnEndSwipe place the list at
 * that position minus the pointer travel, and OnEndSwipe then starts DoMomentum, which keeps
 * moving the list until the momentum has decayed. The handlers take BaseEventData and read it as
 * PointerEventData, and each position change raises OnSwipeMoved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class lanroLia_CustomScroll : MonoBehaviour {

    public UnityEngine.Events.UnityEvent OnSwipeStart;
    public UnityEngine.Events.UnityEvent OnSwipeMoved;

    private float swipeDistancePixels;
    private float startPointY, lastPointY;
    private float momentum;
    private Vector3 startPosition = Vector3.zero;

    public GameObject list;

    public float deacceleration = 0.01f;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnBeginSwipe(BaseEventData data)
    {
        if (this.enabled)
        {
            PointerEventData p = data as PointerEventData;
            startPointY = p.position.y;
            lastPointY = startPointY;
            startPosition = list.transform.position;

            Debug.Log("Begin Swipe: " + p.position.y);
            // Stops any coasting left from the previous swipe so it does not fight the new drag;
            // stopping by name works because DoMomentum is started by name.
            StopCoroutine("DoMomentum");

            OnSwipeStart.Invoke();

            OnSwipeMoved.Invoke();
        }
    }

    public void OnEndSwipe(BaseEventData data)
    {
        if (this.enabled)
        {
            PointerEventData p = data as PointerEventData;
            Debug.Log("End Swipe: " + p.position.y);
            float endPointY = p.position.y;
            // A pointer moving up gives a negative distance, which lifts the list, e.g. start 100
            // and end 160 give -60, so the list ends 60 units higher than at the start.
            float distance = startPointY - endPointY;
            list.transform.position = startPosition - new Vector3(0, distance, 0);
            // Momentum comes from the whole drag, not from the release speed: a drag of -60 starts
            // the coast at -180 units per second.
            momentum = distance * 3;

            OnSwipeMoved.Invoke();
            StartCoroutine("DoMomentum");
        }
    }

    public void OnMove(BaseEventData data)
    {
        if (this.enabled)
        {
            PointerEventData p = data as PointerEventData;
            lastPointY = p.position.y;
            float distance = startPointY - lastPointY;
            list.transform.position = startPosition - new Vector3(0, distance, 0);

            OnSwipeMoved.Invoke();
        }
    }

    IEnumerator DoMomentum()
    {
        // Each frame momentum moves toward zero by deacceleration, e.g. 180 at 0.01 lasts about
        // 18000 frames. The loop stops once the magnitude is no larger than deacceleration, and
        // momentum is then zeroed.
        while (Mathf.Abs(momentum) > deacceleration)
        {
            yield return new WaitForEndOfFrame();

            list.transform.position -= new Vector3(0, (float)momentum * Time.deltaTime, 0);

            momentum += deacceleration * (momentum > 0 ? -1 : 1);

            OnSwipeMoved.Invoke();
        }
        momentum = 0;
    }
}

/*
 * Keeps a capsule collider standing under a tracked head. Every physics step, it stretches the
 * capsule from its base up to the head's height and centres it halfway up.
 */
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    //-------------------------------------------------------------------------
    [RequireComponent( typeof( CapsuleCollider ) )]
    public class BodyCollider : MonoBehaviour
    {
        public Transform head;

        private CapsuleCollider capsuleCollider;


        //-------------------------------------------------
        void Awake()
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }


        //-------------------------------------------------
        void FixedUpdate()
        {
            float headHeight = Vector3.Dot( head.localPosition, Vector3.up );
            // The height is never below the radius, so a head at or below zero height still gives
            // a valid capsule.
            capsuleCollider.height = Mathf.Max( capsuleCollider.radius, headHeight );

            // For example, with the head at y = 1.7, the height is 1.7 and the collider sits 0.85
            // below the head, halfway up.
            transform.localPosition = head.localPosition - 0.5f * headHeight * Vector3.up;
        }
    }
}

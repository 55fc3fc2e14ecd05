/*
 * Keeps a pointer sprite facing the origin and, when userControlled, turns it toward a target.
 * Update picks the target: the leader's pointer for followers, otherwise the guided-tour hotspot,
 * with customSpot overriding both. It then swaps between mNormal and mPointer when a target
 * appears or disappears and computes a yaw into vector. LateUpdate applies that yaw after Update's
 * LookAt has reset the orientation.
 */
using UnityEngine;

public class lanroLia_ReddotBehavior : MonoBehaviour, lanroLia_OnLocationChangeListener, lanroLia_iCustomTextureReceiver {
    private Vector3 vector;

    public bool userControlled;

    public Vector3 offset = Vector3.zero;

    public Texture2D mPointer;
    public Texture2D mNormal;

    private bool normaltextureIsSet = false;

    private bool lastWasTourEnabled;

    public float goodAngle = 45;

    private lanroLia_NetworkPlayerManager playerManager;
    private lanroLia_NetToolReddot redDot;

    private lanroLia_HotspotFactory hFactory;

    private Transform tourHotspot;
    public Transform customSpot;

    private GameObject dummy;

    private void Awake() {
        hFactory = FindObjectOfType<lanroLia_HotspotFactory>();
    }

    // Use this for initialization
    private void Start() {
        float scale = lanroLia_XML.laserpointerSize;
        transform.localScale = new Vector3(scale, scale, scale);

        if (userControlled) {
            playerManager = FindObjectOfType<lanroLia_NetworkPlayerManager>();
            redDot = FindObjectOfType<lanroLia_NetToolReddot>();

            tourHotspot = hFactory.getTourHotspot();
            Debug.Log("Tour Hotspot Search: " + tourHotspot);

            //change listener:
            lanroLia_SceneManager.Instance.AddOnLocationChangeListener(this);
        }
    }

    private void OnEnable() {
    }

    // Update is called once per frame
    private void Update() {
        // Resetting the orientation every frame keeps the LateUpdate rotation from accumulating.
        transform.LookAt(Vector3.zero);
        transform.Rotate(90, 0, 0, Space.Self);

        if (!userControlled) {
            return;
        }

        if (dummy == null) {
            dummy = new GameObject();
            dummy.transform.parent = FindObjectOfType<lanroLia_CameraManager>().getCurrentCamera().transform;
            dummy.name = "PositionDummy";
        }

        float angle = 0;

        Transform getActivePointer = redDot.getDotInstance(playerManager.LeaderId);

        Transform usePosition = null;

        // The leader's pointer is used only by followers at the same location, and only when it
        // lies more than goodAngle degrees away.
        if (!playerManager.IsLeader && getActivePointer != null && redDot.sameLocationAs(playerManager.LeaderId) && Mathf.Abs(calculateAnlge(transform.position, getActivePointer.position)) > goodAngle) {
            usePosition = getActivePointer;
        } else if (playerManager.IsLeader || getActivePointer == null) {
            if (lanroLia_XML.showGuidedTourArrow && tourHotspot != null && Mathf.Abs(calculateAnlge(transform.position, tourHotspot.position)) > goodAngle) {
                usePosition = tourHotspot;
            }
        }

        if (customSpot != null) {
            usePosition = customSpot;
        }


        if (usePosition == null) {

            // The texture is swapped only on the change from having a target to having none, and
            // the color read beforehand is written back after the swap.
            if (!normaltextureIsSet) {
                Color lastColor = this.GetComponent<Renderer>().material.color;
                this.GetComponent<Renderer>().material.mainTexture = mNormal;
                this.GetComponent<Renderer>().material.color = lastColor;
                normaltextureIsSet = true;
                vector = Vector3.zero;
            }
        } else {
            // customSpawnedTrigger forces one swap even when the pointer texture is already set,
            // and is cleared here.
            if (normaltextureIsSet || redDot.customSpawnedTrigger) {
                Color lastColor = this.GetComponent<Renderer>().material.color;
                this.GetComponent<Renderer>().material.mainTexture = mPointer;
                this.GetComponent<Renderer>().material.color = lastColor;
                redDot.customSpawnedTrigger = false;
                normaltextureIsSet = false;
            }

            Vector3 target = new Vector3();

            Vector3 posit = usePosition.position;
            float distance = Vector3.Distance(Vector3.zero, usePosition.position);
            // Scales the target onto a sphere of radius 26 around the origin: (0, 0, 52) has
            // distance 52, so multiply is 0.5 and the point becomes (0, 0, 26).
            float multiply = 26 / distance;

            posit *= multiply;

            target = posit;

            dummy.transform.position = target;
            // Negating the local position mirrors the target through the camera the dummy is
            // parented to.
            Vector3 dummypos = -dummy.transform.localPosition;
            dummy.transform.localPosition = dummypos;

            float math1 = calculateAngleVert(transform.position, target);
            float math2 = calculateAngleHorz(transform.position, target);

            float sphereMax = 90;
            // Since sphereMax is 90, useVert comes from the distance test alone: it is true when
            // the dot is nearer the target than the target's mirror image.
            bool useVert = Mathf.Abs(Vector3.Distance(transform.position, target)) < Mathf.Abs(Vector3.Distance(transform.position, dummy.transform.position)) || sphereMax > 155 || sphereMax < 22;

            Debug.DrawLine(Vector3.zero, transform.position, Color.red);
            Debug.DrawLine(Vector3.zero, target, Color.green);
            Debug.DrawLine(Vector3.zero, dummy.transform.position, Color.blue);

            Vector2 xx = new Vector2(sphereMax > 155 || sphereMax < 22 ? 0 : math2, useVert ? math1 : 0);


            // The reference axis flips with the sign of math1, and 180 is added when math1 is
            // negative, so the yaw falls between 0 and 360 degrees.
            angle = Vector2.Angle(Vector2.right * (math1 < 0 ? 1 : -1), xx);
            angle += (math1 < 0 ? 180 : 0);

            vector = new Vector3(0, angle, 0);
        }
    }

    /// <summary>
    /// Flattens both points to y = 0, giving a signed angle in the horizontal plane.
    /// </summary>
    public float calculateAngleHorz(Vector3 v1, Vector3 v2) {
        v1.y = 0;
        v2.y = 0;

        return calculateAnlge(v1, v2);
    }

    public float calculateAngleVert(Vector3 v1, Vector3 v2) {
        // With x set to 0 and z to 10 on both, the dot product in calculateAnlge is 0 and
        // Mathf.Sign returns 1, so the sign comes only from comparing the y values.
        v1.z = 10;
        v2.z = 10;

        v1.x = 0;
        v2.x = 0;

        return calculateAnlge(v1, v2) * (v1.y > v2.y ? -1 : 1);
    }

    /// <summary>
    /// Unsigned angle, signed by which side of the plane through up and v1 the vector v2 lies on:
    /// with v1 at (0, 0, 1), v2 at (1, 0, 0) gives 90 and (-1, 0, 0) gives -90.
    /// </summary>
    public float calculateAnlge(Vector3 v1, Vector3 v2) {
        Vector3 from = v1;

        Vector3 right = Vector3.Cross(Vector3.up, from);
        Vector3 to = v2;

        float angle = Vector3.Angle(to, from);

        float sign = Mathf.Sign(Vector3.Dot(to, right));
        return sign * angle;
    }

    private void LateUpdate() {
        if (userControlled) {
            transform.Rotate(vector);
        }
    }

    public void OnBeforeLocationChange() {
    }

    public void OnLocationChanged() {
        tourHotspot = hFactory.getTourHotspot(); //nee d to do here so that dotinstance is updated if player has guided tour data
    }

    /// <summary>
    /// allSprites needs at least two entries: index 0 becomes mNormal and index 1 becomes mPointer,
    /// and the material picks them up at its next texture swap.
    /// </summary>
    public void setCustomSprites(Sprite[] allSprites) {
        mNormal = allSprites[0].texture;
        mPointer = allSprites[1].texture;
    }
}

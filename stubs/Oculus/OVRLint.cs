// Stand-in for the Oculus Integration (OVRLint, the editor's project checker): the fix-action
// delegate that its records carry.
public delegate void FixMethodDelegate(UnityEngine.Object obj, bool isLastInSet, int selectedIndex);

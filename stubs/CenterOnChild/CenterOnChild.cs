// Stand-in for the CenterOnChild scroll-snapping plug-in script: it snaps a ScrollRect's content to
// the nearest child after a drag. Nothing is drawn or scrolled here, so Init has nothing to set up.
using UnityEngine;

public class CenterOnChild : MonoBehaviour
{
    /// <summary>Called once the scroll content's children exist.</summary>
    public void Init()
    {
    }
}

/// <summary>
/// Puts this object's trail renderer into the MIDDLEGROUND sorting layer at order 2 when it starts.
/// </summary>
public class TrailFixer : UnityEngine.MonoBehaviour {
    public TrailFixer() {}
    void Start() {
        UnityEngine.TrailRenderer r = this.GetComponent<UnityEngine.TrailRenderer>();
        r.sortingLayerName = "MIDDLEGROUND";
        r.sortingOrder = 2;
    }
}

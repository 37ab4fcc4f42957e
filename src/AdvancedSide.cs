/// <summary>
/// Drags an object along its own vertical axis with a pan gesture and eases it toward the dragged
/// target each frame. Start records the resting position and a far limit and then hooks the pan
/// gesture. OnStateChanged moves targetPosition within those two limits, and Update lerps the local
/// position toward it. It needs a Collider2D, a PanGesture and a parent transform on the same
/// object.
/// </summary>
public class AdvancedSide : UnityEngine.MonoBehaviour {
    public AdvancedSide() {}
    private UnityEngine.Vector3 startPosition, finalPosition, maxSize;
    private UnityEngine.Vector3 targetPosition;
    public float speed = 10f;
    void Start() {
        startPosition = targetPosition = transform.localPosition;
        finalPosition = new UnityEngine.Vector3();
        finalPosition.x = transform.localPosition.x;
        // The far limit's height is the world-space bounds height minus twice the top edge; for
        // example, a height of 4 with the top at 3 gives -2. The limit's z stays 0.
        finalPosition.y = GetComponent<UnityEngine.Collider2D>().bounds.size.y - GetComponent<UnityEngine.Collider2D>().bounds.max.y * 2f;
        GetComponent<TouchScript.Gestures.PanGesture>().StateChanged += OnStateChanged;
    }
    void Update() {
        // With speed 10 at 60 fps, step is about 0.17, so each frame covers about a sixth of the
        // remaining gap. Vector3.Lerp clamps t at 1.
        float step = speed * UnityEngine.Time.deltaTime;
        transform.localPosition = UnityEngine.Vector3.Lerp(transform.localPosition, targetPosition, step);
    }
    private void OnStateChanged(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e) {
        switch (e.State) {
            case TouchScript.Gestures.Gesture.GestureState.Began:
            case TouchScript.Gestures.Gesture.GestureState.Changed:
                var gesture = sender as TouchScript.Gestures.PanGesture;
                // Keeps only the drag's component along the object's local Y. The next line maps
                // it from local space into parent space, which is the space localPosition uses.
                var delta = new UnityEngine.Vector3(0,
                transform.InverseTransformDirection(gesture.WorldDeltaPosition).y , 0);
                targetPosition += transform.parent.InverseTransformDirection(transform.TransformDirection(delta));
                // Both offsets are measured along the object's local Y. A target below the start
                // snaps back to the start, and one beyond the far limit snaps to the limit.
                if (transform.InverseTransformDirection(transform.parent.TransformDirection(targetPosition - startPosition)).y < 0) {
                    targetPosition = startPosition;
                }
                else if (transform.InverseTransformDirection(transform.parent.TransformDirection(finalPosition - targetPosition)).y < 0) {
                    targetPosition = finalPosition;
                }
                break;
        }
    }
}

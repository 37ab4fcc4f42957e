/*
 * Base drag handler for a horizontal ScrollRect. It records the content position when a drag
 * starts and ends, and tracks the normalized scroll position during the drag. Subclasses can build
 * on this through the virtual handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollController : MonoBehaviour, IEventSystemHandler, IEndDragHandler, IDragHandler, IBeginDragHandler {
    protected ScrollRect scroll;
    
    protected float NormalizedX { get; set; }
    
    private float contentExtendX;
    
    protected RectTransform content;
    
    private float lastX;
    private float clampMovementX = 0.015f;

    void Awake () {
        scroll = GetComponent<ScrollRect>();
        content = scroll.content;
        // Half of the content's overflow past the viewport, measured once in Awake. Content 1200
        // wide in an 800 wide viewport gives 200.
        contentExtendX = (content.rect.width - scroll.GetComponent<RectTransform>().rect.width) / 2f;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        lastX = content.localPosition.x;
    }

    public virtual void OnDrag (PointerEventData eventData) {
        NormalizedX = scroll.horizontalNormalizedPosition;
    }

    public virtual void OnEndDrag (PointerEventData eventData) {
        lastX = content.position.x;
    }
}

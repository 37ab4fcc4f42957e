/// <summary>
/// Base for menu screens: opening activates the object, and closing is an overridable coroutine
/// that yields once here.
/// </summary>
public class MenuScreen : UnityEngine.MonoBehaviour {
    public MenuScreen() {}
    [UnityEngine.SerializeField]
    protected ScreensManager screensManager;
    public virtual void OpenMenu() {
        this.gameObject.SetActive(true);
    }
    public virtual System.Collections.IEnumerator CloseMenu() {
        yield
        return null;
    }
}

/*
 * Returns the first registered pop-up whose exact runtime type is T, or null. Subclasses of T
 * never match, because the check uses GetType equality.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class PopUpsManager : MonoBehaviour
{
    [SerializeField]
    PopUp[] instances;

    public T FindPopUp<T>() where T : PopUp
    {
        foreach (var item in instances)
        {
            if (item.GetType() == typeof(T))
            {
                return item as T;
            }
        }

        return null;
    }
}

/*
 * Shop popup screen that also plays an SfxManager sound each time it is enabled.
 */
using RALBEDOR;
using UnityEngine;

public class NoMoneyScreen : ShopPopupScreen
{
    protected override void OnEnable()
    {
        base.OnEnable();
        Singleton<SfxManager>.Instance.Play(1);
    }
}

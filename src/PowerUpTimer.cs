/*
 * Drains the power-up gauge: a bonus bar for upgrade time empties first, then the main bar for
 * base time, and the gauge's parent hides itself once base time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTimer : MonoBehaviour {

    [HideInInspector]
    public PowerUpType powerUp;
    [HideInInspector]
    public PowerUpLevel puUpgrade;

    private float borderTimer;
    private float totalBorderTime;
    private float extraTimer;

    [SerializeField]
    private Image defaultGauge, extraGauge;

    /// <summary>
    /// Reads powerUp and puUpgrade, so both must be set before enabling, as SetupTimer does. The
    /// bonus bar starts at 0.167 per upgrade level, e.g. level 3 fills 0.501.
    /// </summary>
    private void OnEnable() {
        borderTimer = powerUp.baseDuration;
        totalBorderTime = borderTimer;
        extraTimer = powerUp.upgradeDuration * puUpgrade.upgradeLevel;
        defaultGauge.fillAmount = 1f;
        extraGauge.fillAmount = 0.167f * puUpgrade.upgradeLevel;
    }

    /// <summary>
    /// Counts in frame time, separately from the controller's physics-step timers.
    /// </summary>
    void Update() {
        if (borderTimer > 0f) {
            extraTimer -= Time.deltaTime;
            if (extraTimer <= 0f) {
                borderTimer -= Time.deltaTime;
            }
            extraGauge.fillAmount = Mathf.Lerp(0f, 0.167f * puUpgrade.upgradeLevel, extraTimer / (powerUp.upgradeDuration * puUpgrade.upgradeLevel));
            defaultGauge.fillAmount = borderTimer / totalBorderTime;
        } else {
            transform.parent.gameObject.SetActive(false);    
        }
    }
}

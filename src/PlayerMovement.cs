/*
 * Steers the player sideways from touch or accelerometer input, moves this component's own object
 * vertically to trail above the player, and wraps the player across the screen edges. Each physics
 * step acts only while the player is airborne and not frozen. Steering also needs canControl,
 * while the trailing continues without it. The wrap check runs in a coroutine every 0.5 s from
 * Start until OnDestroy clears its flag.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour {

    [SerializeField]
    private PlayerController player;
    private float maxAccel = 18f;
    private float horizontalAccel;

    [SerializeField]
    public Collider2D screenCollider;

    private bool checkWarp;

    /// <summary>
    /// Fetched from the player on first use and cached; the setter can replace it.
    /// </summary>
    private Rigidbody2D playerRigidbody;
    public Rigidbody2D PlayerRigidbody {
        get {
            if (playerRigidbody == null) {
                playerRigidbody = player.gameObject.GetComponent<Rigidbody2D>();
            }
            return playerRigidbody;
        }
        set { playerRigidbody = value; }
    }

    private Renderer playerRenderer;
    public Renderer PlayerRenderer
    {
        get
        {
            if (playerRenderer == null)
            {
                playerRenderer = player.GetComponent<Renderer>();
            }
            return playerRenderer;
        }
        set { playerRenderer = value; }
    }

    void Start() {
        StartCoroutine(CheckForWarp());
    }

    void FixedUpdate() {
        if (!player.IsGrounded) {

            if (!player.frozen) {
                if (player.canControl) {
                    PlayerHorizontalMovement();
                }
                CameraDamping();
            }
        }
    }

    /// <summary>
    /// The target is the player's y, plus the screen collider's half height over 3.2, plus a tenth
    /// of the rising speed. The step cap depends on distance and boost. While the player is less
    /// than 1.7 units above this object, the cap is 2 when boosting or 0.24 + speed × 0.001
    /// otherwise; farther ahead it is 1 or 0.325 + speed × 0.001. E.g. at speed 20 a normal step
    /// moves at most 0.26 or 0.345 units.
    /// </summary>
    void CameraDamping() {
        var curPos = transform.position;
        if (player.transform.position.y - curPos.y < 1.7f) {
            if (player.boosting) {
                curPos.y = Mathf.MoveTowards(curPos.y, player.transform.position.y + screenCollider.bounds.extents.y / 3.2f + PlayerRigidbody.velocity.y / 10f, 2f);
            } else {
                curPos.y = Mathf.MoveTowards(curPos.y, player.transform.position.y + screenCollider.bounds.extents.y / 3.2f + PlayerRigidbody.velocity.y / 10f, 0.24f + PlayerRigidbody.velocity.y * 0.001f);   
            }
        } else {
            if (player.boosting) {
                curPos.y = Mathf.MoveTowards(curPos.y, player.transform.position.y + screenCollider.bounds.extents.y / 3.2f + PlayerRigidbody.velocity.y / 10f, 1f);    
            } else {
                curPos.y = Mathf.MoveTowards(curPos.y, player.transform.position.y + screenCollider.bounds.extents.y / 3.2f + PlayerRigidbody.velocity.y / 10f, 0.325f + PlayerRigidbody.velocity.y * 0.001f);
            }
        }
        
        transform.position = curPos;
    }

    /// <summary>
    /// With touch input, the last touch steers right on the right half of the screen and left
    /// otherwise, adding 0.8 per step, so the 18 cap is reached after 23 steps. Without touches it
    /// eases back to 0 by 2 per step. With the accelerometer, tilts beyond ±0.06 set acceleration
    /// to 20 × (sensitivity + 1) × tilt, e.g. sensitivity 1 and tilt 0.3 give 12; smaller tilts
    /// ease back by 3 per step.
    /// </summary>
    private void PlayerHorizontalMovement() {
        if (ApplicationModel.SaveData.UsingTouchInput) {
            if (Input.touches.Length > 0) {
                var touch = Input.touches[Input.touches.Length - 1];
                if (touch.position.x > Screen.width / 2) {
                    horizontalAccel += 0.8f;
                    player.horizontal = 1;
                } else {
                    horizontalAccel -= 0.8f;
                    player.horizontal = -1;
                }
            } else {
                player.horizontal = 0;
                horizontalAccel = Mathf.MoveTowards(horizontalAccel, 0f, 2f);
            }
        } else { //Using device accelerometer
            if (Input.acceleration.x < -0.06f || Input.acceleration.x > 0.06f) {
                horizontalAccel = 20f * (ApplicationModel.SaveData.AccelerometerSensitivity + 1) * Input.acceleration.x;
                player.horizontal = Input.acceleration.x;
            } else {
                player.horizontal = 0;
                horizontalAccel = Mathf.MoveTowards(horizontalAccel, 0f, 3f);
            }
        }

        // Balloon boosts limit steering to ±6 instead of ±18. The result shifts x by a hundredth
        // per step, so at most 0.18 units.
        if (!player.restrainLimit) {
            horizontalAccel = Mathf.Clamp(horizontalAccel, -maxAccel, maxAccel);    
        } else {
            horizontalAccel = Mathf.Clamp(horizontalAccel, -maxAccel / 3f, maxAccel / 3f);
        }
        
        var pos = player.transform.position;
        pos.x += horizontalAccel / 100f;
        player.transform.position = pos;
    }

    /// <summary>
    /// Wraps once the player is more than 1 unit plus half its width past either screen edge,
    /// placing it the same margin beyond the opposite edge so it does not wrap straight back.
    /// Checked every 0.5 s, so the player can stay off screen for up to that long.
    /// </summary>
    private IEnumerator CheckForWarp() {
        checkWarp = true;
        while (checkWarp) {
            if (player.transform.position.x > screenCollider.bounds.max.x + 1f + PlayerRenderer.bounds.extents.x) {
                var pos = player.transform.position;
                pos.x = screenCollider.bounds.min.x - 1f - PlayerRenderer.bounds.extents.x;
                player.transform.position = pos;
            } else if (player.transform.position.x < screenCollider.bounds.min.x - 1f - PlayerRenderer.bounds.extents.x) {
                var pos = player.transform.position;
                pos.x = screenCollider.bounds.max.x + 1f + PlayerRenderer.bounds.extents.x;
                player.transform.position = pos;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void OnDestroy() {
        checkWarp = false;
    }
}

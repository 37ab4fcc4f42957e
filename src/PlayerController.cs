/*
 * Keeps the player character rising, spawns the selected character model, and reacts to trigger
 * contacts with enemies, coins and power-ups. Each physics step caps or forces upward speed.
 * Power-ups sit in four slots: turbo, magnet, umbrella and shield. Magnet, umbrella and shield
 * count down inside FixedUpdate, while a turbo runs as the ApplyBoost coroutine. All four share
 * the single puExtraTime bonus that SetupTimer sets and that is spent before any base duration.
 * StartGame resets the session lists and save counter and launches the player, and PlayerMovement
 * steers using horizontal, frozen, canControl, boosting and restrainLimit from here.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR.Translations;

public class PlayerController : MonoBehaviour {
        
        [HideInInspector] public bool gameStarted;


        /// <summary>
        /// Indexed by ApplicationModel.SaveData.CurrentCharacter in SetCharacter, so it needs an
        /// entry for every selectable character index.
        /// </summary>
        [SerializeField] private GameObject[] charPrefabs;

        [HideInInspector]
        public GameObject activeAnim;

        [SerializeField] private Animator jumper;
        private Animator anim;
        /// <summary>
        /// Used only for the grounded test in FixedUpdate, where its top edge and its own height
        /// set the threshold.
        /// </summary>
        [SerializeField] private BoxCollider2D jumperCollider;
        
        /// <summary>
        /// Upward speed limit: 14 after Start, 20 during the launch's first half second, 13 after
        /// it, and grown by a factor of 1.00005 per coin collected.
        /// </summary>
        public float topSpeed { get; private set; }
        public bool IsGrounded { get; set; }
        
        public bool frozen { get; set; }
        /// <summary>
        /// Set together with frozen by FreezePlayer, but HitFreeze clears it again after
        /// unfreezing. A hit player therefore falls without control until FreezePlayer(false) runs
        /// again, as SaveTurbo does. While it is false, OnTriggerEnter2D ignores every contact.
        /// </summary>
        public bool canControl { get; set; }
        public bool boosting { get; private set; }
        /// <summary>
        /// Marks a boost started by SaveTurbo rather than by a turbo pickup; ApplyBoost then plays
        /// its own particles instead of the rocket or balloon visuals.
        /// </summary>
        public bool sansaoBoost { get; private set; }
        
        /// <summary>
        /// Copied from the active turbo's boostMultiplier when ApplyBoost starts. While boosting,
        /// FixedUpdate sets rising speed to topSpeed times this, e.g. 13 with a multiplier of 2
        /// gives 26.
        /// </summary>
        private float boostMulti;
        public bool defending { get; private set; }
        public bool collidedWhileBoost { get; private set; }
        [SerializeField] private GameplayManager gameManager;
        [SerializeField] private ParticleRecycle coinPart;
        [SerializeField] private GameObject collisionPart;
        /// <summary>
        /// Upward speed given on each coin pickup and when a balloon boost ends.
        /// </summary>
        private float coinImpulse = 50f;
        private TurboType currentTurbo;
        private MagnetType currentMagnet;
        [SerializeField] private ParticleSystem magnetPart, turboPart, sansaoPart;
        private UmbrellaType currentUmbrella;
        private ShieldType currentShield;
        [SerializeField] private GameObject shieldEquip, balloonEquip;
        [SerializeField] private PowerUpTimer timerGauge;
        /// <summary>
        /// Upgrade bonus seconds for whichever timed power-up is active. SetupTimer sets it, the
        /// magnet, umbrella and shield ticks spend it before their base duration, and ApplyBoost
        /// adds it to the turbo's wait.
        /// </summary>
        private float puExtraTime;
        [SerializeField] private GameObject floorRecycler;
        [HideInInspector]
        public bool restrainLimit;
        [HideInInspector]
        public float horizontal, vertical;

        /// <summary>
        /// Unity runs this before Start, so the character model and currentAnimator exist by the
        /// time Start sets animator flags.
        /// </summary>
        private void OnEnable() {
            balloonEquip.SetActive(false);
            floorRecycler.SetActive(false);
            canPlayCoinSFX = true;
            SetCharacter();
        }

        private Animator currentAnimator;
        [HideInInspector]
        public DateTime startTime;
        /// <summary>
        /// Per-session logs filled by OnTriggerEnter2D and replaced with empty lists in StartGame.
        /// Each entry records scoreHeight and the time. Its bool is true for an enemy destroyed
        /// while shielded or boosting, and false for hits and for every power-up pickup.
        /// </summary>
        public List<EnemyEntry> enemyEntries;
        public List<PowerUpEntry> powerupEntries;

        // Use this for initialization
        void Start() {
            currentAnimator.SetBool("gameStarted", false);
            IsGrounded = canControl = true;
            frozen = false;
            boosting = false;
            sansaoBoost = false;
            // Pre-launch limit; InitiateGame raises it for the launch and then lowers it.
            topSpeed = 14f;
        }

        void FixedUpdate() {
            // Checked every physics step, so the game theme restarts whenever the shared music
            // source has gone silent.
            if (!MusicManager.Instance.GetComponent<AudioSource>().isPlaying) {
                MusicManager.Instance.Play(gameTheme, true);
                MusicManager.Instance.mainThemePlaying = true;
            }
            
            MagnetAttraction();
            Shielding();

            // The gap is measured from the jumper's top to the player collider's bottom. E.g. with
            // a jumper 1 unit tall, the player is grounded while its bottom sits less than 1 unit
            // above the jumper's top; overlap or being lower gives a negative gap, which also
            // counts.
            if (GetComponent<Collider2D>().bounds.min.y - jumperCollider.bounds.max.y < jumperCollider.size.y) {
                IsGrounded = true;
            } else {
                IsGrounded = false;
            }

            // Outside a loop, a normal climb only caps rising speed at topSpeed and leaves falls
            // untouched, while a boost forces rising speed to topSpeed × boostMulti every step.
            // gameManager.looping forces double topSpeed whether or not a boost is running.
            if (!gameManager.looping) {
                if (!boosting) {
                    if (GetComponent<Rigidbody2D>().velocity.y > topSpeed) {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, topSpeed);
                    }
                } else {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, topSpeed * boostMulti);    
                }
            } else {
                GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, topSpeed * 2f);
            }

            // Reads the velocity after the speed rules above, so the umbrella only pushes while
            // the player is still falling.
            UmbrellaHover();
            
            vertical = GetComponent<Rigidbody2D>().velocity.y;
        }

        void LateUpdate() {
            currentAnimator.SetFloat("vertical", vertical);
            AngleDamping();
        }

        /// <summary>
        /// Every branch needs canControl, so contacts during and after a hit freeze are ignored.
        /// Enemies either hurt the player or get destroyed, coins are collected, and power-ups are
        /// taken only when hasPowerUp reports none active.
        /// </summary>
        void OnTriggerEnter2D(Collider2D coll) {
            if (canControl) {
                if (coll.gameObject.tag == "Enemy") {
                    collisionPart.Spawn(transform.position);
                    SfxManager.Instance.Play(1);
                    // The player is hurt only with no shield and no boost; otherwise the else
                    // branch destroys the enemy.
                    if (currentShield == null && !boosting) {
                        // Stops all motion and drops every held power-up, so the magnet, umbrella
                        // and shield ticks switch their visuals off on the next step.
                        GetComponent<Rigidbody2D>().velocity = Vector3.zero;

                        currentTurbo = null;
                        currentUmbrella = null;
                        currentShield = null;
                        currentMagnet = null;
                        gameManager.hitEnemy++;
                        if (ApplicationModel.SaveData.UsingVibrate) {
                            Handheld.Vibrate();
                        }

                        coll.GetComponent<Enemy>().HitAnim();
                        if (coll.GetComponent<Enemy>().shocksPlayer) {
                            currentAnimator.SetTrigger("shock");
                            SfxManager.Instance.Play(13);
                        } else {
                            currentAnimator.SetTrigger("hit");
                        }
                        
                        // Freezes for 0.6 s, then releases physics but leaves control off.
                        StartCoroutine(HitFreeze());

                        enemyEntries.Add(new EnemyEntry(coll.GetComponent<Enemy>().enemyID, false, gameManager.scoreHeight, DateTime.Now));
                        
                        // Each event labels the enemy with a fall count, the current save count
                        // plus one. The three events report height delta, coins since the last
                        // launch, and whole seconds since LastLaunchTime, which the GameplaySaves
                        // setter stamps.
                        GoogleAnalyticsV3.instance.LogEvent("GAMEPLAY", "Enemy Hitted Height", gameManager.Enemies[coll.GetComponent<Enemy>().enemyID].name + " | Fall Count = " + (GameplaySaves + 1), gameManager.HeightDelta);
                        GoogleAnalyticsV3.instance.LogEvent("GAMEPLAY", "Enemy Hitted Coins", gameManager.Enemies[coll.GetComponent<Enemy>().enemyID].name + " | Fall Count = " + (GameplaySaves + 1), gameManager.CoinsSinceLastLaunch);
                        GoogleAnalyticsV3.instance.LogEvent("GAMEPLAY", "Enemy Hitted Seconds", gameManager.Enemies[coll.GetComponent<Enemy>().enemyID].name + " | Fall Count = " + (GameplaySaves + 1), (int)(DateTime.Now - LastLaunchTime).TotalSeconds);
                    } else { //On boost or shield
                        
                        // The enemy is recycled, and the session and lifetime destroy counters and
                        // the demolition achievement progress are raised.
                        enemyEntries.Add(new EnemyEntry(coll.GetComponent<Enemy>().enemyID, true, gameManager.scoreHeight, DateTime.Now));
                        
                        gameManager.RecycleEnemy(coll.gameObject);
                        gameManager.obstacleDestroyed++;
                        UpToyAchievementManager.EnemiesDestroyed++;
                        ApplicationModel.SaveData.LifetimeEnemiesDestroyed++;
                        UpToyAchievementManager.SetDemolition(ApplicationModel.SaveData.LifetimeEnemiesDestroyed);
                    }
                } else if (coll.gameObject.tag == "Coin") {
                    CollectCoin(coll);
                } else {
                    // Only one power-up at a time: a pickup touched while a boost, magnet, shield
                    // or umbrella is active is left in place and not recycled.
                    if (!hasPowerUp()) { 
                        if (coll.gameObject.tag == "Magnet") {
                            if (!boosting) {
                                if (currentMagnet != null) {
                                    currentMagnet = null;
                                }
                                
                                currentMagnet = coll.GetComponent<MagnetPowerup>().thisMagnet;
                                
                                // Power-up entries use these ids: 0 rocket, 1 magnet, 2 umbrella,
                                // 3 shield, 4 balloon.
                                powerupEntries.Add(new PowerUpEntry(1, false,  gameManager.scoreHeight, DateTime.Now));
                                
                                // Character index 1 gets 4 extra base seconds on magnets; indexes
                                // 0, 3 and 2 get the same bonus for rocket, balloon and umbrella
                                // below.
                                if (ApplicationModel.SaveData.CurrentCharacter == 1) {
                                    currentMagnet.baseDuration = coll.GetComponent<MagnetPowerup>().thisMagnet.baseDuration + 4f;
                                }
                                // Called after the duration change so the gauge starts from the
                                // extended base time.
                                SetupTimer(currentMagnet);
                                
                                coll.gameObject.Recycle();
                                SfxManager.Instance.Play(5);
                                ShowMotivationalText();
                                UpToyAchievementManager.gotMagnet = true;
                                UpToyAchievementManager.CheckForCollector();
                            }
                        } else if (coll.gameObject.tag == "Turbo") {
                            if (!boosting) {
                                if (currentTurbo != null) {
                                    currentTurbo = null;
                                }
                                currentTurbo = coll.GetComponent<TurboPowerup>().thisTurbo;

                                // Rockets and balloons each get their own sound, bonus and log
                                // entry. A turbo of any other kind still boosts through ApplyBoost
                                // but is not logged.
                                if (currentTurbo.turboKind == TurboKinds.Rocket) {
                                    SfxManager.Instance.Play(3);
                                    
                                    if (ApplicationModel.SaveData.CurrentCharacter == 0) {
                                        currentTurbo.baseDuration = coll.GetComponent<TurboPowerup>().thisTurbo.baseDuration + 4f;
                                    }
                                    powerupEntries.Add(new PowerUpEntry(0, false,  gameManager.scoreHeight, DateTime.Now));
                                    UpToyAchievementManager.gotRocket = true;
                                    UpToyAchievementManager.CheckForCollector();
                                } else if (currentTurbo.turboKind == TurboKinds.Balloon) {
                                    SfxManager.Instance.Play(4);
                                    
                                    if (ApplicationModel.SaveData.CurrentCharacter == 3) {
                                        currentTurbo.baseDuration = coll.GetComponent<TurboPowerup>().thisTurbo.baseDuration + 4f;
                                    }
                                    powerupEntries.Add(new PowerUpEntry(4, false,  gameManager.scoreHeight, DateTime.Now));
                                    UpToyAchievementManager.gotBalloon = true;
                                    UpToyAchievementManager.CheckForCollector();
                                }

                                // ApplyBoost sets boosting, which blocks further pickups until the
                                // boost ends.
                                StartCoroutine(ApplyBoost());
                                coll.gameObject.Recycle();
                                ShowMotivationalText();
                            }
                        } else if (coll.gameObject.tag == "Umbrella") {
                            if (!boosting) {
                                if (currentUmbrella != null) {
                                    currentUmbrella = null;
                                }
                                
                                // A fall is cancelled on pickup, sideways speed included, so the
                                // hover starts from rest.
                                if (GetComponent<Rigidbody2D>().velocity.y < 0f) {
                                    GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
                                }
                                
                                currentUmbrella = coll.GetComponent<UmbrellaPowerup>().thisUmbrella;
                                
                                powerupEntries.Add(new PowerUpEntry(2, false,  gameManager.scoreHeight, DateTime.Now));
                                
                                if (ApplicationModel.SaveData.CurrentCharacter == 2) {
                                    currentUmbrella.baseDuration = coll.GetComponent<UmbrellaPowerup>().thisUmbrella.baseDuration + 4f;
                                }
                                SetupTimer(currentUmbrella);
                                coll.gameObject.Recycle();
                                SfxManager.Instance.Play(8);
                                // Cleared again by UmbrellaHover once the umbrella has expired.
                                currentAnimator.SetBool("umbrella", true);
                                ShowMotivationalText();
                                UpToyAchievementManager.gotUmbrella = true;
                                UpToyAchievementManager.CheckForCollector();
                            }
                        } else if (coll.gameObject.tag == "Shield") {
                            if (!boosting) {
                                if (currentShield != null) {
                                    currentShield = null;
                                }
                                
                                currentShield = coll.GetComponent<ShieldPowerup>().thisShield;
                                
                                powerupEntries.Add(new PowerUpEntry(3, false, gameManager.scoreHeight, DateTime.Now));
                                
                                SetupTimer(currentShield);
                                coll.gameObject.Recycle();
                                SfxManager.Instance.Play(10);
                                ShowMotivationalText();
                                UpToyAchievementManager.gotShield = true;
                                UpToyAchievementManager.CheckForCollector();
                            }
                        }
                    }
                }
            }
        }

        void PressedTurbo(object sender, EventArgs e) { }

        /// <summary>
        /// Assigning GameplaySaves, even zero, runs its setter, which stamps LastLaunchTime and
        /// snapshots coins and height as the baseline for hit analytics.
        /// </summary>
        public void StartGame() {
            GameplaySaves = 0;
            enemyEntries = new List<EnemyEntry>();
            enemyEntries.Clear();
            
            powerupEntries = new List<PowerUpEntry>();
            powerupEntries.Clear();
            
            ApplicationModel.SaveData.BunniesToSave = 1;
            gameStarted = true;
            AnalyticsGameStart();
        }

        private void AnalyticsGameStart() {
            startTime = DateTime.Now;
            StartCoroutine(InitiateGame());
        }

        /// <summary>
        /// Builds a random map: the integer Random.Range excludes its upper bound, so any index
        /// from 0 to Count−1 can be picked. The player is stopped and pushed up with the limit
        /// raised to 20. After 0.5 s the floor recycler is turned on and the limit drops to 13.
        /// </summary>
        private IEnumerator InitiateGame() {
            gameManager.CurrentCoins = ApplicationModel.SaveData.Coins;
            currentAnimator.SetBool("gameStarted", true);
            gameManager.GenerateMap(UnityEngine.Random.Range(0, gameManager.maps.Count));
            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            topSpeed = 20f;
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 1000f));
            SfxManager.Instance.Play(14);
            if (!MusicManager.Instance.mainThemePlaying) {
                MusicManager.Instance.Play(gameTheme, true);
                MusicManager.Instance.mainThemePlaying = true;
            }
            yield return new WaitForSeconds(0.5f);
            floorRecycler.SetActive(true);
            topSpeed = 13f;
        }

        /// <summary>
        /// currentTurbo must be set before this starts. The boost lasts its base duration plus
        /// upgrade time plus 0.3 s, e.g. a 5 s rocket with 2 s of upgrade time keeps boosting true
        /// for 7.3 s. Meanwhile FixedUpdate forces the boosted rising speed and AngleDamping keeps
        /// the model upright.
        /// </summary>
        private IEnumerator ApplyBoost() {
            boosting = true;
            if (sansaoBoost) {
                if (!sansaoPart.isPlaying) {
                    sansaoPart.Play();
                }
            } else {
                if (currentTurbo.turboKind == TurboKinds.Rocket) {
                    if (!turboPart.isPlaying) {
                        turboPart.Play();
                    }
                } else if (currentTurbo.turboKind == TurboKinds.Balloon) {
                    balloonEquip.SetActive(true);
                    restrainLimit = true;
                    currentAnimator.SetBool("bubble", true);
                }
            }
            // Sets puExtraTime, which the wait below reads once, at the moment it starts.
            SetupTimer(currentTurbo);

            boostMulti = currentTurbo.boostMultiplier;

            if (currentTurbo.turboKind == TurboKinds.Balloon || currentTurbo.turboKind == TurboKinds.Rocket) {
                if (collidedWhileBoost) {
                    boosting = collidedWhileBoost = false;
                    yield break;    
                }
            }

            yield return new WaitForSeconds(currentTurbo.baseDuration + puExtraTime);
            yield return new WaitForSeconds(0.3f);
            
            boosting = collidedWhileBoost = false;
            restrainLimit = false;
            sansaoPart.Stop();
            sansaoBoost = false;
            currentAnimator.SetBool("sansao", false);
            currentAnimator.SetBool("bubble", false);
            // A balloon ending mid-air throws the player up at coinImpulse before it is hidden, so
            // this check has to come before SetActive(false).
            if (balloonEquip.activeSelf) {
                GetComponent<Rigidbody2D>().velocity = new Vector2(0f, coinImpulse);
            }
            balloonEquip.SetActive(false);
            turboPart.Stop();
            // Clearing the turbo lets AngleDamping tilt again, and with boosting false hasPowerUp
            // allows new pickups.
            currentTurbo = null;
        }

        /// <summary>
        /// Runs each physics step while a magnet is held. The upgrade bonus is spent first, then
        /// the base duration, and the magnet is dropped on the step after that reaches zero.
        /// </summary>
        private void MagnetAttraction() {
            if (currentMagnet != null) {
                if (currentMagnet.baseDuration <= 0f) {
                    currentMagnet = null;
                } else {
                    if (!magnetPart.gameObject.activeSelf) {
                        magnetPart.gameObject.SetActive(true);
                    }

                    if (puExtraTime > 0f) {
                        puExtraTime -= Time.fixedDeltaTime;
                    } else {
                        currentMagnet.baseDuration -= Time.fixedDeltaTime;
                    }
                    
                    GameObject[] gos;
                    // Searches the whole scene by tag every step, so every active coin is a
                    // candidate.
                    gos = GameObject.FindGameObjectsWithTag("Coin");
                    foreach (var go in gos) {
                        var pullProximity = (transform.position - go.transform.position).magnitude;
                        // Coins within pullRange move a fraction of the remaining gap each step.
                        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so a 0.02 s
                        // step with magnetForce 10 covers 20% of the gap per step. Lerp clamps a
                        // fraction above 1.
                        if (pullProximity < currentMagnet.pullRange) {
                            var pos = go.transform.position;

                            pos.x = Mathf.Lerp(go.transform.position.x, transform.position.x, Time.deltaTime * currentMagnet.magnetForce);
                            pos.y = Mathf.Lerp(go.transform.position.y, transform.position.y, Time.deltaTime * currentMagnet.magnetForce);
                            go.transform.position = pos;
                        }
                    }
                }
            } else {
                if (magnetPart.gameObject.activeSelf) {
                    magnetPart.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The umbrella's time is spent the same way as the magnet's. On each falling step an
        /// upward force of stopForce is added to slow the descent; nothing is added while rising.
        /// </summary>
        private void UmbrellaHover() {
            if (currentUmbrella != null) {
                if (currentUmbrella.baseDuration <= 0f) {
                    currentUmbrella = null;
                } else {
                    if (puExtraTime > 0f) {
                        puExtraTime -= Time.fixedDeltaTime;
                    } else {
                        currentUmbrella.baseDuration -= Time.fixedDeltaTime;
                    }
                    if (GetComponent<Rigidbody2D>().velocity.y < 0f) {
                        GetComponent<Rigidbody2D>().AddForce(currentUmbrella.stopForce * Vector2.up);    
                    }
                }
            } else {
                currentAnimator.SetBool("umbrella", false);
            }
        }

        /// <summary>
        /// The model stays upright during a turbo, without control, or when grounded. Otherwise it
        /// tilts against the input by horizontal × sensitivity, clamped to ±20 degrees, turning at
        /// most 300 degrees per second. Sensitivity is 10 for touch and 30 for accelerometer, e.g.
        /// a tilt of 0.5 gives a −15 degree target, and 1.0 gives 30, clamped to −20.
        /// </summary>
        private void AngleDamping() {
            if (currentTurbo != null || !canControl || IsGrounded) {
                transform.eulerAngles = new Vector3(0f, 0f, 0f);
            } else {
                float sensitity;
                if (ApplicationModel.SaveData.UsingTouchInput) {
                    sensitity = 10f;
                } else {
                    sensitity = 30f;
                }
                var correctAngle = Mathf.Clamp(horizontal * sensitity, -20f, 20f);
                var newAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.z, -correctAngle, 300f * Time.deltaTime);    
                transform.eulerAngles = new Vector3(0f, 0f, newAngle);
            }
        }

        /// <summary>
        /// Same countdown as the magnet, with the shield model shown only while held. A held shield
        /// makes enemies get destroyed instead of hurting the player.
        /// </summary>
        private void Shielding() {
            if (currentShield != null) {
                if (currentShield.baseDuration <= 0f) {
                    currentShield = null;
                } else {
                    if (!shieldEquip.gameObject.activeSelf) {
                        shieldEquip.SetActive(true);
                    }

                    if (puExtraTime > 0f) {
                        puExtraTime -= Time.fixedDeltaTime;
                    } else {
                        currentShield.baseDuration -= Time.fixedDeltaTime;
                    }
                }
            } else {
                if (shieldEquip.gameObject.activeSelf) {
                    shieldEquip.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Each coin sets rising speed to coinImpulse and stops sideways drift. Its value is added
        /// to the session and running totals, and topSpeed grows by 0.005%, so after 1000 coins a
        /// limit of 13 becomes about 13.67.
        /// </summary>
        public void CollectCoin(Collider2D coll) {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, coinImpulse);
            var value = coll.GetComponent<Coin>().value;
            gameManager.CollectedCoins += value;
            gameManager.CurrentCoins += value;
            topSpeed *= 1.00005f;

            coinPart.Spawn(coll.gameObject.transform.position);
            gameManager.RecycleCoin(coll.gameObject);

            // Sounds are throttled to one per 0.1 s; coins collected during the cooldown still
            // count, just silently. A kind outside the three listed plays nothing but still starts
            // the cooldown.
            if (canPlayCoinSFX) {
                switch (coll.GetComponent<Coin>().kind) {
                    case CoinKinds.Normal:
                        SfxManager.Instance.Play(15);
                        break;
                    case CoinKinds.Big:
                        SfxManager.Instance.Play(16);
                        break;
                    case CoinKinds.HorizontalMovement:
                        SfxManager.Instance.Play(17);
                        break;
                }
                StartCoroutine(CoinSFXCooldown());    
            }
        }

        public void TransitionBoost() { }

        /// <summary>
        /// Resumes play after a hit: control returns and a boost runs with the save particles.
        /// Incrementing GameplaySaves goes through its setter, so LastLaunchTime and the coin and
        /// height baselines restart here before the save analytics are sent.
        /// </summary>
        public void SaveTurbo(TurboType tur) {
            currentTurbo = tur;
            FreezePlayer(false);
            sansaoBoost = true;
            currentAnimator.SetBool("sansao", true);
            StartCoroutine(ApplyBoost());
            
            GameplaySaves++;
            ApplicationModel.SaveData.LifetimeSaves++;
            UpToyAchievementManager.SetLifeInsurance(ApplicationModel.SaveData.LifetimeSaves);

            GoogleAnalyticsV3.instance.LogEvent("Save Me Height", ResourcesManager.GetTerm(BackgroundColorManager.CharactersInfo[ApplicationModel.SaveData.CurrentCharacter].itemNameID), "Count = " + GameplaySaves, gameManager.scoreHeight);
            GoogleAnalyticsV3.instance.LogEvent("Save Me Coins", ResourcesManager.GetTerm(BackgroundColorManager.CharactersInfo[ApplicationModel.SaveData.CurrentCharacter].itemNameID), "Count = " + GameplaySaves, gameManager.CollectedCoins);
        }

        /// <summary>
        /// Kinematic while frozen, so gravity and forces stop acting; control is set to the
        /// opposite of frozen.
        /// </summary>
        public void FreezePlayer(bool freeze) {
            GetComponent<Rigidbody2D>().isKinematic = freeze;
            frozen = freeze;
            canControl = !freeze;
        }

        /// <summary>
        /// The gauge's parent is hidden, given the new power-up and upgrade, then shown again so
        /// PowerUpTimer.OnEnable re-reads them; both fields must be set between the two SetActive
        /// calls. Expects PowerUpPool to hold an entry for the power-up's ID. E.g. upgradeDuration
        /// 1.5 at level 2 gives 3 extra seconds.
        /// </summary>
        private void SetupTimer(PowerUpType powerUp) {
            timerGauge.transform.parent.gameObject.SetActive(false);
            var currentUpgrade = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == powerUp.ID);
            timerGauge.powerUp = powerUp;
            timerGauge.puUpgrade = currentUpgrade;
            puExtraTime = powerUp.upgradeDuration * currentUpgrade.upgradeLevel;
            timerGauge.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// boosting stands in for the turbo slot, since currentTurbo is only cleared by the boost
        /// coroutine's cleanup.
        /// </summary>
        private bool hasPowerUp() {
            return boosting || currentMagnet != null || currentShield != null || currentUmbrella != null;
        }

        /// <summary>
        /// Replaces the displayed character with the one for the saved index, placed under the
        /// CHARS child 0.2 units below centre. It also caches the character's Animator, which every
        /// animator call in this class uses.
        /// </summary>
        public void SetCharacter() {
            if (activeAnim != null) {
                Destroy(activeAnim);
                activeAnim = null;
            }

            var character = charPrefabs[ApplicationModel.SaveData.CurrentCharacter].Spawn(transform.position);
            character.transform.SetParent(transform.FindChild("CHARS"));
            character.transform.localPosition = new Vector3(0f, -0.2f, 0f);
            character.transform.localScale = Vector3.one;
            character.SetActive(true);
            activeAnim = character;
            currentAnimator = character.GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// After 0.6 s physics resume, but canControl is turned off again. The player falls without
        /// control and contacts are ignored until FreezePlayer(false) is called.
        /// </summary>
        private IEnumerator HitFreeze() {
            FreezePlayer(true);
            yield return new WaitForSeconds(0.6f);
            FreezePlayer(false);
            canControl = false;
        }

        [SerializeField] private AudioClip gameTheme;
        [SerializeField] private GameObject motivationalText;
        /// <summary>
        /// Only switches the text on when it is off.
        /// </summary>
        private void ShowMotivationalText()
        {
            if (!motivationalText.activeSelf) {
                motivationalText.SetActive(true);
            }
            
        }

        private bool canPlayCoinSFX;
        /// <summary>
        /// Mutes coin sounds for 0.1 s after one plays.
        /// </summary>
        private IEnumerator CoinSFXCooldown()
        {
            canPlayCoinSFX = false;
            yield return new WaitForSeconds(0.1f);
            canPlayCoinSFX = true;
        }

        [SerializeField]
        private Button pauseBtn;
        private int gameplaySaves;
        /// <summary>
        /// Every assignment, not just increments, stamps LastLaunchTime and records the current
        /// coins and height in gameManager as the start of a new launch.
        /// </summary>
        public int GameplaySaves { 
            get {
                return gameplaySaves;
            }
            set {
                LastLaunchTime = DateTime.Now;
                gameManager.LastLaunchCoins = gameManager.CollectedCoins;
                gameManager.LastLaunchHeight = gameManager.scoreHeight;

                gameplaySaves = value;
            }
        }

        public DateTime LastLaunchTime { get; set; }

        /// <summary>
        /// When the app goes to the background during a game, presses the pause button unless an
        /// object tagged Popup already exists.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus) {
            if (pauseStatus) {
                if (gameStarted) {
                    if (GameObject.FindWithTag("Popup") == null) {
                        pauseBtn.onClick.Invoke();
                    }    
                }
                
            }
        }
    }

/*
 * Drives one of two player-controlled characters: it reads an on-screen joystick, moves and flips
 * the character, fires pooled bullets with the Q skill, dashes with the E skill, and tracks
 * health, shield, cooldowns and timed item effects. OnEnable creates the effect objects and the
 * owned-item flags, then StartSetting binds the UI for player 1 or 2 from the object's layer and,
 * once the game has started, resets the state for a new round. Update then runs movement,
 * cooldowns, arrow placement and aiming each frame while neither side is dead and the game is not
 * paused. Damage arrives through Damaged, which passes through the shield to HP and then HPStatus,
 * and HPStatus calls Dead at zero HP. Timed buffs and debuffs run as coroutines that put Speed and
 * Attack back from prevSpeed and prevAttack when they end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {

    /// <summary>
    /// Player slot, 1 or 2, chosen in StartSetting from the object's layer. It selects which named
    /// UI objects, screen quarter, bullet layer, HP bar offset and sprite flips this player uses.
    /// </summary>
    public int Type;

    private UIJoystick joystick;
    /// <summary>
    /// Local position the joystick returns to whenever its controlling touch ends or no finger is
    /// down.
    /// </summary>
    private Vector3 joystick_OriginPos;

    //Unity components
    private Animator anim;

    //UI
    private GameObject Arrow;
    /// <summary>
    /// Created once in StartSetting under the object named Camera; Move places it above player 1 or
    /// below player 2 every frame.
    /// </summary>
    private GameObject HP_Bar;
    private UISprite HP_Gauge;
    private UISprite Shield_Gauge;

    /// <summary>
    /// Per-player skill button, radial cooldown sprite and countdown label. SkillCooldown drives
    /// the sprite's fillAmount and the label each frame while the skill is unavailable.
    /// </summary>
    private UIButton Q_SkillButton;
    private UISprite Q_CooltimeSprite;
    private UILabel Q_CoolTime;
    private UIButton E_SkillButton;
    private UISprite E_CooltimeSprite;
    private UILabel E_CoolTime;

    public ParticleSystem SlowEffect;
    /// <summary>
    /// A ParticleSystem module is a struct that points back at its system, so setting rateOverTime
    /// on this stored copy still changes the live particles. The slow sets it to 7 and clears it to
    /// 0 without stopping the system.
    /// </summary>
    public ParticleSystem.EmissionModule SlowEffect_Particle;

    public GameObject SheenEffect_R;
    public GameObject SheenEffect_L;

    public GameObject StaticEffect;
    public GameObject SpeedUpEffect;
    public GameObject ShieldEffect;
    public GameObject StattikHit_Effect;
    public GameObject BansheeEffect;

    //Player state
    public bool bDead;
    /// <summary>
    /// True for the E dash, from E_Skill until MoveFlash finishes. It blocks walking and the idle
    /// trigger in Move.
    /// </summary>
    private bool bSkilling;
    /// <summary>
    /// True for 0.1 s after each Q shot through AttackStiffen, so Move holds the character still
    /// while it is set.
    /// </summary>
    private bool bAttacking;

    //use when stattik charged
    public int baseDefence;


    public bool E_SkillAvailable = true;
    public bool Q_SkillAvailable = true;
    /// <summary>
    /// Current combat stats read by this class. Attack and Speed are changed in place by buffs and
    /// debuffs and later put back from prevAttack and prevSpeed.
    /// </summary>
    public int Attack;
    public int HPMax;
    public int Defence;
    public float Speed;

    public float baseSpeed = 0.15f;
    public int baseAttack = 30;
    public int baseHP = 100;

    /// <summary>
    /// Crit chance in percent, rolled once per shot in Attacking. A value of 0 or below never
    /// crits.
    /// </summary>
    public float Crit;
    /// <summary>
    /// Multiplier applied to Attack on a crit, with the result truncated to int. StartSetting
    /// resets it to 2 every round.
    /// </summary>
    public float CritDMG = 2;

    public float LifeSteal;

    /// <summary>
    /// Base cooldowns in seconds, before the Cooldown reduction is applied in StartSetting.
    /// </summary>
    private float Q_Skill_BaseCool = 1;
    private float E_Skill_BaseCool = 6;
    /// <summary>
    /// Fraction removed from each base cooldown. With 0.2 the E base of 6 s becomes 4.8 s and the Q
    /// base of 1 s becomes 0.8 s.
    /// </summary>
    public float Cooldown;
    public float DamageReduce;
    public float Pierce;
    public bool bAddDamage;
    public float fAddDamage;
    /// <summary>
    /// Counts Q and E casts up to 2 while item 5, 21 or 22 is owned. At 2 the sheen effects show,
    /// and the next Q cast sets bAddDamage.
    /// </summary>
    public int nAddAttackStack;
    public bool bThornsDamage;
    /// <summary>
    /// Refreshed every frame by CheckDominic while item 38 is owned.
    /// </summary>
    public bool bDominic;

    //Special Item Var
    public bool bShield;                //enchantment cyclosword, forceofnatur
    /// <summary>
    /// Set once a shield has been generated, so Damaged grants its low-HP shield at most once per
    /// round. Only StartSetting clears it.
    /// </summary>
    private bool bGenerateShield;       //enchantment cyclosword, forceofnatur
    public bool bChargingDeadman;
    public bool bZhonya;
    public bool Wounds;
    public bool DuskbladeUse;
    /// <summary>
    /// Extra distance per frame added to Speed while walking with item 39. Move raises it and caps
    /// it at 0.05, and this class never lowers it.
    /// </summary>
    public float DeadmanStack;

    /// <summary>
    /// ShieldMax is the shield size when granted. HPStatus divides shield by it for the gauge, and
    /// Update sets it back to 0 once shield reaches 0 or below.
    /// </summary>
    public int ShieldMax;
    public int shield;

    //OwnedItems
    public List<bool> OwnedSpecialItem = new List<bool>();


    /// <summary>
    /// HPStatus keeps this within 0 to HPMax after each change, and calls Dead when it reaches 0.
    /// </summary>
    public int CurrentHP;

    //Cooltimer
    private float Q_Skill_Cooldown;
    /// <summary>
    /// The Cooldown fields hold the full cooldown length. The CoolTimer fields count down from them
    /// by frame time, and the ratio of the two drives the gauges.
    /// </summary>
    private float E_Skill_Cooldown;
    private float Q_Skill_CoolTimer;
    private float E_Skill_CoolTimer;

    /// <summary>
    /// Ticks left on the burn. LiandryEffect resets it to 3, and LiandryBleed lowers it by one
    /// after each one-second tick.
    /// </summary>
    private float LiandryTimer = 3;
    /// <summary>
    /// Speed captured at round start. The slow and speed-up coroutines both set Speed back to this
    /// value when they end, not to the value it had before they began.
    /// </summary>
    private float prevSpeed;

    //skin
    public string skinName;

    //effect
    private bool bFrozenHearted;
    public GameObject DeadmanEffect;
    public GameObject liandryEffect;
    public GameObject wondsEffect;
    /// <summary>
    /// Length of the current wound, read by CheckWounds when its wait begins.
    /// </summary>
    private float woundTime;

    //touch player
    private int touchNum;
    /// <summary>
    /// bTouch is true while a finger has claimed this player's joystick, and touchNum holds that
    /// finger's id.
    /// </summary>
    private bool bTouch;


    /// <summary>
    /// Set only in PVP: 1 when the layer-8 player dies and 2 for layer 10. Defeat reads it to name
    /// the winner.
    /// </summary>
    private int DeadPlayer;

    //deathdance
    private int DeathDanceStack;
    /// <summary>
    /// DeathDanceStack holds damage that has been put off, and dotDanceDamage is the amount of it
    /// dealt on each one-second tick.
    /// </summary>
    private int dotDanceDamage;

    //krugsword
    public bool bloodShield;

    //Direction
    private Vector3 Dir;
    /// <summary>
    /// Dir is the shot direction built from the arrow angle in Attacking. pos is the dash target
    /// worked out in E_Skill and passed to MoveFlash.
    /// </summary>
    private Vector3 pos;
    private Vector2 dir;


    //Slow
    private bool bSlow;

    //SpeedUp
    private bool bSpeedUp;

    /// <summary>
    /// Attack snapshot taken at round start and again when an attack buff begins. Timed effects put
    /// Attack back to this value when they end.
    /// </summary>
    private int prevAttack;


    /// <summary>
    /// Charge flags for items 29 and 25. StartSetting seeds them from ownership, and
    /// ChargingStormrazor and ChargingStatic set them again after their delays.
    /// </summary>
    public bool bChragedStorm;
    public bool bChargingStatic;

    //AttackBuff
    private bool bAttackBuff;

    /// <summary>
    /// Handles to the running timed effects, so that a new application, or StartSetting, can stop
    /// the old one first. The wound, burn, death-dance and charge coroutines are started by name
    /// instead and are stopped by name.
    /// </summary>
    private Coroutine shieldRoutine, slowRoutine, speedUpRoutine, attackBuffRoutine;




    // Use this for initialization
    void OnEnable () {
        anim = GetComponent<Animator>();

        // Cached once here so StartSetting and Slow can switch the slow particles on and off
        // later.
        SlowEffect_Particle = SlowEffect.emission;
        // Each effect object is created only while its field is null, so enabling the object again
        // does not make duplicates. Each one is parented to the player and placed at a fixed local
        // offset.
        if (DeadmanEffect == null) {
            DeadmanEffect = Instantiate(Global.Deadman_Effect);
            DeadmanEffect.transform.SetParent(transform);
            DeadmanEffect.transform.localScale = Vector3.one;
            DeadmanEffect.transform.localPosition = new Vector3(0, 0, 1);
        }
        if (liandryEffect == null) {
            liandryEffect = Instantiate(Global.Liandry_Effect);
            liandryEffect.transform.SetParent(transform);
            liandryEffect.transform.localScale = Vector3.one;
            liandryEffect.transform.localPosition = new Vector3(0, -1.27f, 0);
        }
        if (wondsEffect == null) {
            wondsEffect = Instantiate(Global.Wounds_Effect);
            wondsEffect.transform.SetParent(transform);
            wondsEffect.transform.localScale = Vector3.one;
            wondsEffect.transform.localPosition = new Vector3(0, 0, -1);
        }

        // Builds one ownership flag per entry of Global.ItemList, all false. The code reads fixed
        // indexes up to 41, so the item list needs at least 42 entries.
        for (int i=0;i < Global.ItemList.Count; i++) {
            OwnedSpecialItem.Add(false);
        }

        // Runs after the flags exist, because the round reset reads OwnedSpecialItem at fixed
        // indexes.
        StartSetting();
    }

    /// <summary>
    /// Binds this player to its half of the UI. Then, only when GameEngine.bGameStart is set, it
    /// clears every per-round flag, timer and effect and rebuilds cooldowns and HP from the current
    /// stats.
    /// </summary>
    public void StartSetting() {
        // The layer decides the slot: 8 gives Type 1 and 10 gives Type 2. Any other layer keeps
        // the Type already set, and then no UI objects are bound.
        if (this.gameObject.layer == 8)
            Type = 1;
        else if (this.gameObject.layer == 10)
            Type = 2;

        //Setting by players
        if (Type == 1) {
            // GameObject.Find looks these objects up by name and only finds active ones, so each
            // named object must be in the scene and active. Otherwise GetComponent is called on
            // null.
            joystick = GameObject.Find("Player_1_Joystick").GetComponent<UIJoystick>();
            // Where this joystick rests in local space; player 2 uses the mirrored point (400,
            // -90).
            joystick_OriginPos = new Vector3(-400, 90, 0);

            Q_SkillButton = GameObject.Find("Player_1_Q_Skill").GetComponent<UIButton>();
            Q_CooltimeSprite = GameObject.Find("Player_1_Q_Cool").GetComponent<UISprite>();
            Q_CoolTime = GameObject.Find("Player_1_Q_Cool_Text").GetComponent<UILabel>();
            E_SkillButton = GameObject.Find("Player_1_E_Skill").GetComponent<UIButton>();
            E_CooltimeSprite = GameObject.Find("Player_1_E_Cool").GetComponent<UISprite>();
            E_CoolTime = GameObject.Find("Player_1_E_Cool_Text").GetComponent<UILabel>();

            // The aim arrow belongs to GameEngine. Attacking reads its angle and position for
            // every shot.
            Arrow = GameEngine.engine.Arrow_1;
        }
        else if (Type == 2) {
            joystick = GameObject.Find("Player_2_Joystick").GetComponent<UIJoystick>();
            joystick_OriginPos = new Vector3(400, -90, 0);

            Q_SkillButton = GameObject.Find("Player_2_Q_Skill").GetComponent<UIButton>();
            Q_CooltimeSprite = GameObject.Find("Player_2_Q_Cool").GetComponent<UISprite>();
            Q_CoolTime = GameObject.Find("Player_2_Q_Cool_Text").GetComponent<UILabel>();
            E_SkillButton = GameObject.Find("Player_2_E_Skill").GetComponent<UIButton>();
            E_CooltimeSprite = GameObject.Find("Player_2_E_Cool").GetComponent<UISprite>();
            E_CoolTime = GameObject.Find("Player_2_E_Cool_Text").GetComponent<UILabel>();

            Arrow = GameEngine.engine.Arrow_2;
        }

        //Create HP_Bar
        if (HP_Bar == null) {
            // Loaded from Resources and kept for later calls. The HP and Shield children supply
            // the two gauges that HPStatus fills.
            HP_Bar = Instantiate(Resources.Load("Prefabs/HP_Bar")) as GameObject;
            HP_Bar.transform.SetParent(GameObject.Find("Camera").transform);
            HP_Bar.transform.localScale = new Vector3(1, 1, 1);
            HP_Gauge = HP_Bar.transform.Find("HP").GetComponent<UISprite>();
            Shield_Gauge = HP_Bar.transform.Find("Shield").GetComponent<UISprite>();
        }

        //Settings value when game restart or start
        Q_CoolTime.text = string.Empty;
        E_CoolTime.text = string.Empty;

        // Everything below runs only after the game has started, which makes this branch the
        // per-round reset.
        if (GameEngine.bGameStart) {
            //re-initialize boolean value
            if (shieldRoutine != null) StopCoroutine(shieldRoutine);
            if (speedUpRoutine != null) StopCoroutine(speedUpRoutine);
            if (slowRoutine != null) StopCoroutine(slowRoutine);
            if (attackBuffRoutine != null) StopCoroutine(attackBuffRoutine);
            bDead = false;
            bSkilling = false;

            bGenerateShield = false;
            bShield = false;

            bAddDamage = false;

            bAttackBuff = false;

            shield = 0;
            ShieldMax = 0;

            bSpeedUp = false;
            bFrozenHearted = false;

            SpeedUpEffect.SetActive(false);
            SheenEffect_L.SetActive(false);
            SheenEffect_R.SetActive(false);
            // A rate of 0 stops new slow particles without turning off the particle system.
            SlowEffect_Particle.rateOverTime = 0;
            bSlow = false;

            DuskbladeUse = false;
            Wounds = false;
            bChragedStorm = false;

            bZhonya = false;

            nAddAttackStack = 0;

            // Follows SoloModeShop.bBanshee. While this effect is active, Damaged still shows the
            // damage label but makes no change to HP or shield.
            if (SoloModeShop.bBanshee)
                BansheeEffect.SetActive(true);
            else
                BansheeEffect.SetActive(false);

            //Setting default skill status
            E_SkillButton.enabled = true;
            E_CoolTime.text = string.Empty;
            E_SkillAvailable = true;
            // Both skills start ready with their timers at 0, so the gauges computed below start
            // empty.
            E_Skill_CoolTimer = 0;

            Q_SkillButton.enabled = true;
            Q_CoolTime.text = string.Empty;
            Q_SkillAvailable = true;
            Q_Skill_CoolTimer = 0;

            // A fully opaque arrow marks Q as ready. Q_Skill dims it to alpha 0.3, and
            // SkillCooldown makes it opaque again.
            Arrow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            //Settings skill cooldown values
            if (GameEngine.Mode == GameEngine.GameMode.PVP) {
                // In PVP, CheckFrozen sets bFrozenHearted when the opponent owns item 34, which
                // makes both cooldowns 30% longer. With Cooldown 0.2, E becomes 6 × 0.8 × 1.3 =
                // 6.24 s instead of 4.8 s. This reads the opponent's OwnedSpecialItem, so that
                // list must already be built.
                CheckFrozen();
                if (bFrozenHearted) {
                    Q_Skill_Cooldown = Q_Skill_BaseCool * (1 - Cooldown) * 1.3f;
                    E_Skill_Cooldown = E_Skill_BaseCool * (1 - Cooldown) * 1.3f;
                }
                else {
                    Q_Skill_Cooldown = Q_Skill_BaseCool * (1 - Cooldown);
                    E_Skill_Cooldown = E_Skill_BaseCool * (1 - Cooldown);
                }
            }
            else {
                Q_Skill_Cooldown = Q_Skill_BaseCool * (1 - Cooldown);
                E_Skill_Cooldown = E_Skill_BaseCool * (1 - Cooldown);
            }


            // Both timers are 0 here, so both gauges start empty.
            Q_CooltimeSprite.fillAmount = Q_Skill_CoolTimer / Q_Skill_Cooldown;
            E_CooltimeSprite.fillAmount = E_Skill_CoolTimer / E_Skill_Cooldown;

            //Setting Hp Status
            CurrentHP = HPMax;

            // Snapshot of this round's stats. The speed effects put Speed back to prevSpeed, and
            // the shield's attack cut and the attack buff put Attack back to prevAttack.
            prevSpeed = Speed;
            prevAttack = Attack;

            CritDMG = 2;

            // Redraws both gauges with the full HP set just above.
            HPStatus();

            //Setting Arrow visible
            if (Type == 1)
                GameEngine.engine.Arrow_1.SetActive(true);
            else if (Type == 2)
                GameEngine.engine.Arrow_2.SetActive(true);

            // Restarts the death-dance tick loop when item 41 is owned.
            DeathDanceEffect();

            // Item-driven flags are set again from ownership. Item 32 sets DuskbladeUse, and item
            // 25 starts charged with its effect shown.
            if (OwnedSpecialItem[32])
                DuskbladeUse = true;
            else
                DuskbladeUse = false;

            if (OwnedSpecialItem[25]) {
                if (!bChargingStatic) {
                    bChargingStatic = true;
                    StaticEffect.SetActive(bChargingStatic);
                }
            }
            else {
                bChargingStatic = false;
                StaticEffect.SetActive(bChargingStatic);
            }

            // Item 29 starts charged only when the item-25 charge is off. Owning both items leaves
            // bChragedStorm false at round start.
            if (OwnedSpecialItem[29]) {
                if (!bChargingStatic)
                    bChragedStorm = true;
            }
            else
                bChragedStorm = false;

            // Item 39 shows the trail effect, whose start alpha Move raises as DeadmanStack grows.
            if (OwnedSpecialItem[39])
                DeadmanEffect.SetActive(true);
            else
                DeadmanEffect.SetActive(false);
        }

    }
    

    // Update is called once per frame
    void Update () {
        // Gameplay steps run only while the game has started, it is not paused, and neither this
        // player nor Enemy is dead. Enemy.bDead is a static flag, and it is checked in PVP as
        // well.
        if (GameEngine.bGameStart && !Enemy.bDead && !bDead && !GameEngine.bPause) {
            // CheckDominic runs first so its flag is current for this frame. Joystick runs last
            // and only when PlayerData.JoystickLock is 1.
            CheckDominic();
            Move();
            SkillCooldown();
            ArrowPos();
            Aim();
            if (PlayerData.JoystickLock == 1)
                Joystick();
        }

        //Create own's shield image
        if (shield > 0)
            ShieldEffect.SetActive(true);
        else if (shield <= 0) {
            // Shield visuals follow the shield value every frame, even while the game is paused or
            // over.
            ShieldEffect.SetActive(false);
            ShieldMax = 0;
        }
    }

    /// <summary>
    /// A new wound restarts the timer instead of adding to it. A 2 s wound followed one second
    /// later by a 3 s wound ends 3 s after the second call.
    /// </summary>
    public void StartWounds(float time) {
        woundTime = time;
        // StopCoroutine with a string only stops coroutines that were started with the same
        // string, which is why CheckWounds is started by name.
        StopCoroutine("CheckWounds");
        StartCoroutine("CheckWounds");
    }

    /// <summary>
    /// Shows the wound flag and its effect for woundTime seconds. The wait length is fixed when
    /// WaitForSeconds is created, so changing woundTime during the wait does not change it.
    /// </summary>
    IEnumerator CheckWounds() {
        Wounds = true;
        wondsEffect.SetActive(Wounds);
        yield return new WaitForSeconds(woundTime);
        Wounds = false;
        wondsEffect.SetActive(Wounds);
    }

    //Hadeling player touch
    private void Joystick() {
        // A touch claims the joystick only if it begins in this player's screen quarter: player 1
        // needs world x and y below 0, and player 2 needs both above 0. The joystick then jumps to
        // the touch point.
        if (Input.touchCount > 0) {
            for (int i=0;i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                if (!bTouch) {
                    if (touch.phase == TouchPhase.Began) {
                        Vector2 pos = Input.GetTouch(i).position;
                        // The touch is turned into world space so its signs can be compared with
                        // the world origin.
                        Vector3 touchpos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
                        if (Type == 1) {
                            if ((touchpos.x < 0 && touchpos.y < 0)) {
                                bTouch = true;
                                // The claimed touch's finger id is remembered, since indexes shift
                                // when another finger lifts. Its Ended phase releases the joystick.
                                touchNum = touch.fingerId;
                                joystick.transform.position = new Vector3(touchpos.x, touchpos.y, 0);
                            }
                        }
                        else if (Type == 2) {
                            if ((touchpos.x > 0 && touchpos.y > 0)) {
                                bTouch = true;
                                touchNum = touch.fingerId;
                                joystick.transform.position = new Vector3(touchpos.x, touchpos.y, 0);
                            }
                        }
                        // Called for every touch that begins while the joystick is unclaimed,
                        // including touches outside this player's quarter.
                        joystick.JoystickMoved();
                    }
                }
                else if (touch.fingerId == touchNum && touch.phase == TouchPhase.Ended) {
                    joystick.transform.localPosition = joystick_OriginPos;
                    joystick.JoystickReset();
                    bTouch = false;
                }


            }
        }
        else {
            // With no fingers down, the joystick is reset every frame. This also drops a claim
            // whose Ended phase was never seen.
            bTouch = false;
            joystick.transform.localPosition = joystick_OriginPos;
            joystick.JoystickReset();
        }
    }

    /// <summary>
    /// Checks whether the opponent owns item 34. It only ever sets bFrozenHearted, so StartSetting
    /// clears the flag before calling this.
    /// </summary>
    void CheckFrozen() {
        if (Type == 1) {
            if (GameEngine.Player_2.GetComponent<Player>().OwnedSpecialItem[34])
                bFrozenHearted = true;
        }
        else {
            if (GameEngine.Player_1.GetComponent<Player>().OwnedSpecialItem[34])
                bFrozenHearted = true;
        }

    }

    /// <summary>
    /// In Solo the comparison is with GameEngine.Enemy's HPMax, and in PVP with the other player's.
    /// Equal HPMax clears the flag, and without item 38 the flag is left as it was.
    /// </summary>
    void CheckDominic() {
        if (GameEngine.Mode == GameEngine.GameMode.Solo) {
            if (OwnedSpecialItem[38]) {
                if (HPMax < GameEngine.Enemy.GetComponent<Enemy>().HPMax)
                    bDominic = true;
                else
                    bDominic = false;
            }
        }
        if (GameEngine.Mode == GameEngine.GameMode.PVP) {
            if (OwnedSpecialItem[38]) {
                if (Type == 1) {
                    if (HPMax < GameEngine.Player_2.GetComponent<Player>().HPMax)
                        bDominic = true;
                    else
                        bDominic = false;
                }
                else {
                    if (HPMax < GameEngine.Player_1.GetComponent<Player>().HPMax)
                        bDominic = true;
                    else
                        bDominic = false;
                }
            }

        }
    }
    


    /// <summary>
    /// Keeps the arrow on the player with z fixed at 2. Both branches do the same thing, and a Type
    /// other than 1 or 2 leaves the arrow where it is.
    /// </summary>
    void ArrowPos() {
        if (Type == 1)
            Arrow.transform.position = new Vector3(transform.position.x, transform.position.y, 2);
        else if (Type == 2)
            Arrow.transform.position = new Vector3(transform.position.x, transform.position.y, 2);
    }

    //Synchronize Health Point and Gages
    public void HPStatus() {
        // Fills are worked out from the values before clamping. CurrentHP 50 of HPMax 200 gives
        // 0.25.
        Shield_Gauge.fillAmount = (float)shield / (float)ShieldMax;
        HP_Gauge.fillAmount = (float)CurrentHP / (float)HPMax;
        // HP of 0 or below is set to 0 before Dead runs. HP above HPMax is cut back to HPMax.
        if (CurrentHP <= 0) {
            CurrentHP = 0;
            Dead();
        }
        else if (CurrentHP >= HPMax) {
            CurrentHP = HPMax;
        }
    }

    /// <summary>
    /// Plays the death sound, fires the isDead trigger, sets bDead and tells GameEngine the game is
    /// over. After that it records the result and starts Defeat.
    /// </summary>
    void Dead() {

        // Sound setting 0 is the value that lets sounds play, and the same check is used
        // throughout this class.
        if (PlayerData.Sound == 0)
            Global.soundAudio.PlayOneShot(Global.Ezreal_Dead);


        anim.SetTrigger("isDead");

        bDead = true;

        GameEngine.engine.GameOver();

        // PVP records which slot died for the result text. Solo instead adds one to the saved
        // death count.
        if (GameEngine.Mode == GameEngine.GameMode.PVP) {
            if (this.gameObject.layer == 8)
                DeadPlayer = 1;
            else if (this.gameObject.layer == 10)
                DeadPlayer = 2;
        }
        else {
            PlayerData.TotalDead++;
            PlayerPrefs.SetInt("TotalDead", PlayerData.TotalDead);
        }


        // When StageLevel is above the saved best, StageLevel - 1 is stored. Dying on stage 7 with
        // a best of 5 saves 6.
        if (GameEngine.StageLevel > PlayerData.HighScore) {
            PlayerData.HighScore = GameEngine.StageLevel - 1;
            PlayerPrefs.SetInt("HighScore", PlayerData.HighScore);
        }
        

        //Output Dead Image
        StartCoroutine(Defeat());
    }

    /// <summary>
    /// Refreshes the burn to 3 ticks and restarts the loop by name, so repeated hits never leave
    /// two loops running.
    /// </summary>
    public void LiandryEffect() {
        LiandryTimer = 3;
        StopCoroutine("LiandryBleed");
        StartCoroutine("LiandryBleed");
    }

    /// <summary>
    /// Runs for the life of the object. While ticks remain, it deals 2% of HPMax each second, or 4%
    /// while slowed, never less than 1. With HPMax 100 that is three ticks of 2, or 4 each while
    /// slowed. Once the ticks run out it hides the effect and checks again every frame.
    /// </summary>
    IEnumerator LiandryBleed() {
        while(true) {
            if(LiandryTimer > 0) {
                liandryEffect.SetActive(true);
                int dmg = 0;
                if (bSlow) {
                    dmg = (int)(HPMax * 0.04f);
                    if (dmg < 1)
                        dmg = 1;
                    // Bleed true keeps these ticks out of the death-dance split and the hit sound
                    // in Damaged.
                    Damaged(dmg, false, true,true);
                }
                else {
                    dmg = (int)(HPMax * 0.02f);
                    if (dmg < 1)
                        dmg = 1;
                    Damaged(dmg, false, true,true);
                }
                // The first tick lands at once, and the counter drops after each one-second wait.
                yield return new WaitForSeconds(1);
                LiandryTimer--;
            }
            else {
                liandryEffect.SetActive(false);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Started only when item 41 is owned; without it, damage never goes into the stack.
    /// </summary>
    public void DeathDanceEffect() {
        if (OwnedSpecialItem[41]) {
            // Started by name, so the last round's loop is stopped by name first. It loops forever
            // and idles while the stack is empty.
            StopCoroutine("DeathDanceBleed");
            StartCoroutine("DeathDanceBleed");
        }
    }

    /// <summary>
    /// Each second, deals dotDanceDamage from the stack, or the whole rest when the stack is no
    /// larger. A stack of 9 with ticks of 3 deals 3, 3 and 3, and then the loop idles.
    /// </summary>
    IEnumerator DeathDanceBleed() {
        while(true) {
            if (DeathDanceStack > 0) {

                if (DeathDanceStack > dotDanceDamage) {
                    Damaged(dotDanceDamage, false, true,true);
                    DeathDanceStack -= dotDanceDamage;
                }
                else {
                    Damaged(DeathDanceStack, false, true, true);
                    DeathDanceStack = 0;
                }
               
               
            }
            yield return new WaitForSeconds(1);
        }
    }

    //Label show and when player damaged
    public void Damaged(int dmg, bool bCrit, bool bMagicDamage, bool Bleed = false) {

        // With item 41, a direct hit is split. 30% of it, truncated, joins DeathDanceStack, each
        // tick becomes a third of the whole stack (at least 1), and only 70% is dealt now. A hit
        // of 50 on an empty stack adds 15, sets ticks of 5 and deals 35.
        if (OwnedSpecialItem[41]) {
            if (!Bleed) {
                DeathDanceStack += (int)(dmg * 0.3f);
                dotDanceDamage = DeathDanceStack / 3;

                dmg = (int)(dmg * 0.7f);

                if (dotDanceDamage < 1)
                    dotDanceDamage = 1;

            }


        }

        // Hit sounds play only for direct hits. In Solo the selected skin index picks the clip,
        // and in PVP the attacker's skinName does. An attacker with a charged static also shows
        // the hit effect, but only inside this sound check.
        if (PlayerData.Sound == 0) {
            if (!Bleed) {
                if (GameEngine.Mode == GameEngine.GameMode.Solo) {
                    if (PlayerData.selectedSkin == 10)
                        Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Hit);
                    else if (PlayerData.selectedSkin == 9)
                        Global.soundAudio.PlayOneShot(Global.Pulse_Q_Hit);
                    else if (PlayerData.selectedSkin == 8)
                        Global.soundAudio.PlayOneShot(Global.Arcade_Q_Hit);
                    else
                        Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Hit);
                }
                else {
                    if (Type == 1) {
                        if (GameEngine.Player_2.GetComponent<Player>().skinName == "Ezreal_11(Clone)")
                            Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Hit);
                        else if (GameEngine.Player_2.GetComponent<Player>().skinName == "Ezreal_10(Clone)")
                            Global.soundAudio.PlayOneShot(Global.Pulse_Q_Hit);
                        else if (GameEngine.Player_2.GetComponent<Player>().skinName == "Ezreal_9(Clone)")
                            Global.soundAudio.PlayOneShot(Global.Arcade_Q_Hit);
                        else
                            Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Hit);

                        if (GameEngine.Player_2.GetComponent<Player>().bChargingStatic) {
                            StattikHit_Effect.SetActive(true);
                            Global.soundAudio.PlayOneShot(Global.StattikSound);
                        }

                    }
                    else if (Type == 2) {
                        if (GameEngine.Player_1.GetComponent<Player>().skinName == "Ezreal_11(Clone)")
                            Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Hit);
                        else if (GameEngine.Player_1.GetComponent<Player>().skinName == "Ezreal_10(Clone)")
                            Global.soundAudio.PlayOneShot(Global.Pulse_Q_Hit);
                        else if (GameEngine.Player_1.GetComponent<Player>().skinName == "Ezreal_9(Clone)")
                            Global.soundAudio.PlayOneShot(Global.Arcade_Q_Hit);
                        else
                            Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Hit);

                        if (GameEngine.Player_1.GetComponent<Player>().bChargingStatic) {
                            StattikHit_Effect.SetActive(true);
                            Global.soundAudio.PlayOneShot(Global.StattikSound);
                        }
                    }
                }
            }
        }


        //PVP Mode
        if (GameEngine.Mode == GameEngine.GameMode.PVP) {
            // In PVP, only this player's death stops damage. In Solo, Enemy.bDead stops it as
            // well.
            if (!bDead) {
                // Banshee active: the label still shows, but nothing below runs, so HP and shield
                // stay unchanged.
                if (BansheeEffect.activeInHierarchy) {
                    GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg, transform.position, 0);
                }
                else {
                    // The last LabelPool argument is 0 for layer 8 and 1 for layer 10. Any other
                    // layer shows no label but still takes the damage.
                    if (this.gameObject.layer == 8) {
                        GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg, transform.position, 0);
                    }
                    else if (this.gameObject.layer == 10) {
                        GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg , transform.position, 1);
                    }

                    // A hit larger than the shield first loses the shield amount, and the shield
                    // is emptied. With shield 10, a hit of 25 becomes 15. A hit of 6 skips this
                    // step and is taken from the shield below.
                    if (dmg > shield) {
                        dmg -= shield;
                        shield = 0;
                        bShield = false;
                    }

                    // The low-HP check uses the reduced hit. If the hit would leave HP at or below
                    // 30% of HPMax (60 for HPMax 200), the first owned of the two items grants a 5
                    // s shield. StartCoroutine runs Shield up to its first wait at once, so the
                    // new shield also absorbs this same hit.
                    if (CurrentHP - dmg <= HPMax * 0.3f && !bGenerateShield) {
                        if (OwnedSpecialItem[30])   //Force of nature
                            GenerateShield(5, 30, 31);
                        else if (OwnedSpecialItem[16])  //Cyclosword
                            GenerateShield(5, 10, 17);
                    }

                    // The shield absorbs what is left of the hit, and any amount over the shield
                    // goes to HP.
                    if (bShield) {
                        if (dmg > shield) {
                            int tempdmg = dmg - shield;
                            shield = 0;
                            bShield = false;
                            CurrentHP -= tempdmg;
                        }
                        else {
                            shield -= dmg;
                        }
                    }
                    else {
                        CurrentHP -= dmg;
                    }
                    // Clamps HP, redraws the gauges and calls Dead when HP reaches 0.
                    HPStatus();
                }
            }
        }

        //Normal Mode
        else {
            // Same flow as the PVP branch, but damage also stops once Enemy.bDead is set.
            if (!bDead && !Enemy.bDead) {
                if (BansheeEffect.activeInHierarchy) {
                    GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg, transform.position, 0);
                }
                else {
                    if (this.gameObject.layer == 8) {
                        GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg, transform.position, 0);
                    }
                    else if (this.gameObject.layer == 10) {
                        GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg, transform.position, 1);
                    }


                    if (dmg > shield) {
                        dmg -= shield;
                        shield = 0;
                        bShield = false;
                    }

                    if (CurrentHP - dmg <= HPMax * 0.3f && !bGenerateShield) {
                        if (OwnedSpecialItem[30])   //Force of nature
                            GenerateShield(5, 30, 31);
                        else if (OwnedSpecialItem[16])  //Cyclosword
                            GenerateShield(5, 10, 17);
                    }

                    if (bShield) {
                        if (dmg > shield) {
                            int tempdmg = dmg - shield;
                            shield = 0;
                            bShield = false;
                            CurrentHP -= tempdmg;
                        }
                        else {
                            shield -= dmg;
                        }
                    }
                    else {
                        CurrentHP -= dmg;
                    }
                    HPStatus();
                }
            }
        }
    }

    //Wait for displaying Dead Image
    IEnumerator Defeat() {
        // Hides the pause button and starts one-second fades of the player UI to alpha 0 at once.
        // After one second it opens the result panel for the current mode.
        GameEngine.engine.PVP_PauseButton.SetActive(false);
        if(GameEngine.Mode == GameEngine.GameMode.Solo)
            TweenAlpha.Begin(GameEngine.engine.Player_1_UI, 1, 0, 0);
        else if (GameEngine.Mode == GameEngine.GameMode.PVP) {
            TweenAlpha.Begin(GameEngine.engine.Player_1_UI, 1, 0, 0);
            TweenAlpha.Begin(GameEngine.engine.Player_2_UI, 1, 0, 0);
        }

        yield return new WaitForSeconds(1);

        if (GameEngine.Mode == GameEngine.GameMode.Solo) {
            // When GameEngine.bContinue is set, both continue buttons are hidden and Continue_Grid
            // is enabled.
            if (GameEngine.bContinue) {
                UIManager.uiManager.AD_Con_Button.SetActive(false);
                UIManager.uiManager.Gold_Con_Button.SetActive(false);
                UIManager.uiManager.Continue_Grid.enabled = true;
            }
            //Display Defeat UI
            UIManager.uiManager.Defeat_Panel.SetActive(true);

            // The gold continue button works only with at least 500 gold. Otherwise it is
            // disabled, drawn at half alpha and tinted red.
            if (PlayerData.Gold >= 500) {
                UIManager.uiManager.Defeat_btn_Gold_Continue.transform.parent.GetComponent<UIButton>().enabled = true;
                UIManager.uiManager.Defeat_btn_Gold_Continue.transform.parent.GetComponent<UISprite>().alpha = 1;
                UIManager.uiManager.Defeat_btn_Gold_Continue.color = new Color(1, 1, 1);
            }
            else {
                UIManager.uiManager.Defeat_btn_Gold_Continue.transform.parent.GetComponent<UIButton>().enabled = false;
                UIManager.uiManager.Defeat_btn_Gold_Continue.transform.parent.GetComponent<UISprite>().alpha = 0.5f;
                UIManager.uiManager.Defeat_btn_Gold_Continue.color = new Color(1, 0, 0);
            }
        }

        else if (GameEngine.Mode == GameEngine.GameMode.PVP) {
            UIManager.uiManager.Defeat_Panel_PVP.SetActive(true);
            // DeadPlayer 1 names Player2 as the winner and 2 names Player1. The name is wrapped in
            // the label's colour markup and followed by an entry from Global.Strings.
            string name = string.Empty;
            if (DeadPlayer == 1)
                name = "Player2";
            else if (DeadPlayer == 2)
                name = "Player1";

            UIManager.uiManager.PVP_Result_Text_Win.text = "[1EFF00FF]" + name + "[-]" + Global.Strings[3][68];
        }

    }


    //Moving character
    public void Move() {
        // The HP bar sits 3.5 units above player 1 and 3.5 below player 2, whose character is
        // drawn with a negative y scale.
        if (Type == 1)
            HP_Bar.transform.position = new Vector3(transform.position.x, transform.position.y + 3.5f, transform.position.z);
        else if (Type == 2)
            HP_Bar.transform.position = new Vector3(transform.position.x, transform.position.y - 3.5f, transform.position.z);


        //If Player touch the joystick, ready to move
        if (joystick.isPressed && !bDead && !bSkilling && !bAttacking) {

            // With item 39, each second of walking adds 0.01 to DeadmanStack, reaching the 0.05
            // cap after 5 s. The trail's start alpha is the stack × 20, so it rises from 0 to 1.
            if(OwnedSpecialItem[39]) {
                DeadmanStack += Time.deltaTime * 0.01f;
                if (DeadmanStack >= 0.05f)
                    DeadmanStack = 0.05f;
                DeadmanEffect.GetComponent<TrailRenderer>().startColor =
                    new Color(1, 1, 1, DeadmanStack * 20);
            }

            //Animation
            if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Walk")) {
                // isWalk fires only when the Walk state is not already current, so the trigger is
                // not set again every frame.
                anim.SetTrigger("isWalk");
            }

            //Move when East Direction
            if (joystick.dir.x > 0) {
                // Translate moves per frame, not per second. Speed 0.15 plus a full stack of 0.05
                // moves 0.2 units each frame. The sign of the x scale flips the sprite toward the
                // direction of travel, and player 2 keeps y at -2.
                transform.Translate(1 * Speed + DeadmanStack, 0, 0);
                if(Type == 1)
                    transform.localScale = new Vector3(-2, 2, 2);
                else if (Type == 2)
                    transform.localScale = new Vector3(-2, -2, 2);
            }

            //Move when West Direction
            else if (joystick.dir.x < 0) {
                transform.Translate(-1 * Speed - DeadmanStack, 0, 0);
                if (Type == 1)
                    transform.localScale = new Vector3(2, 2, 2);
                else if (Type == 2)
                    transform.localScale = new Vector3(2, -2, 2);
            }

            //Player 1 Bounds forbid
            if (Type == 1) {
                //x axis
                if (transform.position.x < -18.5f)
                    transform.position = new Vector3(-18.5f, transform.position.y, 0);
                // Both players are held between x -18.5 and 18.5, and clamping also sets z to 0.
                if (transform.position.x > 18.5f)
                    transform.position = new Vector3(18.5f, transform.position.y, 0);
            }
            else if(Type == 2) {
                if (transform.position.x < -18.5f)
                    transform.position = new Vector3(-18.5f, transform.position.y, 0);
                if (transform.position.x > 18.5f)
                    transform.position = new Vector3(18.5f, transform.position.y, 0);
            }
           

        }
        else {
            //Animation
            if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Idle")) {
                // Idle is not triggered during the dash, so the skill animation is not cut off.
                if(!bSkilling)
                    anim.SetTrigger("isIdle");
            }
        }

    }

    //Q Skill process and activate cooldown
    public void Q_Skill() {
        // Q_SkillAvailable is not checked here; this call fires whenever both sides are alive. It
        // starts the cooldown at its full length, dims the arrow and shoots through Attacking.
        if (!bDead && !Enemy.bDead) {
            Arrow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
            Q_SkillAvailable = false;
            Q_SkillButton.enabled = false;
            Q_Skill_CoolTimer = Q_Skill_Cooldown;
            Attacking();
            // GameEngine.QStack goes up by one for every cast.
            GameEngine.QStack++;
        }

    }

    //Rotate Arrow image depends on Joystick Drag position
    void Aim() {

        // Runs only in GameEngine.AimTestMode. The arrow's animator is turned off and the arrow is
        // rotated to the joystick angle, offset by -90 for player 1 and +180 for player 2. A
        // joystick direction of (0, 1) gives 90°, so player 1's arrow gets z 0 and player 2's gets
        // 270.
        if(GameEngine.AimTestMode) {
            Arrow.GetComponent<Animator>().enabled = false;
            float angle = Mathf.Atan2(joystick.dir.y, joystick.dir.x) * Mathf.Rad2Deg;
            if (Type == 1)
                Arrow.transform.transform.rotation = Quaternion.Euler(0, 0, angle - 90);
            else if (Type == 2)
                Arrow.transform.transform.rotation = Quaternion.Euler(0, 0, angle + 180);
        }
    }

    void Attacking() {

        // The arrow angle is read before the sound and item steps and is used to rotate the bullet
        // image.
        float rotateZ = Arrow.transform.eulerAngles.z;
        //Play effect sound
        if(PlayerData.Sound == 0) {
            if (GameEngine.Mode == GameEngine.GameMode.Solo) {
                if (PlayerData.selectedSkin == 10)
                    Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Start);
                else if (PlayerData.selectedSkin == 9)
                    Global.soundAudio.PlayOneShot(Global.Pulse_Q_Start);
                else if (PlayerData.selectedSkin == 8)
                    Global.soundAudio.PlayOneShot(Global.Arcade_Q_Start);
                else
                    Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Start);
            }
            else {
                if (this.skinName == "Ezreal_11(Clone)")
                    Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Start, 1.0F);
                else if (this.skinName == "Ezreal_10(Clone)")
                    Global.soundAudio.PlayOneShot(Global.Pulse_Q_Start, 1.0F);
                else if (this.skinName == "Ezreal_9(Clone)")
                    Global.soundAudio.PlayOneShot(Global.Arcade_Q_Start, 1.0F);
                else
                    Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Start);
            }
           
        }
       

        // AttackStiffen stops walking for 0.1 s after the shot.
        StartCoroutine(AttackStiffen());

        // With item 5, 21 or 22, each cast counts toward 2, and on the second one the sheen
        // effects appear. A Q cast with the count already at 2 sets bAddDamage; E only counts.
        if (OwnedSpecialItem[5] | OwnedSpecialItem[21] | OwnedSpecialItem[22]) {
            if (!bAddDamage) {
                if (nAddAttackStack < 2) {
                    nAddAttackStack++;
                    if (nAddAttackStack == 2) {
                        SheenEffect_L.SetActive(true);
                        SheenEffect_R.SetActive(true);
                    }
                }
                else if (nAddAttackStack == 2) {
                    bAddDamage = true;
                }
            }
        }

        if (Type == 1) {
            // Player 1 shoots along the arrow angle plus 90 and player 2 along minus 90. An arrow
            // at z 0 sends player 1's shot along (0, 1) and player 2's along (0, -1).
            Dir = new Vector3(Mathf.Cos((Arrow.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), 
                Mathf.Sin((Arrow.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), 0);
            Dir.Normalize();
        }
        else if (Type == 2) {
            Dir = new Vector3(Mathf.Cos((Arrow.transform.eulerAngles.z - 90) * Mathf.Deg2Rad),
                Mathf.Sin((Arrow.transform.eulerAngles.z - 90) * Mathf.Deg2Rad), 0);
            Dir.Normalize();
        }

        if (this.Type == 1) {
            // Reuses the first inactive bullet in GameEngine.Bullets and returns. If every pooled
            // bullet is active, or the pool is empty, a new one is loaded from Resources, added to
            // the pool and fired. Player 1's bullets get layer 9 and scale 2.
            if (GameEngine.Bullets.Count > 0) {
                for (int i = 0; i < GameEngine.Bullets.Count; i++) {
                    if (!GameEngine.Bullets[i].activeInHierarchy) {
                        GameEngine.Bullets[i].GetComponent<Bullet>().p = GetComponent<Player>();
                        GameEngine.Bullets[i].SetActive(true);
                        GameEngine.Bullets[i].layer = 9;
                        GameEngine.Bullets[i].transform.localScale = new Vector3(2, 2, 2);
                        GameEngine.Bullets[i].transform.position = Arrow.transform.position;
                        GameEngine.Bullets[i].GetComponent<Bullet>().BulletImage.transform.eulerAngles = new Vector3(0, 0, rotateZ);
                        GameEngine.Bullets[i].GetComponent<Bullet>().Dir = Dir;
                        // Random.Range with ints returns 0 to 99, so Crit 30 crits on 30 of 100
                        // outcomes. A crit deals (int)(Attack × CritDMG), e.g. 30 × 2 = 60.
                        if (Crit > 0) {
                            int nCrit = UnityEngine.Random.Range(0, 100);
                            if (nCrit < Crit) {
                                GameEngine.Bullets[i].GetComponent<Bullet>().Damage = (int)(Attack * CritDMG);
                                GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = true;
                            }
                            else {
                                GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack;
                                GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = false;
                            }
                        }
                        else {
                            GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack;
                            GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = false;
                        }

                        return;
                    }

                }

                if (GameEngine.Bullets[GameEngine.Bullets.Count - 1].activeInHierarchy) {
                    GameObject Instant = Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject;
                    GameEngine.Bullets.Add(Instant);
                    Instant.GetComponent<Bullet>().p = GetComponent<Player>();
                    Instant.SetActive(true);
                    Instant.layer = 9;
                    Instant.transform.localScale = new Vector3(2, 2, 2);
                    Instant.transform.position = Arrow.transform.position;
                    Instant.GetComponent<Bullet>().BulletImage.transform.eulerAngles = new Vector3(0, 0, rotateZ);
                    Instant.GetComponent<Bullet>().Dir = Dir;
                    if (Crit > 0) {
                        int nCrit = UnityEngine.Random.Range(0, 100);
                        if (nCrit < Crit) {
                            Instant.GetComponent<Bullet>().Damage = (int)(Attack * CritDMG);
                            Instant.GetComponent<Bullet>().bCrit = true;
                        }
                        else {
                            Instant.GetComponent<Bullet>().Damage = Attack;
                            Instant.GetComponent<Bullet>().bCrit = false;
                        }
                    }
                    else {
                        Instant.GetComponent<Bullet>().Damage = Attack;
                        Instant.GetComponent<Bullet>().bCrit = false;
                    }
                }
            }
            else {
                GameObject Instant = Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject;
                GameEngine.Bullets.Add(Instant);
                Instant.GetComponent<Bullet>().p = GetComponent<Player>();
                Instant.SetActive(true);
                Instant.layer = 9;
                Instant.transform.localScale = new Vector3(2, 2, 2);
                Instant.transform.position = Arrow.transform.position;
                Instant.GetComponent<Bullet>().BulletImage.transform.eulerAngles = new Vector3(0, 0, rotateZ);
                Instant.GetComponent<Bullet>().Dir = Dir;
                if (Crit > 0) {
                    int nCrit = UnityEngine.Random.Range(0, 100);
                    if (nCrit < Crit) {
                        Instant.GetComponent<Bullet>().Damage = (int)(Attack * CritDMG);
                        Instant.GetComponent<Bullet>().bCrit = true;
                    }
                    else {
                        Instant.GetComponent<Bullet>().Damage = Attack;
                        Instant.GetComponent<Bullet>().bCrit = false;
                    }
                }
                else {
                    Instant.GetComponent<Bullet>().Damage = Attack;
                    Instant.GetComponent<Bullet>().bCrit = false;
                }
            }
        }
        else if (this.Type == 2) {
            // Same pooling as player 1, but with layer 11 and y scale -2 for player 2's bullets.
            if (GameEngine.Bullets.Count > 0) {
                for (int i = 0; i < GameEngine.Bullets.Count; i++) {
                    if (!GameEngine.Bullets[i].activeInHierarchy) {
                        GameEngine.Bullets[i].GetComponent<Bullet>().p = GetComponent<Player>();
                        GameEngine.Bullets[i].SetActive(true);
                        GameEngine.Bullets[i].layer = 11;
                        GameEngine.Bullets[i].transform.localScale = new Vector3(2, -2, 2);
                        GameEngine.Bullets[i].transform.position = Arrow.transform.position;
                        GameEngine.Bullets[i].GetComponent<Bullet>().BulletImage.transform.eulerAngles = new Vector3(0, 0, rotateZ);
                        GameEngine.Bullets[i].GetComponent<Bullet>().Dir = Dir;
                        if (Crit > 0) {
                            int nCrit = UnityEngine.Random.Range(0, 100);
                            if (nCrit < Crit) {
                                GameEngine.Bullets[i].GetComponent<Bullet>().Damage = (int)(Attack * CritDMG);
                                GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = true;
                            }
                            else {
                                GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack;
                                GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = false;
                            }
                        }
                        else {
                            GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack;
                            GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = false;
                        }
                        return;
                    }
                }
                if (GameEngine.Bullets[GameEngine.Bullets.Count - 1].activeInHierarchy) {
                    GameObject Instant = Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject;
                    GameEngine.Bullets.Add(Instant);
                    Instant.GetComponent<Bullet>().p = GetComponent<Player>();
                    Instant.SetActive(true);
                    Instant.layer = 11;
                    Instant.transform.localScale = new Vector3(2, -2, 2);
                    Instant.transform.position = Arrow.transform.position;
                    Instant.GetComponent<Bullet>().BulletImage.transform.eulerAngles = new Vector3(0, 0, rotateZ);
                    Instant.GetComponent<Bullet>().Dir = Dir;
                    if (Crit > 0) {
                        int nCrit = UnityEngine.Random.Range(0, 100);
                        if (nCrit < Crit) {
                            Instant.GetComponent<Bullet>().Damage = (int)(Attack * CritDMG);
                            Instant.GetComponent<Bullet>().bCrit = true;
                        }
                        else {
                            Instant.GetComponent<Bullet>().Damage = Attack;
                            Instant.GetComponent<Bullet>().bCrit = false;
                        }
                    }
                    else {
                        Instant.GetComponent<Bullet>().Damage = Attack;
                        Instant.GetComponent<Bullet>().bCrit = false;
                    }
                }
            }
            else {
                GameObject Instant = Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject;
                GameEngine.Bullets.Add(Instant);
                Instant.GetComponent<Bullet>().p = GetComponent<Player>();
                Instant.SetActive(true);
                Instant.layer = 11;
                Instant.transform.localScale = new Vector3(2, -2, 2);
                Instant.transform.position = Arrow.transform.position;
                Instant.GetComponent<Bullet>().BulletImage.transform.eulerAngles = new Vector3(0, 0, rotateZ);
                Instant.GetComponent<Bullet>().Dir = Dir;
                if (Crit > 0) {
                    int nCrit = UnityEngine.Random.Range(0, 100);
                    if (nCrit < Crit) {
                        Instant.GetComponent<Bullet>().Damage = (int)(Attack * CritDMG);
                        Instant.GetComponent<Bullet>().bCrit = true;
                    }
                    else {
                        Instant.GetComponent<Bullet>().Damage = Attack;
                        Instant.GetComponent<Bullet>().bCrit = false;
                    }
                }
                else {
                    Instant.GetComponent<Bullet>().Damage = Attack;
                    Instant.GetComponent<Bullet>().bCrit = false;
                }
            }

        }
    }

    /// <summary>
    /// Sets bAttacking for 0.1 s; Move does not walk while it is set.
    /// </summary>
    IEnumerator AttackStiffen() {
        bAttacking = true;
        yield return new WaitForSeconds(0.1f);
        bAttacking = false;
    }


    /// <summary>
    /// Counts each unavailable skill down by frame time, updating the fill ratio and the rounded
    /// seconds label. With a 4.8 s cooldown and 2.6 s left, the fill is about 0.54 and the label
    /// reads 3. Mathf.Round sends halves to the even number, so 2.5 shows 2.
    /// </summary>
    void SkillCooldown() {
        if (!Q_SkillAvailable) {
            Q_Skill_CoolTimer -= Time.deltaTime;
            Q_CooltimeSprite.fillAmount = Q_Skill_CoolTimer / Q_Skill_Cooldown;
            Q_CoolTime.text = Mathf.Round(Q_Skill_CoolTimer).ToString();

            // At zero the skill is ready again and the timer refills to the full cooldown; for Q
            // the arrow also becomes opaque again.
            if (Q_Skill_CoolTimer <= 0) {
                Q_SkillButton.enabled = true;
                Q_CoolTime.text = string.Empty;
                Q_SkillAvailable = true;
                Q_Skill_CoolTimer = Q_Skill_Cooldown;
                Arrow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            }
                
        }
        if (!E_SkillAvailable) {
            E_Skill_CoolTimer -= Time.deltaTime;
            E_CooltimeSprite.fillAmount = E_Skill_CoolTimer / E_Skill_Cooldown;
            E_CoolTime.text = Mathf.Round(E_Skill_CoolTimer).ToString();
            if (E_Skill_CoolTimer <= 0) {
                E_SkillButton.enabled = true;
                E_CoolTime.text = string.Empty;
                E_SkillAvailable = true;
                E_Skill_CoolTimer = E_Skill_Cooldown;
            }

        }
    }

    //E Skill process and activate cooldown
    public void E_Skill() {
        // Like Q, availability is not checked here. It starts the E cooldown, plays the skin's
        // sound, triggers the skill animation and schedules the dash.
        if (!bDead && !Enemy.bDead) {
            E_SkillAvailable = false;
            E_SkillButton.enabled = false;

            if (PlayerData.Sound == 0) {
                if (GameEngine.Mode == GameEngine.GameMode.Solo) {
                    if (PlayerData.selectedSkin == 10)
                        Global.soundAudio.PlayOneShot(Global.StarGuardian_E);
                    else if (PlayerData.selectedSkin == 9)
                        Global.soundAudio.PlayOneShot(Global.Pulse_E);
                    else if (PlayerData.selectedSkin == 8)
                        Global.soundAudio.PlayOneShot(Global.Arcade_E);
                    else
                        Global.soundAudio.PlayOneShot(Global.Ezreal_E);
                }
                else {
                    if (this.skinName == "Ezreal_11(Clone)")
                        Global.soundAudio.PlayOneShot(Global.StarGuardian_E, 1.0F);
                    else if (this.skinName == "Ezreal_10(Clone)")
                        Global.soundAudio.PlayOneShot(Global.Pulse_E, 1.0F);
                    else if (this.skinName == "Ezreal_9(Clone)")
                        Global.soundAudio.PlayOneShot(Global.Arcade_E, 1.0F);
                    else
                        Global.soundAudio.PlayOneShot(Global.Ezreal_E);
                }

            }

            //animation
            anim.SetTrigger("isSkill");

            //Use up to Joystick X Direction
            //Move when Joystick reached bound wall

            //Type is 1 == P1
            if (Type == 1) {
                // The dash target is the current x plus ten times the joystick's x direction, kept
                // within ±18.5 at the same y. At x 12 with dir.x 0.8 the target of 20 is cut to
                // 18.5. The sprite is then flipped toward the target.
                pos = new Vector3(transform.position.x + joystick.dir.x * 10, transform.position.y, 0);
                if (pos.x > 18.5f) {
                    pos.x = 18.5f;
                    pos = new Vector3(pos.x, transform.position.y, 0);
                }
                else if (pos.x < -18.5f) {
                    pos.x = -18.5f;
                    pos = new Vector3(pos.x, transform.position.y, 0);
                }

                //Looking Side
                if (pos.x > transform.position.x)
                    transform.localScale = new Vector3(-2, 2, 2);
                else
                    transform.localScale = new Vector3(2, 2, 2);
            }
            //Type is 2 == P2
            else if (Type == 2) {
                pos = new Vector3(transform.position.x + joystick.dir.x * 10, transform.position.y, 0);
                if (pos.x > 18.5f) {
                    pos.x = 18.5f;
                    pos = new Vector3(pos.x, transform.position.y, 0);
                }
                else if (pos.x < -18.5f) {
                    pos.x = -18.5f;
                    pos = new Vector3(pos.x, transform.position.y, 0);
                }

                //Looking Side
                if (pos.x > transform.position.x)
                    transform.localScale = new Vector3(-2, -2, 2);
                else
                    transform.localScale = new Vector3(2, -2, 2);
            }

            // The timer starts full, and SkillCooldown counts it down because E_SkillAvailable is
            // now false.
            E_Skill_CoolTimer = E_Skill_Cooldown;

            // Walking stays blocked until MoveFlash clears this flag 0.6 s later.
            bSkilling = true;

            StartCoroutine(MoveFlash(pos));


            // E also counts toward the two sheen casts, but only a Q cast turns a full count into
            // bAddDamage.
            if (OwnedSpecialItem[5] | OwnedSpecialItem[21] | OwnedSpecialItem[22]) {
                if (!bAddDamage) {
                    if (nAddAttackStack < 2) {
                        nAddAttackStack++;
                        if (nAddAttackStack == 2) {
                            SheenEffect_L.SetActive(true);
                            SheenEffect_R.SetActive(true);
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// Jumps straight to the target after 0.05 s, with nothing in between, then keeps bSkilling set
    /// for another 0.55 s.
    /// </summary>
    IEnumerator MoveFlash(Vector3 pos) {
        yield return new WaitForSeconds(0.05f);
        this.transform.position = pos;
        yield return new WaitForSeconds(0.55f);
        bSkilling = false;
    }

    /// <summary>
    /// A new slow stops the running one before starting, so only one Slow coroutine changes Speed
    /// at a time.
    /// </summary>
    public void Slowed(float time, float slow) {
        if (slowRoutine != null) StopCoroutine(slowRoutine);
        slowRoutine = StartCoroutine(Slow(time, slow));
    }

    //Slow debuff
    IEnumerator Slow(float time, float slow) {

        // Speed is reduced only when no slow is active, so a renewed slow keeps the first
        // reduction and only refreshes the time. Speed 0.15 with slow 0.4 becomes 0.09. At the end
        // Speed returns to prevSpeed, which also drops any speed-up active at that moment.
        if (!bSlow)
            Speed = Speed * (1f - slow);

        bSlow = true;
        SlowEffect_Particle.rateOverTime = 7;
        yield return new WaitForSeconds(time);
        Speed = prevSpeed;
        SlowEffect_Particle.rateOverTime = 0;
        bSlow = false;
    }

    /// <summary>
    /// Same replace-and-restart pattern as Slowed, using its own handle.
    /// </summary>
    public void SpeedUp(float time, float fast) {
        if (speedUpRoutine != null) StopCoroutine(speedUpRoutine);
        speedUpRoutine = StartCoroutine(ApplySpeedUp(time, fast));
    }

    IEnumerator ApplySpeedUp(float time, float fast) {
        // Applied only when no speed-up is active. 0.15 with fast 0.5 becomes 0.225, and at the
        // end Speed returns to prevSpeed.
        if (!bSpeedUp)
            Speed = Speed * (1 + fast);

        bSpeedUp = true;
        SpeedUpEffect.SetActive(true);
        yield return new WaitForSeconds(time);
        Speed = prevSpeed;
        bSpeedUp = false;
        SpeedUpEffect.SetActive(false);
    }

    /// <summary>
    /// Keeps the handle so that StartSetting can stop the shield at a round reset.
    /// </summary>
    public void GenerateShield(float time, int amount, int index) {
        shieldRoutine = StartCoroutine(Shield(time, amount, index));
    }

    IEnumerator Shield(float time, int amount, int index) {
        if(PlayerData.Sound == 0)
            Global.soundAudio.PlayOneShot(Global.ShieldSound);

        bShield = true;
        bGenerateShield = true;
        // Indexes 31 and 17 scale the shield with the stage: amount 30 on stage 4 gives 120. Any
        // other index cuts Attack to 30%, truncated (30 becomes 9), and gives a flat shield of the
        // amount.
        if (index == 31 | index == 17) { //force of nature or cyclosword
            shield = amount * GameEngine.StageLevel;
        }
        else {
            Attack = (int)(Attack * 0.3f);
            shield = amount;
        }
        ShieldMax = shield;

        yield return new WaitForSeconds(time);

        // Only index 33 puts Attack back from prevAttack when the shield ends.
        if (index == 33)
            Attack = prevAttack;
        shield = 0;
        bShield = false;
        // Redraws the shield gauge at once, because HPStatus runs only when damage arrives.
        Shield_Gauge.fillAmount = (float)shield / (float)ShieldMax;
    }

    /// <summary>
    /// Restarts the 3 s recharge when item 29 is owned. Calling again before it ends pushes the
    /// charge back to 3 s from the new call.
    /// </summary>
    public void ChargingStorm() {
        if (OwnedSpecialItem[29]) {
            StopCoroutine("ChargingStormrazor");
            StartCoroutine("ChargingStormrazor");
        }
    }

    IEnumerator ChargingStormrazor() {
        yield return new WaitForSeconds(3);
        bChragedStorm = true;
    }

    /// <summary>
    /// Restarts the static charge. The coroutine checks item 25 itself and, after 5 s, plays the
    /// charge sound and sets the flag with its effect.
    /// </summary>
    public void Charging() {
        StopCoroutine("ChargingStatic");
        StartCoroutine("ChargingStatic");
    }

    IEnumerator ChargingStatic() {
        if (OwnedSpecialItem[25]) {
            yield return new WaitForSeconds(5);
            if (PlayerData.Sound == 0)
                Global.soundAudio.PlayOneShot(Global.StattikCharge);
            bChargingStatic = true;
            StaticEffect.SetActive(bChargingStatic);
        }

    }

    /// <summary>
    /// A new buff stops the running one first. Because the running buff's bAttackBuff stays set,
    /// the new one reuses the earlier prevAttack and does not multiply Attack again.
    /// </summary>
    public void AttackBuff(float time, float amount) {
        if (attackBuffRoutine != null) StopCoroutine(attackBuffRoutine);
        attackBuffRoutine = StartCoroutine(ApplyAttackBuff(time, amount));
    }

    IEnumerator ApplyAttackBuff(float time, float amount) {
        if (!bAttackBuff) {
            // prevAttack keeps the unbuffed value, so a buff renewed while one runs still ends
            // there. Attack 30 with amount 0.5 becomes 45. Truncation to int drops any fraction.
            prevAttack = Attack;
            Attack = (int)(Attack * (1 + amount));
        }
        
        bAttackBuff = true;
        yield return new WaitForSeconds(time);

        // After the time, Attack returns to the unbuffed snapshot, dropping any other change made
        // to Attack during the buff.
        Attack = prevAttack;

        bAttackBuff = false;
    }
}

/*
 * Runs one enemy fighter for a stage. StartSetting draws items by stage level, sums their stats in
 * CheckStatus, sets item-driven flags in SpecialItemCheck and then derives the final stats.
 * OnEnable builds the floating HP and attack bars, resets combat state and starts the
 * self-restarting StartMove, Skill and AttackTimer coroutines. Each frame Update moves the enemy
 * toward a target, records player positions for aiming and fills the gauges. Damaged routes each
 * hit through a death-dance split, then the shield, then HP, and HPStatus calls Dead at zero HP,
 * which ends all coroutines and starts the victory sequence. Slows, speed-ups, shields and attack
 * buffs each run in their own coroutine and put their values back when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float CritDMG = 2f; // 치명타 피해량
    /// <summary>
    /// Items drawn by ItemCreate. CheckStatus sums their stats, so a duplicate index counts twice
    /// here even though its OwnedSpecialItem flag is set only once.
    /// </summary>
    List<Item> OwnItems = new List<Item>();
    /// <summary>
    /// Indices into Global.ItemList, appended in the same order as OwnItems.
    /// </summary>
    public List<int> ownItemsIndex = new List<int>(); // === 적이 가진 아이템 인덱스
    /// <summary>
    /// One flag per Global.ItemList entry, addressed by item index. StartSetting fills it with
    /// false and ItemCreate marks drawn items. The rest of the class checks fixed indices in it, so
    /// it must hold Global.ItemList.Count entries before OnEnable runs.
    /// </summary>
    public List<bool> OwnedSpecialItem = new List<bool>(); // 스페셜 아이템 체크
    private Animator anim; // 애니메이터
    /// <summary>
    /// Remaining one-second burn ticks for LiandryBleed; LiandryEffect puts it back to 3.
    /// </summary>
    float LiandryTimer = 3f; // 불타는 횟수 체크
    private Player player; // 플레이어 참조
    // ==== UI 오브젝트 변수 ====
    GameObject HP_Bar;
    /// <summary>
    /// fillAmount runs from 0 to 1; HPStatus sets both gauges from current over maximum.
    /// </summary>
    UISprite HP_Gauge;
    UISprite Shield_Gauge;
    GameObject Attack_Bar;
    UISprite Attack_Gauge;
    // == 라니 == //
    public ParticleSystem SlowEffect;
    /// <summary>
    /// Copy of SlowEffect's emission module. Unity's module writes through to the particle system,
    /// so Slow turns the effect on and off by setting rateOverTime to 7 or 0.
    /// </summary>
    public ParticleSystem.EmissionModule SlowEffect_Particle;
    public GameObject SheenEffect_R;
    public GameObject SheenEffect_L;
    public GameObject StaticEffect;
    // ==== 기본 스펙 ==== //
    public float baseSpeed;
    /// <summary>
    /// Base stats are assigned by StartSetting before the final stats are derived from them.
    /// </summary>
    public int baseAttack;
    public int baseHP;
    public int baseDefence;
    // ==== 레벨업 당 증가 스펙 ==== //
    public int IncreaseAttack;
    /// <summary>
    /// Growth per stage level, set by StartSetting from GameEngine.StageLevel.
    /// </summary>
    public int IncreaseHP;
    public int IncreaseDefence;
    public float IncreaseSpeed;
    public float IncreaseCrit;
    // ==== 진짜 스펙들 설정해줄 변수 ==== //
    public int Attack;
    /// <summary>
    /// Final stats computed by StartSetting. Speed is a distance per frame passed to
    /// Vector3.MoveTowards in Move.
    /// </summary>
    public int HPMax;
    public int Defence;
    public float Speed;
    public float Crit;
    public float LifeSteal;
    public float CoolDown;
    // ==== 스페셜 스펙 체크 변수(발광 검 관련) ==== //
    public float DamageReduce;
    /// <summary>
    /// Copy of TotalPierce, set by SpecialItemCheck.
    /// </summary>
    public float Pierce;
    /// <summary>
    /// Set by Attacking once nAddAttackStack is at 2 and another shot fires; the stack counts shots
    /// and dashes up to 2.
    /// </summary>
    public bool bAddDamage;
    public float fAddDamage;
    public int nAddAttackStack;
    // == 수호천사 == //
    public GameObject ShieldEffect;
    // == 가시 갑옷 == //
    public bool bThornsDamage;
    // 영혼의 유대 체크 변수
    public bool bFrozenHearted;
    /// <summary>
    /// True when this enemy's HPMax is below the player's; see CheckDominic for when it is updated.
    /// </summary>
    public bool bDominic; // 턴판돌이 체크
    // == 보호막 관련 ==
    bool bGenerateShield; // 보호막 생성 여부
    /// <summary>
    /// True while a shield from Shield holds; Damaged spends the shield only when this is set.
    /// </summary>
    public bool bShield; // 보호막 갖고 있는지
    public bool bChargingDeadman; // 데드맨 차징 여부
    public bool bZhonya; // 자야 발동시 체크
    public bool bBanshee; // 밴시의 장막 발동시 체크
    public bool Wounds; // 사파이어 크리스탈 사용시 체크
    public bool DuskbladeUse; // 황혼검 사용 시
    /// <summary>
    /// ShieldMax is the shield amount at creation and the denominator of the shield gauge. Update
    /// puts it back to 0 once shield is empty.
    /// </summary>
    public int ShieldMax; // 최대 보호막량
    public int shield; // 현재 보호막량
    /// <summary>
    /// Sums of item stats from CheckStatus; TotalCrit is capped at 100 there.
    /// </summary>
    int TotalAttack;
    int TotalDefence;
    float TotalSpeed;
    int TotalHP;
    int TotalCrit;
    /// <summary>
    /// At most 0.4 after CheckStatus, so the (1 - TotalCooldown) factors in AttackTimer and Skill
    /// shorten waits by at most 40%.
    /// </summary>
    public float TotalCooldown;
    public float TotalPierce;
    public float TotalLifeSteal;
    /// <summary>
    /// Extra distance per frame added to Speed while walking with item 39. Move grows it by 0.01
    /// per second up to a ceiling of 0.05.
    /// </summary>
    public float DeadmanStack;
    /// <summary>
    /// Speed as left by StartSetting. Slow and ApplySpeedUp set Speed back to this value when they
    /// end, not to the value they found.
    /// </summary>
    float prevSpeed;
    public int CurrentHP;
    /// <summary>
    /// True during a dash from Skill until MoveFlash ends; Move does nothing while it is set.
    /// </summary>
    bool bSkilling; // 스킬 발동중일시
    /// <summary>
    /// Set by StartMove and AttackStiffen; cleared when Move reaches its target or a dash starts.
    /// </summary>
    bool bMove; // 이동 가능 여부
    /// <summary>
    /// Static, so one enemy's death or enabling sets it for every Enemy instance.
    /// </summary>
    public static bool bDead; // 적 사망 여부
    /// <summary>
    /// Destination for Move, written by StartMove (a random x) and by Skill (the dash target).
    /// </summary>
    Vector3 pos; // 목적지 더미
    public GameObject DeadmanEffect; // 데드맨
    public GameObject liandryEffect; // 칸드라
    public GameObject wondsEffect; // 상흔 이펙트
    float woundTime; // 상흔
    /// <summary>
    /// Set to true three seconds after the last ChargingStorm call.
    /// </summary>
    public bool bChragedStorm; // 폭풍의 인피니티 대거효과 발동 유무
    /// <summary>
    /// DeathDanceStack is deferred damage still owed; dotDanceDamage is the per-second tick that
    /// DeathDanceBleed pays from it.
    /// </summary>
    int DeathDanceStack;
    int dotDanceDamage;
    public GameObject SpeedUpEffect;
    /// <summary>
    /// aimPos is the point Aim picks and Attacking fires toward; x, y, avg and ran are working
    /// values of Aim.
    /// </summary>
    Vector3 aimPos;
    float x;
    float y;
    Vector3 avg;
    int randomType;
    float ran;
    /// <summary>
    /// Seconds AttackTimer waits before aiming. Together with DelayAttack it also sets how long the
    /// attack gauge takes to fill.
    /// </summary>
    float Cooltime = 3f;
    /// <summary>
    /// Seconds since the last shot. Update adds frame time and AttackTimer resets it to 0 after
    /// firing.
    /// </summary>
    float currentCool;
    /// <summary>
    /// Wind-up between aiming and firing, redrawn after each shot.
    /// </summary>
    float DelayAttack = 0.3f;
    Vector2 dir;
    /// <summary>
    /// Starts at 0, so the first StartMove picks a destination at once.
    /// </summary>
    float moveInterval;
    /// <summary>
    /// bSlow and bSpeedUp stop a repeated call from multiplying Speed a second time; bSlow also
    /// doubles the Liandry burn.
    /// </summary>
    bool bSlow; // 슬로우 체크
    bool bSpeedUp; // 스핏드업 버프 
    public GameObject StattikHit_Effect;

    /// <summary>
    /// Shared by Shield's non-shield-item path and ApplyAttackBuff to put Attack back afterward.
    /// </summary>
    int prevAttack;

    public bool bChargingStatic; // 스태틱 충전 체크
    bool bAttackBuff; // 공격력 일시 버프 체크
    /// <summary>
    /// Handles of the running slow, speed-up and attack-buff coroutines, so a new call can stop the
    /// old one before starting its own.
    /// </summary>
    Coroutine slowRoutine, speedUpRoutine, attackBuffRoutine;
    public static int GuardianAngel_Cool = 3;
    /// <summary>
    /// Needs StartSetting to have run first: it reads OwnedSpecialItem at indices 25 and 32, and
    /// HPStatus reads CurrentHP and HPMax. Bars and effects are created only when their fields are
    /// null, so re-enabling reuses them. The combat flags, shield and stacks are then reset and the
    /// looping coroutines started.
    /// </summary>
    private void OnEnable()
    {
        player = GameEngine.Player_1.GetComponent<Player>();
        anim = GetComponent<Animator>(); // 애니메이터

        SlowEffect_Particle = SlowEffect.emission;

        // Both bars are parented to the object named "Camera" and moved above the enemy each frame
        // by Update.
        if (HP_Bar == null) // HP_Bar 생성
        {
            HP_Bar = Instantiate(Resources.Load("Prefabs/HP_Bar")) as GameObject;
            HP_Bar.transform.SetParent(GameObject.Find("Camera").transform);
            HP_Bar.transform.localScale = new Vector3(1, 1, 1);
            HP_Gauge = HP_Bar.transform.Find("HP").GetComponent<UISprite>();
            Shield_Gauge = HP_Bar.transform.Find("Shield").GetComponent<UISprite>();
        }
        if (Attack_Bar == null)
        {
            Attack_Bar = Instantiate(Resources.Load("Prefabs/Attack_Bar")) as GameObject;
            Attack_Bar.transform.SetParent(GameObject.Find("Camera").transform);
            Attack_Bar.transform.localScale = new Vector3(1, 1, 1);
            Attack_Gauge = Attack_Bar.transform.Find("Attack").GetComponent<UISprite>();
        }
        // ==== 이펙트 생성 ==== //
        if (DeadmanEffect == null)
        {
            // Effects are parented to this enemy with local offsets, so they follow it and flip
            // with its scale.
            DeadmanEffect = Instantiate(Global.Deadman_Effect);
            DeadmanEffect.transform.SetParent(transform);
            DeadmanEffect.transform.localScale = Vector3.one;
            DeadmanEffect.transform.localPosition = new Vector3(0, 0, 1);
        }
        if (liandryEffect == null)
        {
            liandryEffect = Instantiate(Global.Liandry_Effect);
            liandryEffect.transform.SetParent(transform);
            liandryEffect.transform.localScale = Vector3.one;
            liandryEffect.transform.localPosition = new Vector3(0, -1.27f, 0);
        }
        if (wondsEffect == null)
        {
            wondsEffect = Instantiate(Global.Wounds_Effect);
            wondsEffect.transform.SetParent(transform);
            wondsEffect.transform.localScale = Vector3.one;
            wondsEffect.transform.localPosition = new Vector3(0, 0, -1);
        }
        // With CurrentHP at 0 this calls Dead, so CurrentHP has to be set before the object is
        // enabled.
        HPStatus();

        // bDead is static, so this marks every Enemy alive.
        bDead = false; // 부활
        // === 아이템 스텍 초기화 부분
        if (OwnedSpecialItem[32]) // 황혼검
        {
            DuskbladeUse = true;
        }
        else { DuskbladeUse = false; }
        // Item 25 starts charged on every enable; without it, the charge and its effect are
        // cleared.
        if (OwnedSpecialItem[25])
        {
            if (!bChargingStatic)
            {
                bChargingStatic = true;
                StaticEffect.SetActive(bChargingStatic);
            }
        }
        else
        {
            bChargingStatic = false;
            StaticEffect.SetActive(bChargingStatic);
        }
        // ==============================
        bSkilling = false;
        bMove = false;
        bDead = false;
        bGenerateShield = false;
        bShield = false;
        bAddDamage = false;
        bAttackBuff = false;
        shield = 0;
        DeadmanStack = 0;
        ShieldMax = 0;
        bSpeedUp = false;
        SpeedUpEffect.SetActive(false);
        SheenEffect_L.SetActive(false);
        SheenEffect_R.SetActive(false);
        SlowEffect_Particle.rateOverTime = 0f;
        bSlow = false;
        nAddAttackStack = 0;
        // Reads the player's item 34, not this enemy's; it lengthens this enemy's attack cooldown
        // in AttackTimer.
        if (GameEngine.Player_1.GetComponent<Player>().OwnedSpecialItem[34])
        {
            bFrozenHearted = true;
        }
        else
        {
            bFrozenHearted = false;
        }

        // Each of these coroutines restarts itself at its end, so one start per enable keeps
        // movement, dashing and attacking looping. They go by name, so the player's death can
        // stop them in Update.
        StartCoroutine("StartMove");
        StartCoroutine("Skill");
        StartCoroutine("AttackTimer");
        // Starts the bleed loop only when item 41 is owned.
        DeathDanceEffect();
    }
    /*----------------------
     * 적 스펙 초기 설정
    -----------------------*/
    public void StartSetting()
    {
        // One false per Global.ItemList entry, so item indices can address the flags directly;
        // ItemCreate and SpecialItemCheck depend on this.
        for (int i = 0; i < Global.ItemList.Count; ++i) // 스페셜 아이템 소유 체크
        { OwnedSpecialItem.Add(false); }

        baseSpeed = 0.15f; baseAttack = 30; baseHP = 100; baseDefence = 0;
        // Added once, not scaled by level, in Attack below. StageLevel 1 gives (int)1.5 - 1 = 0;
        // StageLevel 10 gives 15 - 1 = 14.
        IncreaseAttack = (int)(GameEngine.StageLevel * 1.5f) - 1; // 공격력 1/1.5 증가
        // StageLevel 10 gives (int)(30 * 1.5) = 45 HP per level after the first.
        IncreaseHP = (int)(30 * (1 + GameEngine.StageLevel * 0.05f));
        IncreaseDefence = 1;
        // StageLevel 10 gives 0.02 * 1.25 = 0.025 speed factor per level after the first.
        IncreaseSpeed = 0.02f * (1 + GameEngine.StageLevel * 0.025f);
        IncreaseCrit = 0f;

        // With bPreventEnemyItemSetting set, no new items are drawn.
        if (!GameEngine.bPreventEnemyItemSetting)
        {
            ItemCreate(); // 적 아이템 생성
        }
        SpecialItemCheck(); // 스페셜 아이템 체크
        CheckStatus(); // 스펙 체크

        // StageLevel 10 without items: 100 + 45 * 9 = 505.
        HPMax = baseHP + IncreaseHP * (GameEngine.StageLevel - 1) + TotalHP; // 최총 체력
        // Item speed adds to the base multiplier. StageLevel 10 without items gives 0.15 * (0.025
        // * 9 + 1) = 0.18375 per frame.
        Speed = baseSpeed * (IncreaseSpeed * (GameEngine.StageLevel - 1) + (1 + TotalSpeed)); // 최총 이속
        // StageLevel 10 without items: 30 + 14 = 44.
        Attack = baseAttack + IncreaseAttack + TotalAttack; // 최총 공격력
        // StageLevel 10 without items: 0 + 1 * 9 = 9.
        Defence = baseDefence + IncreaseDefence * (GameEngine.StageLevel - 1) + TotalDefence; // 최총 방어력
        Crit = TotalCrit;
        // Item 28 doubles crit after CheckStatus capped it at 100, so the cap is applied again
        // below: 40 becomes 80, and 60 becomes 100.
        if (OwnedSpecialItem[28])
        {
            Crit *= 2;
        }
        CritDMG = 2f;

        // Keeps the per-frame step at most 0.75 units.
        if (Speed > 0.75f)
        {
            Speed = 0.75f;
        }
        if (Crit >= 100)
        {
            Crit = 100;
        }

        // Snapshot taken after the caps; the slow and speed-up coroutines restore Speed to it.
        prevSpeed = Speed;
        CurrentHP = HPMax; // 최대 체력일때 시작
    }

    /// <summary>
    /// Restarting by name makes the new duration replace any wounds still running instead of adding
    /// to them.
    /// </summary>
    public void StartWounds(float time)
    {
        woundTime = time;
        StopCoroutine("CheckWounds");
        StartCoroutine("CheckWounds");
    }

    /// <summary>
    /// Wounds stays true, with its effect shown, for woundTime seconds.
    /// </summary>
    IEnumerator CheckWounds()
    {
        Wounds = true;
        wondsEffect.SetActive(Wounds);
        yield return new WaitForSeconds(woundTime);
        Wounds = false;
        wondsEffect.SetActive(Wounds);
    }

    /// <summary>
    /// Applies a two-second, 30% slow one second after it is started.
    /// </summary>
    IEnumerator SlowTest()
    {
        yield return new WaitForSeconds(1f);
        Slowed(2f, 0.3f);
    }

    /// <summary>
    /// Below stage 7 it draws StageLevel items from indices 0–4. Stages 7 to 14 draw six items: the
    /// first StageLevel - 6 from 5–20 and the rest from 0–4. From stage 15 on it draws six through
    /// CheckSterak. Random.Range with int bounds excludes the upper bound, and the same index can
    /// be drawn more than once.
    /// </summary>
    private void ItemCreate()
    {
        // 스테이지 레벨에 따른 아이템 생성
        OwnItems.Clear();
        // StageLevel 3 gives three items, each from indices 0 to 4.
        if (GameEngine.StageLevel < 7)
        {
            for (int i = 0; i < GameEngine.StageLevel; ++i)
            {
                int index = Random.Range(0, 5);
                OwnItems.Add(Global.ItemList[index]);
                ownItemsIndex.Add(index);
                OwnedSpecialItem[index] = true;
            }
        }
        else if (GameEngine.StageLevel >= 7 && GameEngine.StageLevel < 15)
        {

            // StageLevel 9: i = 0–2 draw from 5–20 and i = 3–5 from 0–4.
            for (int i = 0; i < 6; ++i)
            {
                if (i < GameEngine.StageLevel - 6)
                {
                    int index = Random.Range(5, 21);
                    OwnItems.Add(Global.ItemList[index]);
                    ownItemsIndex.Add(index);
                    OwnedSpecialItem[index] = true;
                }
                else
                {
                    int index = Random.Range(0, 5);
                    OwnItems.Add(Global.ItemList[index]);
                    ownItemsIndex.Add(index);
                    OwnedSpecialItem[index] = true;
                }
            }

        }
        else if (GameEngine.StageLevel >= 15 && GameEngine.StageLevel < 23)
        {
            // Stages 15 to 22 draw from index 5 up.
            for (int i = 0; i < 6; ++i)
            {
                int index = CheckSterak();
                OwnItems.Add(Global.ItemList[index]);
                ownItemsIndex.Add(index);
                OwnedSpecialItem[index] = true;
            }
        }
        else
        {
            // Beyond stage 22, CheckSterak raises the lowest index to 21.
            for (int i = 0; i < 6; ++i)
            {
                int index = CheckSterak();
                OwnItems.Add(Global.ItemList[index]);
                ownItemsIndex.Add(index);
                OwnedSpecialItem[index] = true;
            }
        }
    }

    /// <summary>
    /// The lower bound is 5 for stages 15 to 22 and 21 otherwise; the upper bound,
    /// Global.ItemList.Count, is exclusive, so the list must be longer than the lower bound.
    /// </summary>
    private int CheckSterak()
    {
        if (GameEngine.StageLevel >= 15 && GameEngine.StageLevel < 23)
        {
            return Random.Range(5, Global.ItemList.Count);
        }
        else
        {
            return Random.Range(21, Global.ItemList.Count);
        }
    }
    /*-----------------------------------
     * 보유중인 아이템이 있을 시 스펙 체크
    -------------------------------------*/
    public void CheckStatus()
    {
        // Recomputes the totals from zero on each call, so it can be rerun after OwnItems changes
        // without stacking.
        TotalAttack = 0;
        TotalDefence = 0;
        TotalHP = 0;
        TotalCrit = 0;
        TotalSpeed = 0f;
        TotalCooldown = 0f;
        TotalLifeSteal = 0f;
        if (OwnItems.Count > 0)
        {
            for (int i = 0; i < OwnItems.Count; ++i)
            {
                TotalAttack += OwnItems[i].attack;
                TotalDefence += OwnItems[i].defence;
                TotalHP += OwnItems[i].HP;
                TotalCrit += OwnItems[i].crit;
                TotalCooldown += OwnItems[i].cool;
                TotalSpeed += OwnItems[i].speed;
                TotalLifeSteal += OwnItems[i].lifesteal;
            }
        }
        // Caps cooldown reduction at 40% and crit at 100. TotalLifeSteal has no cap and becomes
        // LifeSteal.
        if (TotalCooldown >= 0.4f)
        {
            TotalCooldown = 0.4f;
        }
        if (TotalCrit >= 100)
        {
            TotalCrit = 100;
        }
        LifeSteal = TotalLifeSteal;
    }
    /*----------------------
     * 스페셜 아이템 체크
    -----------------------*/
    public void SpecialItemCheck()
    {
        // === 가시 갑옷
        if (OwnedSpecialItem[33])
        {
            bThornsDamage = true;
        }
        else
        {
            bThornsDamage = false;
        }
        // === 무력화 단검
        if (OwnedSpecialItem[38]) // 무력화 단검(장검) 품절 -> 관통 적용[35%]
        {
            // Pierce takes the first match in the order 38, 42, 20, and item 32 adds 0.1 to
            // whichever matched; 32 alone gives 0.1. Items 42 and 32 together give 0.35.
            TotalPierce = 0.35f;
            if (OwnedSpecialItem[32]) // 황혼검
            {
                TotalPierce = 0.45f;
            }
        }
        else if (OwnedSpecialItem[42]) // 무력화 단검 착용 시
        {
            TotalPierce = 0.25f;
            if (OwnedSpecialItem[32]) // 황혼검
            {
                TotalPierce = 0.35f;
            }
        }
        else if (OwnedSpecialItem[20]) // 도란의 단검
        {
            TotalPierce = 0.1f;
            if (OwnedSpecialItem[32]) // 황혼검
            {
                TotalPierce = 0.2f;
            }
        }
        else if (OwnedSpecialItem[32])
        {
            TotalPierce = 0.1f;
        }
        else
        {
            TotalPierce = 0f;
        }
        Pierce = TotalPierce;
        // === 감소 체크
        if (OwnedSpecialItem[10] | OwnedSpecialItem[24]) // 갑옷 혹은 도란의 방패 체크
        {
            // DamageReduce is added to, not assigned, and returns to 0 only when neither item 10
            // nor 24 is held. Both items on a first call give 0.17.
            if (OwnedSpecialItem[10]) // 도란의 방패(석궁) 보유시
            {
                DamageReduce += 0.05f; // 갑옷의 5% 피해 감소
            }
            if (OwnedSpecialItem[24]) // 도란의 방패(양손검) 보유시
            {
                DamageReduce += 0.12f; // 12%로 상승 
            }
        }
        else if (!OwnedSpecialItem[10] && !OwnedSpecialItem[24])
        {
            DamageReduce = 0;
        }
    }
    /*--------------------------
     * HP바 위치 갱신 및 사망시 Destroy
    --------------------------*/
    private void Update()
    {
        // The bars track the enemy 3.5 and 4 units above it every frame, alive or not, until Dead
        // destroys them.
        if (HP_Bar != null) // HP_Bar 위치
        {
            HP_Bar.transform.position = new Vector3(transform.position.x, transform.position.y + 3.5f, transform.position.z);
        }
        if (Attack_Bar != null)
        {
            Attack_Bar.transform.position = new Vector3(transform.position.x, transform.position.y + 4f, transform.position.z);
        }
        // Nothing in this block runs before the game starts or after death, so movement and gauge
        // filling stop there.
        if (GameEngine.bGameStart && !bDead) // 게임이 시작했고 살아있다면
        {
            CheckDominic(); // 턴판돌이 체크
            AddPosition(); // 플레이어 위치값 큐에 저장
            Move(); // 이동
            currentCool += Time.deltaTime;
            // Full when currentCool reaches Cooltime + DelayAttack: with 3 and 0.3 it fills in 3.3
            // seconds, and AttackTimer resets currentCool at the shot.
            Attack_Gauge.fillAmount = currentCool / (Cooltime + DelayAttack);

            // ShieldMax is zeroed once the shield runs out, so the next shield sets a fresh
            // maximum.
            if (shield > 0)
            {
                ShieldEffect.SetActive(true);
            }
            else
            {
                ShieldEffect.SetActive(false);
                ShieldMax = 0;
            }
        }
        // These stops take names, so they end the coroutines that were started by name; they
        // repeat every frame while the player is dead.
        if (GameEngine.Player_1.GetComponent<Player>().bDead)
        {
            StopCoroutine("StartMove");
            StopCoroutine("Skill");
            StopCoroutine("ChargingStatic");
            StopCoroutine("AttackTimer");
        }
    }
    /*----------------------
     * 턴판돌이 체크
    -----------------------*/
    private void CheckDominic()
    {
        // bDominic is updated only in Solo mode with item 38; otherwise it keeps its last value.
        if (GameEngine.Mode == GameEngine.GameMode.Solo)
        {
            if (OwnedSpecialItem[38])
            {
                if (HPMax < GameEngine.Player_1.GetComponent<Player>().HPMax)
                {
                    bDominic = true;
                }
                else
                {
                    bDominic = false;
                }
            }
        }
    }
    /*----------------------
     * 체력바 조절 및 뒤짐
    -----------------------*/
    public void HPStatus()
    {
        // Divides by HPMax and ShieldMax as floats. At zero HP it clamps CurrentHP to 0 and calls
        // Dead; since Damaged stops once bDead is set, a killing hit cannot start Dead twice.
        Shield_Gauge.fillAmount = (float)shield / (float)ShieldMax;
        HP_Gauge.fillAmount = (float)CurrentHP / (float)HPMax;
        if (CurrentHP <= 0)
        {
            CurrentHP = 0;
            Dead();
        }
    }

    /// <summary>
    /// Each call resets the burn to three ticks and restarts LiandryBleed by name, so repeated hits
    /// prolong the burn rather than stack it.
    /// </summary>
    public void LiandryEffect()
    {
        LiandryTimer = 3f;
        StopCoroutine("LiandryBleed");
        StartCoroutine("LiandryBleed");
    }

    /// <summary>
    /// Only item 29 charges the storm; restarting makes the three seconds count from the last call.
    /// </summary>
    public void ChargingStorm()
    {
        if (OwnedSpecialItem[29])
        {
            StopCoroutine("ChargingStormrazor");
            StartCoroutine("ChargingStormrazor");
        }
    }

    IEnumerator ChargingStormrazor()
    {
        yield return new WaitForSeconds(3f);
        bChragedStorm = true;
    }
    /// <summary>
    /// Loops as long as the object runs. While ticks remain it deals one tick per second; after
    /// that it hides the effect and waits a frame.
    /// </summary>
    IEnumerator LiandryBleed()
    {
        while (true)
        {
            if (LiandryTimer > 0)
            {
                liandryEffect.SetActive(true);
                int dmg = 0;
                if (bSlow)
                {
                    // 4% of HPMax while slowed, 2% otherwise, and at least 1: HPMax 505 gives 20
                    // or 10. Passing Bleed as true skips the hit sound and the death-dance split.
                    dmg = (int)(HPMax * 0.04f);
                    if (dmg < 1)
                    {
                        dmg = 1;
                    }
                    Damaged(dmg, false, true, true);
                }
                else
                {
                    dmg = (int)(HPMax * 0.02f);
                    if (dmg < 1)
                    {
                        dmg = 1;
                    }
                    Damaged(dmg, false, true, true);
                }

                // The tick count drops only after the one-second wait, so three ticks last about
                // three seconds.
                yield return new WaitForSeconds(1f);
                LiandryTimer--;
            }
            else
            {
                liandryEffect.SetActive(false);
            }


            yield return null;
        }
    }

    /// <summary>
    /// Starts DeathDanceBleed by name; Dead's StopAllCoroutines ends it.
    /// </summary>
    public void DeathDanceEffect()
    {
        if (OwnedSpecialItem[41])
        {
            StartCoroutine("DeathDanceBleed");
        }
    }

    /// <summary>
    /// Each second pays dotDanceDamage from the stack, or the whole rest when the stack is not
    /// larger than the tick, until the stack is empty.
    /// </summary>
    IEnumerator DeathDanceBleed()
    {
        while (true)
        {
            if (DeathDanceStack > 0)
            {
                // A stack of 30 with a tick of 10 pays 10, 10, then the last 10 through the else
                // branch.
                if (DeathDanceStack > dotDanceDamage)
                {
                    Damaged(dotDanceDamage, false, true, true);
                    DeathDanceStack -= dotDanceDamage;
                }
                else
                {
                    Damaged(DeathDanceStack, false, true, true);
                    DeathDanceStack = 0;
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }
    /*-------------------------------
     * 데미지 처리 함수(표창 스크립트에서 호출)
    -------------------------------*/
    public void Damaged(int dmg, bool bCrit, bool bMagicDamage, bool Bleed = false)
    {
        // With item 41, 30% of a direct hit is deferred to the bleed and 70% lands now: dmg 100
        // adds 30 to the stack, sets the tick to stack / 3 = 10 and leaves 70. The tick is
        // recomputed from the whole stack on each hit.
        if (OwnedSpecialItem[41] && !Bleed)
        {
            DeathDanceStack += (int)(dmg * 0.3f);
            dotDanceDamage = DeathDanceStack / 3;
            dmg = (int)(dmg * 0.7f);
            if (dotDanceDamage < 1)
            {
                dotDanceDamage = 1;
            }
        }

        // The hit sound plays only when PlayerData.Sound is 0; the clip follows the player's
        // selected skin.
        if (PlayerData.Sound == 0 && !Bleed)
        {
            if (PlayerData.selectedSkin == 10)
            {
                Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Hit);
            }
            else if (PlayerData.selectedSkin == 9)
            {
                Global.soundAudio.PlayOneShot(Global.Pulse_Q_Hit);
            }
            else if (PlayerData.selectedSkin == 8)
            {
                Global.soundAudio.PlayOneShot(Global.Arcade_Q_Hit);
            }
            else
            {
                Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Hit);
            }
        }
        // No damage is applied once either side is dead.
        if (!bDead && !GameEngine.Player_1.GetComponent<Player>().bDead) // 적이 죽어있지 않을 때 데미지 처리
        {
            // The floating label shows the damage before the shield takes its part.
            GameEngine.engine.LabelPool(bCrit, false, false, bMagicDamage, dmg, transform.position,0); // Label 생성(크리티컬, 방어구X, 마법뎀), 데미지량, 위치

            // A hit larger than the shield breaks it, and only the excess goes on: shield 20 and
            // dmg 50 leave 30 for HP. A hit no larger than the shield passes through unchanged to
            // the shield branch below.
            if (dmg > shield)
            {
                dmg -= shield;
                shield = 0;
                bShield = false;
            }
            // Compares HP after this hit with 30% of HPMax. This fires once per enable, because
            // Shield sets bGenerateShield, and item 32 takes priority and blocks it.
            // StartCoroutine runs Shield up to its first wait at once, so the new shield absorbs
            // this same hit. HPMax 505, HP 160, dmg 50 at level 10 with item 30 makes a 300
            // shield, leaves it at 250 and keeps HP at 160.
            if (CurrentHP - dmg <= HPMax * 0.3f && !bGenerateShield) // 현재 HP가 최대체력의 30% 이하일 때 보호막 생성 가능
            {
                if (OwnedSpecialItem[32])
                {
                }
                else if (OwnedSpecialItem[30]) // 소용돌이 타래 체크
                {
                    // Shield grants 30 per stage level here and 10 per level for item 16.
                    GenerateShield(5f, 30, 31);
                }
                else if (OwnedSpecialItem[16]) // 기사의 맹세 체크
                {
                    GenerateShield(5f, 10, 17);
                }
            }
            if (bShield) // 보호막 생성중일시
            {
                if (dmg > shield) // 보호막 < 데미지
                {
                    int rest = dmg - shield;
                    shield = 0;
                    bShield = false;
                    CurrentHP -= rest;
                }
                else // 보호막 >= 데미지
                {
                    shield -= dmg;
                }
            }
            else // 보호막이 없다면 그대로 데미지만큼
            {
                CurrentHP -= dmg;
            }
            // Redraws the bars and runs Dead when HP reaches 0.
            HPStatus();
        }
    }
    /*------------------------------------------------------ -
     * AI 예측용 플레이어 위치 큐 저장
    ------------------------------------------------------*/
    int QueueStack = 20;
    /// <summary>
    /// The last QueueStack (20) player positions, one per frame in Solo mode, oldest first.
    /// </summary>
    List<Vector3> playerPos = new List<Vector3>();
    void AddPosition()
    {
        if (GameEngine.Mode == GameEngine.GameMode.Solo && GameEngine.bGameStart)
        {
            playerPos.Add(player.transform.position);
            // Drops the oldest entry so at most 20 remain.
            if (playerPos.Count > QueueStack)
            {
                playerPos.Remove(playerPos[0]);
            }
        }
    }

    /*-----------------------------------
     * 1차 방정식(평균 변화율) 공식 적고 랜덤 x값 주기
    ------------------------------------*/
    void Aim()
    {
        // Needs playerPos to hold QueueStack entries. It sums the 19 frame-to-frame moves to get
        // the player's mean move per frame, then scales its x by a random factor in -10..10 so the
        // shot leads or trails the player. A mean of 0.1 per frame with factor 5 aims 0.5 ahead; y
        // stays at the player's height.
        x = 0;
        y = 0;
        for (int i = QueueStack - 1; i > 0; --i)
        {
            x += playerPos[i].x - playerPos[i - 1].x;
            y += playerPos[i].y - playerPos[i - 1].y;
        }
        avg = new Vector3(x / (QueueStack - 1), y / (QueueStack - 1), 0);
        randomType = Random.Range(0, 2);
        ran = Random.Range(-10f, 10f);
        avg.x *= ran;
        aimPos = new Vector3(player.transform.position.x + avg.x, player.transform.position.y, 0);
    }
    /*----------------------
     * 공격 타이머
    -----------------------*/
    public IEnumerator AttackTimer()
    {
        // When the game is over, paused or this enemy is dead at the start of a pass, the loop
        // ends without restarting, and only the next OnEnable starts it again.
        if (!GameEngine.bGameOver && !GameEngine.bPause && !bDead)
        {
            yield return new WaitForSeconds(Cooltime);
            Aim();
            yield return new WaitForSeconds(DelayAttack);
            Attacking(aimPos);
            currentCool = 0;
            // The wind-up shrinks by 0.03 per stage level. Level 10 gives a penalty of 0.3 and a
            // delay of 0.2–0.7 seconds; from level 17 the penalty is capped at 0.5 and the delay
            // falls in 0–0.5.
            float penalty = 0.03f * GameEngine.StageLevel;
            if (penalty >= 0.5f) { penalty = 0.5f; }
            DelayAttack = Random.Range(0.5f - penalty, 1f - penalty);
            // == 영혼의 유대 있을 때 적은 후딜이 애매해짐
            if (bFrozenHearted)
            {
                // Same as the branch below, but with a floor of 2.6 and an upper bound 30% longer.
                Cooltime = Random.Range(2.6f * (1 - TotalCooldown), (8f - 0.3f * GameEngine.StageLevel) * 1.3f * (1 - TotalCooldown));   // 적의 공격 쿨타임
                if (Cooltime < 2.6f * (1 - TotalCooldown))
                {
                    Cooltime = 2.6f * (1 - TotalCooldown);
                }
            }
            else
            {
                // Lower bound 2 and upper bound 8 - 0.3 * level, both times (1 - TotalCooldown).
                // Level 10 with 0.2 cooldown gives 1.6 to 4 seconds. By level 25 the upper bound
                // of 0.4 falls below 1.6, and the clamp holds the wait at 1.6.
                Cooltime = Random.Range(2 * (1 - TotalCooldown), (8f - 0.3f * GameEngine.StageLevel) * (1 - TotalCooldown));   // 적의 공격 쿨타임
                if (Cooltime < 2 * (1 - TotalCooldown))
                {
                    Cooltime = 2 * (1 - TotalCooldown);
                }
            }
            // Restarts by name so Update can stop it by name.
            StartCoroutine("AttackTimer");
        }
    }
    /*-------------------
     * 공격 함수
    -------------------*/
    void Attacking(Vector2 pos)
    {
        // === 방향 벡터
        dir.x = pos.x - transform.position.x;
        // Unit vector from the enemy to the aim point; pos arrives as a Vector2, so z is dropped.
        dir.y = pos.y - transform.position.y;
        dir.Normalize();
        // === 탄의 각도값
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg; // 탄의 기본 각도
        // angle is measured from +x; the bullet image needs it turned a further -90 degrees.
        float Magicangle = angle - 90; // 마법탄은 이미지 보정값을 받아야 해서 
        // 플레이어 공격 소리
        if(PlayerData.Sound == 0)
        {
            // The firing sound plays only when PlayerData.Sound is 0; the clip follows
            // GameEngine.engine.enemyNum.
            if (GameEngine.engine.enemyNum == 10)
            {
                Global.soundAudio.PlayOneShot(Global.StarGuardian_Q_Start);
            }
            else if(GameEngine.engine.enemyNum == 9)
            {
                Global.soundAudio.PlayOneShot(Global.Pulse_Q_Start);
            }
            else if(GameEngine.engine.enemyNum == 8)
            {
                Global.soundAudio.PlayOneShot(Global.Arcade_Q_Start);
            }
            else
            {
                Global.soundAudio.PlayOneShot(Global.Ezreal_Q_Start);
            }
        }
        // 공격 경직
        StartCoroutine(AttackStiffen());
        // 발광검 충전
        if (OwnedSpecialItem[5] | OwnedSpecialItem[21] | OwnedSpecialItem[22])
        {
            // With item 5, 21 or 22, shots raise the stack to 2 and light both sheen effects, and
            // the next shot at 2 sets bAddDamage. While bAddDamage is set, nothing here changes.
            if (!bAddDamage)
            {
                if (nAddAttackStack < 2)
                {
                    nAddAttackStack++;
                    if (nAddAttackStack == 2)
                    {
                        SheenEffect_L.SetActive(true);
                        SheenEffect_R.SetActive(true);
                    }
                }
                else if (nAddAttackStack == 2)
                {
                    bAddDamage = true;
                }
            }
        }
        // 탄 생성
        if (GameEngine.Bullets.Count > 0)
        {
            // Reuses the first inactive pooled bullet and returns. Only when every pooled bullet
            // is active is a new one loaded, added to the pool and set up the same way.
            for (int i = 0; i < GameEngine.Bullets.Count; ++i)
            {
                if (GameEngine.Bullets[i].activeInHierarchy == false)
                {
                    GameEngine.Bullets[i].GetComponent<Bullet>().e = GetComponent<Enemy>();
                    GameEngine.Bullets[i].SetActive(true);
                    GameEngine.Bullets[i].layer = 13;
                    GameEngine.Bullets[i].transform.localScale = new Vector3(2, 2, 2);
                    GameEngine.Bullets[i].transform.position = transform.position;
                    GameEngine.Bullets[i].GetComponent<Bullet>().BulletImage.transform.rotation = Quaternion.Euler(0, 0, Magicangle);
                    GameEngine.Bullets[i].GetComponent<Bullet>().Dir = dir; // 적들은 패턴으로 발사함
                    if (Crit > 0)
                    {
                        // rand runs from 0 to 99, so Crit 25 gives a 25% chance of double Attack.
                        int rand = Random.Range(0, 100);
                        if (rand < Crit)
                        {
                            GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack * 2;
                            GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = true;
                        }
                        else
                        {
                            GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack;
                            GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = false;
                        }
                    }
                    else
                    {
                        GameEngine.Bullets[i].GetComponent<Bullet>().Damage = Attack;
                        GameEngine.Bullets[i].GetComponent<Bullet>().bCrit = false;
                    }
                    return;
                }
            }
            if (GameEngine.Bullets[GameEngine.Bullets.Count - 1].activeInHierarchy == true)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject;
                GameEngine.Bullets.Add(obj);
                obj.GetComponent<Bullet>().e = GetComponent<Enemy>();
                obj.SetActive(true);
                obj.layer = 13;
                obj.transform.localScale = new Vector3(2, 2, 2);
                obj.transform.position = transform.position;
                obj.GetComponent<Bullet>().BulletImage.transform.rotation = Quaternion.Euler(0, 0, Magicangle);
                obj.GetComponent<Bullet>().Dir = dir; // 적들은 패턴으로 발사함
                if (Crit > 0)
                {
                    int rand = Random.Range(0, 100);
                    if (rand < Crit)
                    {
                        obj.GetComponent<Bullet>().Damage = Attack * 2;
                        obj.GetComponent<Bullet>().bCrit = true;
                    }
                    else
                    {
                        obj.GetComponent<Bullet>().Damage = Attack;
                        obj.GetComponent<Bullet>().bCrit = false;
                    }
                }
                else
                {
                    obj.GetComponent<Bullet>().Damage = Attack;
                    obj.GetComponent<Bullet>().bCrit = false;
                }
            }
        }
        else
        {
            // With an empty pool, the first bullet is created here.
            GameObject obj = Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject;
            GameEngine.Bullets.Add(obj);
            obj.GetComponent<Bullet>().e = GetComponent<Enemy>();
            obj.SetActive(true);
            obj.layer = 13;
            obj.transform.localScale = new Vector3(2, 2, 2);
            obj.transform.position = transform.position;
            obj.GetComponent<Bullet>().BulletImage.transform.rotation = Quaternion.Euler(0, 0, Magicangle);
            obj.GetComponent<Bullet>().Dir = dir; // 적들은 패턴으로 발사함
            if (Crit > 0)
            {
                int rand = Random.Range(0, 100);
                if (rand < Crit)
                {
                    obj.GetComponent<Bullet>().Damage = Attack * 2;
                    obj.GetComponent<Bullet>().bCrit = true;
                }
                else
                {
                    obj.GetComponent<Bullet>().Damage = Attack;
                    obj.GetComponent<Bullet>().bCrit = false;
                }
            }
            else
            {
                obj.GetComponent<Bullet>().Damage = Attack;
                obj.GetComponent<Bullet>().bCrit = false;
            }
        }
    }
    /*-------------------------
     * 공격 경직(기존의 BoolChange)
    -------------------------*/
    IEnumerator AttackStiffen()
    {
        // Stops movement for 0.1 seconds per shot, then allows it again toward the current
        // destination.
        bMove = false;
        yield return new WaitForSeconds(0.1f);
        bMove = true;
    }
    /*-------------------------------
     * 이동
    -------------------------------*/
    public IEnumerator StartMove()
    {
        yield return new WaitForSeconds(moveInterval);
        // Picks a random x within -18.5..18.5 on the enemy's current row.
        float x = Random.Range(-18.5f, 18.5f);
        pos = new Vector3(x, this.transform.position.y, this.transform.position.z);
        bMove = true;
        // Level 10 draws 1–4 seconds. From level 25 the upper bound falls to 1 or below, and the
        // clamp holds the interval at 1.
        moveInterval = Random.Range(1f, 6f - 0.2f * GameEngine.StageLevel);
        if (moveInterval < 1f) { moveInterval = 1f; }
        StartCoroutine("StartMove");
    }
    /*---------------------------------------------------
     * 이동 함수
    ---------------------------------------------------*/
    void Move()
    {
        // Movement runs only in a started, unpaused game while alive, not dashing and with bMove
        // set; otherwise the idle animation is requested.
        if (GameEngine.bGameStart && !bDead && !bSkilling && bMove && !GameEngine.bPause)
        {
            // DeadmanStack is kept positive on either facing, since MoveTowards takes a distance
            // and the stack adds to Speed.
            if (pos.x > transform.position.x)
            {
                if (DeadmanStack < 0)
                {
                    DeadmanStack *= -1;
                }
                // A scale x of -2 faces right, toward a target with a larger x.
                transform.localScale = new Vector3(-2, 2, 2);
            }
            else
            {
                if (DeadmanStack < 0)
                {
                    DeadmanStack *= -1;
                }
                transform.localScale = new Vector3(2, 2, 2);
            }
            // MoveTowards lands exactly on pos once it is within one step, so this equality ends
            // the walk.
            if (transform.position != pos)
            {
                if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Walk"))
                {
                    anim.SetTrigger("isWalk");
                }
                // === 데드맨의 흉갑 체크
                if (OwnedSpecialItem[39])
                {
                    if (!DeadmanEffect.activeInHierarchy)
                    {
                        DeadmanEffect.SetActive(true);
                    }
                    // Growth is per second of walking: 0.01 a second reaches the 0.05 cap in five
                    // seconds, and the trail alpha, stack * 20, rises from 0 to 1 with it.
                    DeadmanStack += Time.deltaTime * 0.01f;
                    if (DeadmanStack >= 0.05f)
                    {
                        DeadmanStack = 0.05f;
                    }
                    DeadmanEffect.GetComponent<TrailRenderer>().startColor = new Color(1, 1, 1, DeadmanStack * 20);
                }
                // The step is per frame, so the ground covered per second depends on the frame
                // rate.
                transform.position = Vector3.MoveTowards(transform.position, pos, Speed + DeadmanStack);
            }
            else if (transform.position == pos)
            {
                if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Idle"))
                {
                    if (!bSkilling)
                    {
                        anim.SetTrigger("isIdle");
                    }
                }
                // Clearing bMove stops walking until StartMove or AttackStiffen sets it again.
                bMove = false;
            }
        }
        else
        {
            if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Idle"))
            {
                if (!bSkilling)
                {
                    anim.SetTrigger("isIdle");
                }
            }
        }
    }
    /*-------------------------
     * 스킬 타이머(Dash)
    -------------------------*/
    IEnumerator Skill()
    {
        // The dash wait shortens with level: level 10 draws 5–10 seconds. Cooldown reduction
        // applies only once a bound hits its floor, so level 40 gives 2.5 and 5 times (1 -
        // TotalCooldown).
        float timer_1 = 6f - 0.1f * GameEngine.StageLevel;
        float timer_2 = 12f - 0.2f * GameEngine.StageLevel;
        if (timer_1 < 2.5f) { timer_1 = 2.5f * (1 - TotalCooldown); }
        if (timer_2 < 5f) { timer_2 = 5f * (1 - TotalCooldown); }
        float time = Random.Range(timer_1, timer_2);
        yield return new WaitForSeconds(time);
        // A dead enemy does not restart the loop.
        if (!bDead)
        {
            if(PlayerData.Sound == 0)
            {
                if(GameEngine.engine.enemyNum == 10)
                {
                    Global.soundAudio.PlayOneShot(Global.StarGuardian_E);
                }
                else if(GameEngine.engine.enemyNum == 9)
                {
                    Global.soundAudio.PlayOneShot(Global.Pulse_E);
                }
                else if(GameEngine.engine.enemyNum == 8)
                {
                    Global.soundAudio.PlayOneShot(Global.Arcade_E);
                }
                else
                {
                    Global.soundAudio.PlayOneShot(Global.Ezreal_E);
                }
            }
            anim.SetTrigger("isSkill");
            // The dash target is 10 units toward +x, held within -18.5..18.5.
            pos = new Vector3(transform.position.x + 10f, transform.position.y, 0);
            if (pos.x > 18.5f)
            {
                pos.x = 18.5f;
                pos = new Vector3(pos.x, transform.position.y, 0);
            }
            else if (pos.x < -18.5f)
            {
                pos.x = -18.5f;
                pos = new Vector3(pos.x, transform.position.y, 0);
            }
            if (pos.x > transform.position.x)
            {
                transform.localScale = new Vector3(-2, 2, 2);
            }
            else
            {
                transform.localScale = new Vector3(2, 2, 2);
            }
            // bSkilling blocks Move; MoveFlash clears it 0.6 seconds later.
            bMove = false;
            bSkilling = true;
            StartCoroutine(MoveFlash(pos));
            StartCoroutine("Skill");
            // Dashes also charge the sheen stack, but only Attacking turns a full stack into
            // bAddDamage.
            if (OwnedSpecialItem[5] | OwnedSpecialItem[21] | OwnedSpecialItem[22])
            {
                if (!bAddDamage)
                {
                    if (nAddAttackStack < 2)
                    {
                        nAddAttackStack++;
                        if (nAddAttackStack == 2)
                        {
                            SheenEffect_L.SetActive(true);
                            SheenEffect_R.SetActive(true);
                        }
                    }
                }
            }
        }
    }
    /*-----------------
    * 순간이동
    -----------------*/
    IEnumerator MoveFlash(Vector3 pos)
    {
        // Teleports after 0.05 seconds instead of moving, then keeps the dash state for another
        // 0.55 seconds.
        yield return new WaitForSeconds(0.05f);
        transform.position = pos;
        yield return new WaitForSeconds(0.55f);
        bSkilling = false;
    }
    /*-------------------------
     * 승리 처리(기존 "SendMessage)
    -------------------------*/
    IEnumerator Victory()
    {
        // StageClear runs first; the panel appears after the one-second fade of the player's UI.
        GameEngine.engine.StageClear();
        // 스테이지 증가 아래 애니메이션
        TweenAlpha.Begin(GameEngine.engine.Player_1_UI, 1f, 0f);
        yield return new WaitForSeconds(1f);
        UIManager.uiManager.Victory_Panel.SetActive(true);
        // The reward is 10, plus 3 per level, plus half the play time: level 10 with PlayTime 60
        // gives +70.
        UIManager.uiManager.Victory_Reward_IP.text = "+" + (10 + (GameEngine.StageLevel) * 3 + (int)(GameEngine.PlayTime * 0.5f)).ToString();
    }
    /*-------------------------
     * 죽음(기존의 SendMessage)
    -------------------------*/
    public void Dead()
    {
        if(PlayerData.Sound == 0)
        {
            Global.soundAudio.PlayOneShot(Global.Ezreal_Dead);
        }
        // The gold label shows 300 plus 50 per level past the first, times the gold-rune bonus;
        // level 10 with rune level 0 gives 750.
        GameEngine.engine.LabelPool(false, false, true, false, (int)((300 + (GameEngine.StageLevel - 1) * 50) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase)), transform.position, 0);
        GameEngine.engine.CoinParticle.transform.position = transform.position;
        GameEngine.engine.CoinParticle.SetActive(true);
        // Stops every loop and timed effect on this enemy, so any running slow, buff or shield
        // keeps its current values.
        StopAllCoroutines();
        ShieldEffect.SetActive(false);
        anim.SetTrigger("isDead");
        // bDead is static, so every Enemy now counts as dead until an OnEnable.
        bDead = true;
        Destroy(HP_Bar); Destroy(Attack_Bar);
        // Started after StopAllCoroutines, so the victory sequence keeps running.
        StartCoroutine(Victory());
        StopCoroutine(StartMove());
        StopCoroutine(Skill());
        StopCoroutine(ChargingStatic());
        StopCoroutine(AttackTimer());
        // The lifetime kill count is saved right away.
        ++PlayerData.TotalKill;
        PlayerPrefs.SetInt("TotalKill", PlayerData.TotalKill);
    }
    /*-----------------
     * 슬로우 
    -----------------*/
    public void Slowed(float time, float slow)
    {
        // A new call replaces the running slow. The stopped coroutine never reached its restore,
        // so bSlow stays true and the new one only resets the timer and keeps the first strength:
        // Speed 0.2 slowed by 0.3 becomes 0.14, and a second 0.5 slow leaves it at 0.14.
        if (slowRoutine != null) StopCoroutine(slowRoutine);
        slowRoutine = StartCoroutine(Slow(time, slow));
    }

    IEnumerator Slow(float time, float slow)
    {
        if (!bSlow)
        {
            Speed *= 1 - slow;
        }
        bSlow = true;
        SlowEffect_Particle.rateOverTime = 7f;
        yield return new WaitForSeconds(time);
        // Restores the stage speed, which also cancels any speed-up in progress.
        Speed = prevSpeed;
        SlowEffect_Particle.rateOverTime = 0f;
        bSlow = false;
    }
    /*---------------
     * 속도 부스터
    ---------------*/
    public void SpeedUp(float time, float fast)
    {
        // Same replacement rule as Slowed: a repeat call during a speed-up resets the timer
        // without raising Speed again. A fast of 0.5 turns 0.2 into 0.3.
        if (speedUpRoutine != null) StopCoroutine(speedUpRoutine);
        speedUpRoutine = StartCoroutine(ApplySpeedUp(time, fast));
    }

    IEnumerator ApplySpeedUp(float time, float fast)
    {
        if (!bSpeedUp)
        {
            Speed *= 1 + fast;
        }
        bSpeedUp = true;
        SpeedUpEffect.SetActive(true);
        yield return new WaitForSeconds(time);
        // Also undoes any active slow, since both restore prevSpeed.
        Speed = prevSpeed;
        bSpeedUp = false;
        SpeedUpEffect.SetActive(false);
    }
    /*-----------------
     * 보호막 생성
    -----------------*/
    public void GenerateShield(float time, int amount, int index)
    {
        // Each call starts an independent coroutine; Damaged calls it with indices 31 and 17.
        StartCoroutine(Shield(time, amount, index));
    }
    IEnumerator Shield(float time, int amount, int index)
    {
        if (PlayerData.Sound == 0)
        {
            Global.soundAudio.PlayOneShot(Global.ShieldSound);
        }
        bShield = true;
        bGenerateShield = true;
        // Indices 31 and 17 scale amount by level, so 30 at level 10 gives 300. Any other index
        // takes amount as is and cuts Attack to 30%; prevAttack is put back afterward only for
        // index 33.
        if (index == 31 | index == 17) // 소용돌이 타래 혹은 기사의 맹세
        {
            shield = amount * GameEngine.StageLevel;    
        }
        else // 도란의 깃펜
        {
            prevAttack = Attack;
            Attack = (int)(Attack * 0.3f);
            shield = amount;
        }
        // The gauge shows the shield against this starting amount.
        ShieldMax = shield;
        yield return new WaitForSeconds(time);
        if (index == 33) // 도란의 깃펜
        {
            Attack = prevAttack;
        }
        // The shield lapses after time even if not used up. bGenerateShield stays set, so no
        // second low-HP shield comes before the next enable.
        shield = 0;
        Shield_Gauge.fillAmount = (float)shield / (float)ShieldMax;
        bShield = false;
    }

    /*-----------------
     * 스태틱 충전
    -----------------*/
    public void Charging()
    {
        // Restarts the five-second recharge by name, so a new call discards time already counted.
        StopCoroutine("ChargingStatic");
        StartCoroutine("ChargingStatic");
    }
    /*-----------------
     * 회피
    -----------------*/
    public void Evade()
    {

    }

    /// <summary>
    /// Does nothing without item 25; otherwise, after five seconds it marks the static charge ready
    /// and shows its effect.
    /// </summary>
    IEnumerator ChargingStatic()
    {
        if (OwnedSpecialItem[25])
        {
            yield return new WaitForSeconds(5f);
            if (PlayerData.Sound == 0)
            {
                Global.soundAudio.PlayOneShot(Global.StattikCharge);
            }
            bChargingStatic = true;
            StaticEffect.SetActive(bChargingStatic);
        }
    }
    /*-----------------
     * 공격력 일시 버프
    -----------------*/
    public void AttackBuff(float time, float amount)
    {
        // A call during a buff replaces it. The stopped coroutine leaves bAttackBuff true, so the
        // new one keeps the first boost and only restarts the timer, and its end still restores
        // the saved Attack.
        if (attackBuffRoutine != null) StopCoroutine(attackBuffRoutine);
        attackBuffRoutine = StartCoroutine(ApplyAttackBuff(time, amount));
    }

    IEnumerator ApplyAttackBuff(float time, float amount)
    {
        if (!bAttackBuff)
        {
            // The boost applies only if no attack buff is active, and the unbuffed Attack is kept
            // for its end. amount 0.5 on Attack 40 gives 60.
            prevAttack = Attack;
            Attack = (int)(Attack * (1 + amount));
        }
        bAttackBuff = true;
        yield return new WaitForSeconds(time);
        // Restoring prevAttack also discards any Attack change made in the meantime, such as a
        // Shield cut, since both share this field.
        Attack = prevAttack;
        bAttackBuff = false;
    }
}

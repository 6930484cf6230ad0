/*
 * Moves a pooled projectile and, when its trigger touches another collider, works out and applies
 * the hit. OnEnable reads the owner field, p for a Player shooter or e for an Enemy shooter, to
 * pick the sprite, so the owner must be set before the object is enabled; it also starts a
 * two-second timer that clears the owner and disables the bullet. Update moves the bullet each
 * frame along Dir. OnTriggerEnter2D branches on the bullet's layer and the struck collider's
 * layer, scales Damage from the owner's items and one-shot charges, damages and debuffs the
 * target, heals the owner through Lifesteal or Lifesteal_Enemy, and then clears the owner and crit
 * state and disables the bullet.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour {
    /// <summary>
    /// Direction and speed together: Move multiplies each component by 50 per second, so a Dir of
    /// length 1 covers 50 units a second.
    /// </summary>
    public Vector2 Dir;
    /// <summary>
    /// Raw damage before the target's reduction. Several hit steps multiply or add to it in place,
    /// and nothing here resets it, so it keeps the changed value after the bullet is disabled.
    /// </summary>
    public int Damage;
    public GameObject BulletImage;
    /// <summary>
    /// Whether this shot counts as critical. A charged storm can set it during a hit, and every
    /// damaging hit branch sets it back to false before the bullet is disabled.
    /// </summary>
    public bool bCrit = false;
    /// <summary>
    /// Owner when a Player fires. OnEnable reads it for the sprite, and the layer 9 and 11 hit
    /// branches read it. It is cleared on timeout and on every damaging hit.
    /// </summary>
    public Player p;
    /// <summary>
    /// Owner when an Enemy fires. OnEnable and the layer 13 branch read it. OnEnable checks p
    /// first, so if both are set, the player sprite rules win.
    /// </summary>
    public Enemy e;
    /// <summary>
    /// Scratch value shared by Lifesteal and Lifesteal_Enemy. Each call writes it before reading
    /// it, so it carries nothing from one hit to the next.
    /// </summary>
    int steal;

    /// <summary>
    /// Runs each time the pooled object is enabled. It starts the lifetime timer by name, which is
    /// why the hit code stops it by the same string. If neither p nor e is set, the sprite and tint
    /// from the previous use stay as they were.
    /// </summary>
    private void OnEnable() {
        StartCoroutine("InActive");
        if (p != null) {
            // The tint is reset to white first because only two skin cases recolor the bullet.
            // Without the reset, a tint from an earlier shot would carry over.
            BulletImage.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            // In Solo mode the sprite follows the saved PlayerData.selectedSkin number. In any
            // other mode it follows the name of the shooter's skin object, which is offset by one.
            // For example, selectedSkin 10 and a skinName ending in _11(Clone) both give
            // Star_Bullets.
            if (GameEngine.Mode == GameEngine.GameMode.Solo) {
                if (PlayerData.selectedSkin == 10) {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Star_Bullets");
                }
                else if (PlayerData.selectedSkin == 9) {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/PulseBullets");
                }
                else if (PlayerData.selectedSkin == 8) {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/ArcadeBullet");
                }
                else if (PlayerData.selectedSkin == 11) {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                    // Channels are given as 0–255 values divided by 255: 174, 252, 255 is a pale
                    // cyan tint over the default sprite.
                    BulletImage.GetComponent<SpriteRenderer>().color = new Color(174f / 255f, 252f / 255f, 255f / 255f);
                }
                else if (PlayerData.selectedSkin == 12) {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                    // Same sprite as the case above, but tinted pure red.
                    BulletImage.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
                }
                else {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                }
            }
            else {
                // This is an exact string match, so a name without the (Clone) suffix, or with any
                // other difference, falls to the default sprite.
                if (p.skinName == "Ezreal_11(Clone)") {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Star_Bullets");
                }
                else if (p.skinName == "Ezreal_10(Clone)") {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/PulseBullets");
                }
                else if (p.skinName == "Ezreal_9(Clone)") {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/ArcadeBullet");
                }
                else if (p.skinName == "Ezreal_12(Clone)") {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                    BulletImage.GetComponent<SpriteRenderer>().color = new Color(174f / 255f, 252f / 255f, 255f / 255f);
                }
                else if (p.skinName == "Ezreal_13(Clone)") {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                    BulletImage.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
                }
                else {
                    BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                }
            }
        }
        else if (e != null) {
            BulletImage.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            if (GameEngine.engine.enemyNum == 10) {
                BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Star_Bullets");
            }
            else if (GameEngine.engine.enemyNum == 9) {
                BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/PulseBullets");
            }
            else if (GameEngine.engine.enemyNum == 8) {
                BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/ArcadeBullet");
            }
            else if (GameEngine.engine.enemyNum == 11) {
                BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                BulletImage.GetComponent<SpriteRenderer>().color = new Color(174f / 255f, 252f / 255f, 255f / 255f);
            }
            else if (GameEngine.engine.enemyNum == 12) {
                BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
                BulletImage.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
            }
            else {
                BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Bullets/Ezreal_Q_Bullet");
            }
        }
    }

    /// <summary>
    /// Runs every frame the object is active. Only the hit handler and the timer stop the bullet,
    /// by disabling it.
    /// </summary>
    void Update () {
        Move(Dir);
    }
    
    /// <summary>
    /// Translate moves in local space by default, so Dir is applied along the bullet's own rotated
    /// axes. The parameter hides the field of the same name; Update passes the field in.
    /// </summary>
    public void Move(Vector2 Dir) {
        transform.Translate(Dir.x * Time.deltaTime*50, Dir.y*Time.deltaTime*50, 0);
    }

    /// <summary>
    /// Lifetime limit: two seconds after enabling, the owner references are cleared and the bullet
    /// is disabled. Every damaging hit stops this timer by name before disabling the bullet itself.
    /// </summary>
    IEnumerator InActive() {
        yield return new WaitForSeconds(2);
        p = null;
        e = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles a trigger contact in two passes. The first block only spawns a hit effect. The
    /// second block, keyed on the bullet's layer (9, 11 or 13) and the collider's layer, applies
    /// the hit and disables the bullet. A collider on a layer outside the handled set gets at most
    /// the effect, and the bullet keeps flying.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) {
        // Layer 9 skips the effect on layer 8, layer 11 skips it on 10, and layer 13 skips it on
        // 12. Every other collider gets the effect at its position, even if no damage follows.
        if (gameObject.layer == 9) {
            if (col.gameObject.layer != 8) {
                GameEngine.engine.HitEffectPool(col.transform.position);
            }
        }
        else if (gameObject.layer == 11) {
            if (col.gameObject.layer != 10) {
                GameEngine.engine.HitEffectPool(col.transform.position);
            }
        }
        else if(gameObject.layer == 13) {
            if (col.gameObject.layer != 12) {
                GameEngine.engine.HitEffectPool(col.transform.position);
            }
        }

        // Layer 9 bullets use the owner p and can hit layer 10 Players, layer 14 Creatures and
        // layer 12 Enemies.
        if (gameObject.layer == 9) {
            if (col.gameObject.layer == 10) {
                // Item 42 takes precedence over item 18: a shooter with both applies
                // StartWounds(5), not 3.
                if (p.OwnedSpecialItem[42]) {
                    col.gameObject.GetComponent<Player>().StartWounds(5);
                }
                else if (p.OwnedSpecialItem[18]) {
                    col.gameObject.GetComponent<Player>().StartWounds(3);
                }
                // This check runs before SpecialItemEffect_Player, which clears bAddDamage. If it
                // were moved after that call, the slow would never fire.
                if (p.OwnedSpecialItem[21] && p.bAddDamage) {
                    col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
                }
                // Can double Damage or raise it by half, add a further 20%, and consume the
                // bAddDamage charge. It runs before the storm and dusk steps, so their multipliers
                // stack on the raised value.
                SpecialItemEffect_Player(p);

                float def = col.gameObject.GetComponent<Player>().Defence;
                // Reduction is def*(1-Pierce)/(def+100) plus the target's flat DamageReduce, kept
                // between 0 and 0.9. Example: Defence 100, Pierce 0.2 and DamageReduce 0.1 give
                // 100*0.8/200+0.1 = 0.5, so a Damage of 200 lands as 100. The cap lets at least a
                // tenth of Damage through the main hit, before truncation to int.
                float dmgReduce = def * (1 - p.Pierce) / (def + 100) + col.gameObject.GetComponent<Player>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                // A charged storm forces a crit. If the shot was not already critical, Damage is
                // multiplied by 1.6 plus Crit/0.0075, with the added part capped at 0.4. Example:
                // Crit 0.0015 adds 0.2, so 100 becomes 180; any Crit of 0.003 or more hits the cap
                // and doubles Damage. An already critical shot keeps its Damage but still uses up
                // the charge.
                if (p.bChragedStorm) {
                    if (bCrit == false) {
                        bCrit = true;
                        float val = p.Crit / 0.0075f;
                        if (val > 0.4f) {
                            val = 0.4f;
                        }
                        Damage = (int)(Damage * (1.6f + val));
                    }
                    p.SpeedUp(0.75f, 0.2f);
                    p.bChragedStorm = false;
                    p.ChargingStorm();
                }
                // Consumed on this hit. On a crit, Damage grows by Damage/CritDMG, so 200 with
                // CritDMG 2 becomes 300; otherwise Damage doubles. Because the storm step runs
                // first, a storm-forced crit takes the crit path here.
                if (p.DuskbladeUse) {
                    p.DuskbladeUse = false;
                    if (bCrit) {
                        Damage += (int)(Damage / p.CritDMG);
                    }
                    else {
                        Damage *= 2;
                    }
                }

                // dmgDone is fixed from Damage as it stands at this point. The extra hits below
                // read Damage or dmgDone on their own terms.
                int dmgDone = (int)(Damage * (1 - dmgReduce));
                // DeadmanStack is spent as a separate hit worth stack times 1000, with no defence
                // reduction. A stack of 0.05 deals 50. It is zeroed so it applies only once.
                if (p.DeadmanStack > 0) {
                    col.gameObject.GetComponent<Player>().Damaged((int)((p.DeadmanStack * 1000)), false, true);
                    p.DeadmanStack = 0f;
                }

                // A static charge deals a flat 5 per StageLevel, ignoring Damage and reduction. On
                // a crit it is 1.5 times that, then times 0.8 if the target owns item 35. At
                // StageLevel 4 that is 20 normally, 30 on a crit, and 24 on a crit against item
                // 35. The charge is then consumed and recharging starts.
                if (p.bChargingStatic) {
                    if (bCrit) {
                        int staticDMG = (int)((5 * GameEngine.StageLevel) * 1.5f);
                        if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[35]) {
                            staticDMG = (int)(staticDMG * 0.8f);
                        }
                        col.gameObject.GetComponent<Player>().Damaged(staticDMG, true, true);
                    }
                    else {
                        int staticDMG = 5 * GameEngine.StageLevel;
                        col.gameObject.GetComponent<Player>().Damaged(staticDMG, false, true);
                    }
                    col.gameObject.GetComponent<Player>().StattikHit_Effect.SetActive(true);
                    p.bChargingStatic = false;
                    p.Charging();
                    p.StaticEffect.SetActive(false);
                    Global.soundAudio.PlayOneShot(Global.StattikSound, 1.0f);
                }

                // On a crit, item 28 on the shooter adds 10% of Damage before reduction as an
                // extra hit, and item 35 on the target cuts the main hit to 70% of dmgDone.
                // Non-crit hits deal dmgDone unchanged.
                if (bCrit) {
                    if (p.OwnedSpecialItem[28]) {
                        col.gameObject.GetComponent<Player>().Damaged((int)(Damage * 0.1f), false, false);
                    }
                    if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[35]) {
                        col.gameObject.GetComponent<Player>().Damaged((int)(dmgDone * 0.7f), bCrit, false);
                    }
                    else {
                        col.gameObject.GetComponent<Player>().Damaged(dmgDone, bCrit, false);
                    }
                }
                else {
                    col.gameObject.GetComponent<Player>().Damaged(dmgDone, bCrit, false);
                }

                // Item 23 adds 8% of the target's CurrentHP, read after the hits above, scaled by
                // the same reduction and floored at 15. CurrentHP 500 with reduction 0.5 gives 20;
                // CurrentHP 100 gives 4, raised to 15. This overwrites dmgDone, so Lifesteal below
                // heals from this amount when item 23 is owned.
                if (p.OwnedSpecialItem[23]) {
                    dmgDone = (int)(col.gameObject.GetComponent<Player>().CurrentHP * 0.08f * (1f - dmgReduce));
                    if (dmgDone <= 15) {
                        dmgDone = 15;
                    }
                    col.gameObject.GetComponent<Player>().Damaged(dmgDone, false, true);
                }
                if (p.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
                }
                if (p.OwnedSpecialItem[40]) {
                    col.gameObject.GetComponent<Player>().LiandryEffect();
                }
                // Thorns on the target hurt the shooter for 5% of Damage, or 10% if the target
                // owns item 33, and put one wounds stack on the shooter. Damage here already
                // includes every multiplier applied above.
                if (col.gameObject.GetComponent<Player>().bThornsDamage) {
                    float dmgForDealer = 0.05f;
                    if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[33]) {
                        dmgForDealer = 0.1f;
                    }
                    else {
                        dmgForDealer = 0.05f;
                    }
                    p.StartWounds(1);
                    p.Damaged((int)(Damage * dmgForDealer), false, true);
                }
                // Heals the shooter from dmgDone. The resets that follow keep the pooled bullet
                // from carrying an owner or crit state into its next use.
                Lifesteal(p, dmgDone);
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);
            }
            else if (col.gameObject.layer == 14) {
                // Called before bChargingStatic is cleared, so the creature still sees the charge.
                col.gameObject.GetComponent<Creatures>().Damaged(p.bChargingStatic);
                if (p.bChargingStatic) {
                    p.bChargingStatic = false;
                    p.StaticEffect.SetActive(false);
                    p.Charging();
                }
                if (p.bChragedStorm) {
                    p.SpeedUp(0.75f, 0.2f);
                    p.bChragedStorm = false;
                    p.ChargingStorm();
                }
                if (p.DeadmanStack > 0) {
                    p.DeadmanStack = 0f;
                }
                // This path does not call SpecialItemEffect_Player. The bAddDamage charge is spent
                // without raising Damage, and item 26 grants its attack buff with 0.2 rather than
                // 0.24.
                if (p.bAddDamage) {
                    if (p.OwnedSpecialItem[21]) {
                        col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
                    }
                    p.bAddDamage = false;
                    p.nAddAttackStack = 0;
                    p.SheenEffect_L.SetActive(false);
                    p.SheenEffect_R.SetActive(false);
                }
                if (p.OwnedSpecialItem[7] || p.OwnedSpecialItem[22] || p.OwnedSpecialItem[26]) {
                    p.SpeedUp(2, 0.2f);
                    if (p.OwnedSpecialItem[26]) {
                        p.AttackBuff(6, 0.2f);
                    }
                }
                if (p.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
                }

                float def = col.gameObject.GetComponent<Creatures>().Defence;
                float dmgReduce = def * (1 - p.Pierce) / (def + 100) + col.gameObject.GetComponent<Creatures>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                // Example: Damage 100 with reduction 0.2 gives dmgDone 80, and Lifesteal then
                // works from 40.
                int dmgDone = (int)(Damage * (1 - dmgReduce));
                Lifesteal(p, dmgDone * 0.5f);
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);
            }
            else if (col.gameObject.layer == 12) {
                if (p.OwnedSpecialItem[42]) {
                    col.gameObject.GetComponent<Enemy>().StartWounds(5);
                }
                else if (p.OwnedSpecialItem[18]) {
                    col.gameObject.GetComponent<Enemy>().StartWounds(3);
                }
                if (p.OwnedSpecialItem[21] && p.bAddDamage) {
                    col.gameObject.GetComponent<Enemy>().Slowed(2f, 0.4f);
                }
                SpecialItemEffect_Player(p);

                // Defence and DamageReduce come from the struck Enemy, while Pierce comes from the
                // shooter p.
                float def = col.gameObject.GetComponent<Enemy>().Defence;
                float dmgReduce = def * (1 - p.Pierce) / (def + 100) + col.gameObject.GetComponent<Enemy>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                if (p.bChragedStorm) {
                    if (bCrit == false) {
                        bCrit = true;
                        float val = p.Crit / 0.0075f;
                        if (val > 0.4f) {
                            val = 0.4f;
                        }
                        Damage = (int)(Damage * (1.6f + val));
                    }
                    p.SpeedUp(0.75f, 0.2f);
                    p.bChragedStorm = false;
                    p.ChargingStorm();
                }
                if (p.DuskbladeUse) {
                    p.DuskbladeUse = false;
                    if (bCrit) {
                        Damage += (int)(Damage / p.CritDMG);
                    }
                    else {
                        Damage *= 2;
                    }
                }

                int dmgDone = (int)(Damage * (1 - dmgReduce));
                if (p.DeadmanStack > 0) {
                    col.gameObject.GetComponent<Enemy>().Damaged((int)((p.DeadmanStack * 1000)), false, true);
                    p.DeadmanStack = 0f;
                }

                if (p.bChargingStatic) {
                    if (bCrit) {
                        int staticDMG = (int)((5 * GameEngine.StageLevel) * 1.5f);
                        // Item 35 is checked on the struck Enemy, not on the shooter.
                        if (col.gameObject.GetComponent<Enemy>().OwnedSpecialItem[35]) {
                            staticDMG = (int)(staticDMG * 0.8f);
                        }
                        col.gameObject.GetComponent<Enemy>().Damaged(staticDMG, true, true);
                    }
                    else {
                        int staticDMG = 5 * GameEngine.StageLevel;
                        col.gameObject.GetComponent<Enemy>().Damaged(staticDMG, false, true);
                    }
                    col.gameObject.GetComponent<Enemy>().StattikHit_Effect.SetActive(true);
                    p.bChargingStatic = false;
                    p.Charging();
                    p.StaticEffect.SetActive(false);
                    Global.soundAudio.PlayOneShot(Global.StattikSound, 1.0f);
                }

                if (bCrit) {
                    if (p.OwnedSpecialItem[28]) {
                        col.gameObject.GetComponent<Enemy>().Damaged((int)(Damage * 0.1f), false, false);
                    }
                    if (col.gameObject.GetComponent<Enemy>().OwnedSpecialItem[35]) {
                        col.gameObject.GetComponent<Enemy>().Damaged((int)(dmgDone * 0.7f), bCrit, false);
                    }
                    else {
                        col.gameObject.GetComponent<Enemy>().Damaged(dmgDone, bCrit, false);
                    }
                }
                else {
                    col.gameObject.GetComponent<Enemy>().Damaged(dmgDone, bCrit, false);
                }

                if (p.OwnedSpecialItem[23]) {
                    // Uses the struck Enemy's CurrentHP after the hits above have landed.
                    dmgDone = (int)(col.gameObject.GetComponent<Enemy>().CurrentHP * 0.08f * (1f - dmgReduce));
                    if (dmgDone <= 15) {
                        dmgDone = 15;
                    }
                    col.gameObject.GetComponent<Enemy>().Damaged(dmgDone, false, true);
                }
                if (p.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Enemy>().Slowed(2f, 0.4f);
                }
                if (p.OwnedSpecialItem[40]) {
                    col.gameObject.GetComponent<Enemy>().LiandryEffect();
                }
                // Thorns rates here match the Player-target branch: 5%, or 10% when the Enemy owns
                // item 33.
                if (col.gameObject.GetComponent<Enemy>().bThornsDamage) {
                    float dmgForDealer = 0.05f;
                    if (col.gameObject.GetComponent<Enemy>().OwnedSpecialItem[33]) {
                        dmgForDealer = 0.1f;
                    }
                    else {
                        dmgForDealer = 0.05f;
                    }
                    p.StartWounds(1);
                    p.Damaged((int)(Damage * dmgForDealer), false, true);
                }
                Lifesteal(p, dmgDone);
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);
            }
        }
        else if (gameObject.layer == 11) {
            if (col.gameObject.layer == 8) {
                if (p.OwnedSpecialItem[42]) {
                    col.gameObject.GetComponent<Player>().StartWounds(5);
                }
                else if (p.OwnedSpecialItem[18]) {
                    col.gameObject.GetComponent<Player>().StartWounds(3);
                }
                if (p.OwnedSpecialItem[21] && p.bAddDamage) {
                    col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
                }
                SpecialItemEffect_Player(p);

                // Same reduction formula and 0 to 0.9 bounds, with Pierce taken from p.
                float def = col.gameObject.GetComponent<Player>().Defence;
                float dmgReduce = def * (1 - p.Pierce) / (def + 100) + col.gameObject.GetComponent<Player>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                if (p.bChragedStorm) {
                    if (bCrit == false) {
                        bCrit = true;
                        float val = p.Crit / 0.0075f;
                        if (val > 0.4f) {
                            val = 0.4f;
                        }
                        Damage = (int)(Damage * (1.6f + val));
                    }
                    p.SpeedUp(0.75f, 0.2f);
                    p.bChragedStorm = false;
                    p.ChargingStorm();
                }
                if (p.DuskbladeUse) {
                    p.DuskbladeUse = false;
                    if (bCrit) {
                        Damage += (int)(Damage / p.CritDMG);
                    }
                    else {
                        Damage *= 2;
                    }
                }

                // Computed after storm and dusk have adjusted Damage, as in the other branches.
                int dmgDone = (int)(Damage * (1 - dmgReduce));
                if (p.DeadmanStack > 0) {
                    col.gameObject.GetComponent<Player>().Damaged((int)((p.DeadmanStack * 1000)), false, true);
                    p.DeadmanStack = 0f;
                }

                if (p.bChargingStatic) {
                    if (bCrit) {
                        int staticDMG = (int)((5 * GameEngine.StageLevel) * 1.5f);
                        if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[35]) {
                            staticDMG = (int)(staticDMG * 0.8f);
                        }
                        col.gameObject.GetComponent<Player>().Damaged(staticDMG, true, true);
                    }
                    else {
                        int staticDMG = 5 * GameEngine.StageLevel;
                        col.gameObject.GetComponent<Player>().Damaged(staticDMG, false, true);
                    }
                    col.gameObject.GetComponent<Player>().StattikHit_Effect.SetActive(true);
                    p.bChargingStatic = false;
                    p.Charging();
                    p.StaticEffect.SetActive(false);
                    Global.soundAudio.PlayOneShot(Global.StattikSound, 1.0f);
                }

                if (bCrit) {
                    if (p.OwnedSpecialItem[28]) {
                        col.gameObject.GetComponent<Player>().Damaged((int)(Damage * 0.1f), false, false);
                    }
                    if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[35]) {
                        col.gameObject.GetComponent<Player>().Damaged((int)(dmgDone * 0.7f), bCrit, false);
                    }
                    else {
                        col.gameObject.GetComponent<Player>().Damaged(dmgDone, bCrit, false);
                    }
                }
                else {
                    col.gameObject.GetComponent<Player>().Damaged(dmgDone, bCrit, false);
                }

                // The flat 15 floor applies even when the reduction is 0.9, so a low-HP target
                // still takes at least 15 here.
                if (p.OwnedSpecialItem[23]) {
                    dmgDone = (int)(col.gameObject.GetComponent<Player>().CurrentHP * 0.08f * (1f - dmgReduce));
                    if (dmgDone <= 15) {
                        dmgDone = 15;
                    }
                    col.gameObject.GetComponent<Player>().Damaged(dmgDone, false, true);
                }
                if (p.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
                }
                if (p.OwnedSpecialItem[40]) {
                    col.gameObject.GetComponent<Player>().LiandryEffect();
                }
                if (col.gameObject.GetComponent<Player>().bThornsDamage) {
                    float dmgForDealer = 0.05f;
                    if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[33]) {
                        dmgForDealer = 0.1f;
                    }
                    else {
                        dmgForDealer = 0.05f;
                    }
                    p.StartWounds(1);
                    p.Damaged((int)(Damage * dmgForDealer), false, true);
                }
                Lifesteal(p, dmgDone);
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);
            }
            else if (col.gameObject.layer == 14) {
                col.gameObject.GetComponent<Creatures>().Damaged(p.bChargingStatic);
                if (p.bChargingStatic) {
                    p.bChargingStatic = false;
                    p.StaticEffect.SetActive(false);
                    p.Charging();
                }
                if (p.bChragedStorm) {
                    p.SpeedUp(0.75f, 0.2f);
                    p.bChragedStorm = false;
                    p.ChargingStorm();
                }
                if (p.DeadmanStack > 0) {
                    p.DeadmanStack = 0f;
                }
                if (p.bAddDamage) {
                    if (p.OwnedSpecialItem[21]) {
                        col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
                    }
                    p.bAddDamage = false;
                    p.nAddAttackStack = 0;
                    p.SheenEffect_L.SetActive(false);
                    p.SheenEffect_R.SetActive(false);
                }
                if (p.OwnedSpecialItem[7] || p.OwnedSpecialItem[22] || p.OwnedSpecialItem[26]) {
                    p.SpeedUp(2, 0.2f);
                    if (p.OwnedSpecialItem[26]) {
                        p.AttackBuff(6, 0.2f);
                    }
                }
                if (p.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
                }

                float def = col.gameObject.GetComponent<Creatures>().Defence;
                float dmgReduce = def * (1 - p.Pierce) / (def + 100) + col.gameObject.GetComponent<Creatures>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                int dmgDone = (int)(Damage * (1 - dmgReduce));
                Lifesteal(p, dmgDone * 0.5f);
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);
            }
        }
        else if (gameObject.layer == 13) {
            // Layer 13 bullets use the Enemy owner e and strike layer 8 Players or layer 14
            // Creatures. The helpers switch to SpecialItemEffect_Enemy and Lifesteal_Enemy.
            if (col.gameObject.layer == 8) {
                if (e.OwnedSpecialItem[42]) {
                    col.gameObject.GetComponent<Player>().StartWounds(5);
                }
                else if (e.OwnedSpecialItem[18]) {
                    col.gameObject.GetComponent<Player>().StartWounds(3);
                }
                if (e.OwnedSpecialItem[21] && e.bAddDamage) {
                    col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
                }
                SpecialItemEffect_Enemy(e);

                float def = col.gameObject.GetComponent<Player>().Defence;
                // Pierce is read from the Enemy owner e; Defence and DamageReduce come from the
                // struck Player.
                float dmgReduce = def * (1 - e.Pierce) / (def + 100) + col.gameObject.GetComponent<Player>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                // Same storm rule as the player branches, using e.Crit. Example: Crit 0.0075 would
                // give 1.0, capped to 0.4, so Damage doubles.
                if (e.bChragedStorm) {
                    if (bCrit == false) {
                        bCrit = true;
                        float val = e.Crit / 0.0075f;
                        if (val > 0.4f) {
                            val = 0.4f;
                        }
                        Damage = (int)(Damage * (1.6f + val));
                    }
                    e.SpeedUp(0.75f, 0.2f);
                    e.bChragedStorm = false;
                    e.ChargingStorm();
                }
                if (e.DuskbladeUse) {
                    e.DuskbladeUse = false;
                    if (bCrit) {
                        Damage += (int)(Damage / e.CritDMG);
                    }
                    else {
                        Damage *= 2;
                    }
                }

                int dmgDone = (int)(Damage * (1 - dmgReduce));
                // The struck Player takes the stack times 1000 as its own hit, before the main
                // damage.
                if (e.DeadmanStack > 0) {
                    col.gameObject.GetComponent<Player>().Damaged((int)((e.DeadmanStack * 1000)), false, true);
                    e.DeadmanStack = 0f;
                }

                if (e.bChargingStatic) {
                    if (bCrit) {
                        int staticDMG = (int)((5 * GameEngine.StageLevel) * 1.5f);
                        if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[35]) {
                            staticDMG = (int)(staticDMG * 0.8f);
                        }
                        col.gameObject.GetComponent<Player>().Damaged(staticDMG, true, true);
                    }
                    else {
                        int staticDMG = 5 * GameEngine.StageLevel;
                        col.gameObject.GetComponent<Player>().Damaged(staticDMG, false, true);
                    }
                    col.gameObject.GetComponent<Player>().StattikHit_Effect.SetActive(true);
                    e.bChargingStatic = false;
                    e.Charging();
                    e.StaticEffect.SetActive(false);
                    Global.soundAudio.PlayOneShot(Global.StattikSound, 1.0f);
                }
                
                if (bCrit) {
                    if (e.OwnedSpecialItem[28]) {
                        col.gameObject.GetComponent<Player>().Damaged((int)(Damage * 0.1f), false, false);
                    }
                    if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[35]) {
                        col.gameObject.GetComponent<Player>().Damaged((int)(dmgDone * 0.7f), bCrit, false);
                    }
                    else {
                        col.gameObject.GetComponent<Player>().Damaged(dmgDone, bCrit, false);
                    }
                }
                else {
                    col.gameObject.GetComponent<Player>().Damaged(dmgDone, bCrit, false);
                }
                // Here lifesteal runs before item 23 recomputes dmgDone, so the Enemy heals from
                // the main hit's reduced Damage. Example: dmgDone 100 with LifeSteal 0.1 heals 10.
                Lifesteal_Enemy(e, dmgDone);
                if (e.OwnedSpecialItem[23]) {
                    dmgDone = (int)(col.gameObject.GetComponent<Player>().CurrentHP * 0.08f * (1f - dmgReduce));
                    if (dmgDone <= 15) {
                        dmgDone = 15;
                    }
                    col.gameObject.GetComponent<Player>().Damaged(dmgDone, false, true);
                }
                if (e.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
                }
                if (e.OwnedSpecialItem[40]) {
                    col.gameObject.GetComponent<Player>().LiandryEffect();
                }
                // Against an Enemy shooter, thorns return 10% of Damage, or 20% with item 33 on
                // the struck Player. These are twice the rates used in the Player-shooter
                // branches.
                if (col.gameObject.GetComponent<Player>().bThornsDamage) {
                    float dmgForDealer = 0.05f;
                    if (col.gameObject.GetComponent<Player>().OwnedSpecialItem[33]) {
                        dmgForDealer = 0.2f;
                    }
                    else {
                        dmgForDealer = 0.1f;
                    }
                    e.StartWounds(1);
                    e.Damaged((int)(Damage * dmgForDealer), false, true);
                }
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);

                // Runs after the bullet is deactivated. SetActive(false) does not end the method,
                // so this still hides the struck Player's BansheeEffect on each hit from this
                // branch.
                col.gameObject.GetComponent<Player>().BansheeEffect.SetActive(false);
            }
            else if (col.gameObject.layer == 14) {
                // Runs before e.bChargingStatic is cleared below, so the creature sees the charge.
                // Storm and deadman are consumed here before static, but each is spent only once.
                col.gameObject.GetComponent<Creatures>().Damaged(e.bChargingStatic);
                if (e.bChragedStorm) {
                    e.SpeedUp(0.75f, 0.2f);
                    e.bChragedStorm = false;
                    e.ChargingStorm();
                }
                if (e.DeadmanStack > 0) {
                    e.DeadmanStack = 0f;
                }
                if (e.bChargingStatic) {
                    e.bChargingStatic = false;
                    e.StaticEffect.SetActive(false);
                    e.Charging();
                }
                if (e.bAddDamage) {
                    if (e.OwnedSpecialItem[21]) {
                        col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
                    }
                    e.bAddDamage = false;
                    e.nAddAttackStack = 0;
                    e.SheenEffect_L.SetActive(false);
                    e.SheenEffect_R.SetActive(false);
                }
                // Same speed and attack bonus as the player creature branches, with the attack
                // buff strength at 0.2.
                if (e.OwnedSpecialItem[7] || e.OwnedSpecialItem[22] || e.OwnedSpecialItem[26]) {
                    e.SpeedUp(2, 0.2f);
                    if (e.OwnedSpecialItem[26]) {
                        e.AttackBuff(6, 0.2f);
                    }
                }
                if (e.OwnedSpecialItem[31]) {
                    col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
                }

                // Pierce comes from e, so the enemy owner's penetration lowers the creature's
                // reduction.
                float def = col.gameObject.GetComponent<Creatures>().Defence;
                float dmgReduce = def * (1 - e.Pierce) / (def + 100) + col.gameObject.GetComponent<Creatures>().DamageReduce;
                if (dmgReduce >= 0.9f) {
                    dmgReduce = 0.9f;
                }
                else if (dmgReduce <= 0f) {
                    dmgReduce = 0f;
                }

                // Only the lifesteal amount uses this value; creature damage itself was applied
                // through Damaged above.
                int dmgDone = (int)(Damage * (1 - dmgReduce));
                Lifesteal_Enemy(e, dmgDone * 0.5f);
                bCrit = false;
                StopCoroutine("InActive");
                p = null;
                e = null;
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Heals p by dmg times LifeSteal, or 1.3 times that with item 36, then halves it by integer
    /// division while Wounds is set. Example: dmg 80 and LifeSteal 0.25 give 20, or 10 with Wounds.
    /// With LifeSteal 0 or less nothing happens and no label appears.
    /// </summary>
    void Lifesteal(Player p, float dmg) {
        if (p.LifeSteal > 0) {
            if (p.OwnedSpecialItem[36]) {
                steal = (int)(dmg * p.LifeSteal * 1.3f);
            }
            else {
                steal = (int)(dmg * p.LifeSteal);
            }
            if (p.Wounds) {
                steal = steal / 2;
            }
            // With item 27, healing beyond HPMax also becomes shield. Example: CurrentHP 90, steal
            // 20 and HPMax 100 add 10 to shield. The shield is capped at 10 per StageLevel, and
            // ShieldMax is set to that same value. CurrentHP still receives the full steal below.
            if (p.OwnedSpecialItem[27]) {
                if ((p.CurrentHP + steal) >= p.HPMax) {
                    int shieldSteal = ((p.CurrentHP + steal) - p.HPMax);
                    p.shield = p.shield + shieldSteal;
                    p.bShield = true;
                    p.ShieldMax = 10 * GameEngine.StageLevel;
                    if (p.shield >= 10 * GameEngine.StageLevel) {
                        p.shield = 10 * GameEngine.StageLevel;
                    }
                    if (p.shield >= p.ShieldMax) {
                        p.shield = p.ShieldMax;
                    }
                }
            }
            // Shows the healed amount at the owner's position. HPStatus runs after CurrentHP is
            // raised, so it sees the new value.
            GameEngine.engine.LabelPool(false, true, false, false, steal , p.transform.position, 0);
            p.CurrentHP += steal;
            p.HPStatus();
        }
    }

    /// <summary>
    /// Same calculation as Lifesteal, for an Enemy owner, with item 36, Wounds and item 27 applied
    /// in the same order.
    /// </summary>
    void Lifesteal_Enemy(Enemy e, float dmg) {
        if (e.LifeSteal > 0) {
            if (e.OwnedSpecialItem[36]) {
                steal = (int)(dmg * e.LifeSteal * 1.3f);
            }
            else {
                steal = (int)(dmg * e.LifeSteal);
            }
            if (e.Wounds) {
                steal = steal / 2;
            }
            if (e.OwnedSpecialItem[27]) {
                // Example at StageLevel 3: ShieldMax becomes 30, so overflow of 50 leaves the
                // shield at 30.
                if ((e.CurrentHP + steal) >= e.HPMax) {
                    int shieldSteal = ((e.CurrentHP + steal) - e.HPMax);
                    e.shield = e.shield + shieldSteal;
                    e.bShield = true;
                    e.ShieldMax = 10 * GameEngine.StageLevel;
                    if (e.shield >= 10 * GameEngine.StageLevel) {
                        e.shield = 10 * GameEngine.StageLevel;
                    }
                    if (e.shield >= e.ShieldMax) {
                        e.shield = e.ShieldMax;
                    }
                }
            }
            GameEngine.engine.LabelPool(false, true, false, false, steal, e.transform.position, 0);
            e.CurrentHP += steal;
            e.HPStatus();
        }
    }

    /// <summary>
    /// Applies the shooter's on-hit item bonuses to Damage in place and consumes the bAddDamage
    /// charge. Example: Damage 100 with bAddDamage and item 22 becomes 200, and 240 if bDominic
    /// applies.
    /// </summary>
    void SpecialItemEffect_Player(Player p) {
        // Item 22 takes precedence: with it Damage doubles and items 21 and 5 are ignored; without
        // it, either 21 or 5 gives 1.5 times. The charge is spent even when none of these items is
        // owned.
        if (p.bAddDamage) {
            if (p.OwnedSpecialItem[22]) {
                Damage = Damage * 2;
            }else if (p.OwnedSpecialItem[21] || p.OwnedSpecialItem[5]) {
                Damage = (int)(Damage * 1.5f);
            }
            p.bAddDamage = false;
            p.nAddAttackStack = 0;
            // bAddDamage is now false, so passing it hides both effects.
            p.SheenEffect_L.SetActive(p.bAddDamage);
            p.SheenEffect_R.SetActive(p.bAddDamage);
        }
        // Each Player or Enemy hit by a shooter with item 7, 22 or 26 speeds the shooter up, and
        // item 26 also grants an attack buff. Neither depends on bAddDamage.
        if (p.OwnedSpecialItem[7] || p.OwnedSpecialItem[22] || p.OwnedSpecialItem[26]) {
            p.SpeedUp(2, 0.2f);
            if (p.OwnedSpecialItem[26]) {
                p.AttackBuff(6, 0.24f);
            }
        }
        // Damage rises by 20% when the opponent's HPMax is higher than the shooter's. The opponent
        // is the Solo enemy, or in PVP the other player, chosen by comparing p with Player_1 and
        // Player_2.
        if (p.bDominic) {
            if(GameEngine.Mode == GameEngine.GameMode.Solo) {
                if (GameEngine.Enemy.GetComponent<Enemy>().HPMax > p.HPMax) {
                    Damage = (int)(Damage* 1.2f);
                }
            }
            else if (GameEngine.Mode == GameEngine.GameMode.PVP) {
                if(p == GameEngine.Player_1.GetComponent<Player>()) {
                    if (GameEngine.Player_2.GetComponent<Player>().HPMax > p.HPMax) {
                        Damage = (int)(Damage * 1.2f);
                    }
                }
                else if(p == GameEngine.Player_2.GetComponent<Player>()) {
                    if (GameEngine.Player_1.GetComponent<Player>().HPMax > p.HPMax) {
                        Damage = (int)(Damage * 1.2f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Enemy-owner counterpart of SpecialItemEffect_Player, with the same item precedence and
    /// order.
    /// </summary>
    void SpecialItemEffect_Enemy(Enemy e) {
        if (e.bAddDamage) {
            if (e.OwnedSpecialItem[22]) {
                Damage = Damage * 2;
            }
            else if (e.OwnedSpecialItem[21] || e.OwnedSpecialItem[5]) {
                Damage = (int)(Damage * 1.5f);
            }
            e.bAddDamage = false;
            e.nAddAttackStack = 0;
                e.SheenEffect_L.SetActive(e.bAddDamage);
            e.SheenEffect_R.SetActive(e.bAddDamage);
        }
        if (e.OwnedSpecialItem[7] || e.OwnedSpecialItem[22] || e.OwnedSpecialItem[26]) {
            e.SpeedUp(2, 0.2f);
            if (e.OwnedSpecialItem[26]) {
                e.AttackBuff(6, 0.24f);
            }
        }
        // The Enemy owner compares HPMax only with Player_1, in any mode, and gains 20% Damage
        // when Player_1's HPMax is higher. Example: 150 becomes 180.
        if (e.bDominic) {
            if (GameEngine.Player_1.GetComponent<Player>().HPMax > e.HPMax) {
                Damage = (int)(Damage * 1.2f);
            }
        }
    }
}

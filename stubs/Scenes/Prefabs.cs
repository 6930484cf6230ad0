// Stand-in for the Unity prefab files under Resources/Prefabs, built in code: each call returns a
// fresh copy of the prefab that Resources.Load("Prefabs/<name>") names, or null for an unknown name.
using UnityEngine;

namespace Scenes
{
    public static partial class SceneBook
    {
        /// <summary>Number of hero skins, and of opponents (one opponent per skin, same order).</summary>
        public const int SkinCount = 13;

        /// <summary>Hero skins "Ezreal_1".."Ezreal_13": number n is PlayerData.selectedSkin n - 1.</summary>
        public const string HeroPrefix = "Ezreal_";

        /// <summary>Opponents "Enemy_1".."Enemy_13": number n is GameEngine.enemyNum n - 1.</summary>
        public const string OpponentPrefix = "Enemy_";

        public static GameObject Prefab(string path)
        {
            return PrefabFiles.Build(path);
        }

        /// <summary>The prefab builders, kept apart from the scene builders' names.</summary>
        static class PrefabFiles
        {
            public static GameObject Build(string path)
            {
                const string folder = "Prefabs/";
                if (path == null || !path.StartsWith(folder)) return null;
                string name = path.Substring(folder.Length);
                switch (name)
                {
                    case "ListItem": return ListItem();
                    case "DamageLabel": return DamageLabelPrefab();
                    case "HitEffect": return HitEffect();
                    case "Bullet": return BulletPrefab();
                    case "HP_Bar": return Bar("HP_Bar", "HP", "Shield");
                    case "Attack_Bar": return Bar("Attack_Bar", "Attack");
                    case "AlarmPopup": return AlarmPopupPrefab();
                    case "RockCrab": return RockCrab();
                    case "Liandry": return Obj("Liandry", null, false);
                    case "Wound_Effect": return Obj("Wound_Effect", null, false);
                    case "DeadManEffect":
                        GameObject trail = Obj("DeadManEffect", null, false);
                        trail.AddComponent<TrailRenderer>();
                        return trail;
                }
                if (IsSkin(name, HeroPrefix)) return Hero(name);
                if (IsSkin(name, OpponentPrefix)) return Opponent(name);
                return null;
            }

            static bool IsSkin(string name, string prefix)
            {
                int n;
                return name.StartsWith(prefix) && int.TryParse(name.Substring(prefix.Length), out n)
                    && n >= 1 && n <= SkinCount && name == prefix + n;
            }

            /// <summary>One entry of the shop lists (SoloModeShop and ReadyPanel fill it in).</summary>
            static GameObject ListItem()
            {
                GameObject go = Obj("ListItem");
                go.AddComponent<UISprite>();
                Clickable(go);
                ItemInfo info = go.AddComponent<ItemInfo>();
                info.item_Price = Label("item_Price", go);
                return go;
            }

            static GameObject DamageLabelPrefab()
            {
                GameObject go = Obj("DamageLabel");
                DamageLabel label = go.AddComponent<DamageLabel>();
                label.anim = go.AddComponent<Animator>();
                label.Critical = Sprite("Critical", go, "", false).gameObject;
                label.Gold = Sprite("Gold", go, "", false).gameObject;
                label.text = Label("text", go);
                return go;
            }

            /// <summary>The hit spark; it hides itself one second after each use.</summary>
            static GameObject HitEffect()
            {
                GameObject go = Obj("HitEffect");
                go.AddComponent<EffectDeActive>();
                return go;
            }

            /// <summary>The bolt: the shooter sets its layer (9, 11 or 13), owner, direction and damage.</summary>
            static GameObject BulletPrefab()
            {
                GameObject go = Obj("Bullet");
                Bullet bullet = go.AddComponent<Bullet>();
                go.AddComponent<Collider2D>().radius = 0.5f;
                GameObject image = Obj("BulletImage", go);
                image.AddComponent<SpriteRenderer>();
                bullet.BulletImage = image;
                return go;
            }

            /// <summary>A gauge bar hung under "Camera"; its owner finds the gauges by name.</summary>
            static GameObject Bar(string name, params string[] gauges)
            {
                GameObject go = Obj(name);
                foreach (string gauge in gauges) Sprite(gauge, go);
                return go;
            }

            static readonly string[] RuneNames = { "Attack", "Defence", "HP", "Speed", "Crit", "CritDMG", "Gold" };

            static GameObject AlarmPopupPrefab()
            {
                GameObject go = Obj("AlarmPopup");
                AlarmPopup popup = go.AddComponent<AlarmPopup>();
                popup.IP_Icon = Sprite("IP_Icon", go, "", false).gameObject;
                popup.Gold_Icon = Sprite("Gold_Icon", go, "", false).gameObject;
                // Indexed by the rune number UIManager draws (0 attack .. 6 gold).
                popup.Rune_Icon = new GameObject[RuneNames.Length];
                for (int i = 0; i < RuneNames.Length; i++)
                    popup.Rune_Icon[i] = Sprite("Rune_Icon_" + RuneNames[i], go, "", false).gameObject;
                popup.txt_Descript = Label("txt_Descript", go);
                Button("btn_OK", go, popup.InActive);
                return go;
            }

            /// <summary>The neutral creature that roams the middle of the arena (layer 14).</summary>
            static GameObject RockCrab()
            {
                GameObject go = Obj("RockCrab");
                go.layer = 14;
                Creatures crab = go.AddComponent<Creatures>();
                go.AddComponent<Collider2D>().radius = 1f;
                crab.StattikEffect = SelfHidingEffect("StattikEffect", go);
                crab.SlowEffect = Add<ParticleSystem>("SlowEffect", go);
                return go;
            }

            /// <summary>An effect child that its owner switches on and off; starts off.</summary>
            static GameObject Effect(string name, GameObject parent)
            {
                return Obj(name, parent, false);
            }

            /// <summary>A one-shot effect child that the code only switches on: it hides itself.</summary>
            static GameObject SelfHidingEffect(string name, GameObject parent)
            {
                GameObject go = Effect(name, parent);
                go.AddComponent<EffectDeActive>();
                return go;
            }

            /// <summary>A hero or opponent body: animator, trigger collider, scale 2 as the code resets it.</summary>
            static GameObject Body(string name, int layer, bool active)
            {
                GameObject go = Obj(name, null, active);
                go.layer = layer;
                go.transform.localScale = new Vector3(2f, 2f, 2f);
                go.AddComponent<Animator>();
                go.AddComponent<Collider2D>().radius = 1f;
                return go;
            }

            /// <summary>
            /// A hero skin: Player on layer 8 (ReadyPanel moves player 2 to layer 10). Its Deadman,
            /// Liandry and wound effects are left unset: Player.OnEnable instantiates them.
            /// </summary>
            static GameObject Hero(string name)
            {
                GameObject go = Body(name, 8, true);
                Player player = go.AddComponent<Player>();
                player.SlowEffect = Add<ParticleSystem>("SlowEffect", go);
                player.SheenEffect_R = Effect("SheenEffect_R", go);
                player.SheenEffect_L = Effect("SheenEffect_L", go);
                player.StaticEffect = Effect("StaticEffect", go);
                player.SpeedUpEffect = Effect("SpeedUpEffect", go);
                player.ShieldEffect = Effect("ShieldEffect", go);
                player.StattikHit_Effect = SelfHidingEffect("StattikHit_Effect", go);
                player.BansheeEffect = Effect("BansheeEffect", go);
                return go;
            }

            /// <summary>
            /// An opponent: Enemy on layer 12, root inactive, since Enemy.OnEnable needs the
            /// StartSetting that GameEngine calls right after Instantiate.
            /// </summary>
            static GameObject Opponent(string name)
            {
                GameObject go = Body(name, 12, false);
                Enemy enemy = go.AddComponent<Enemy>();
                enemy.SlowEffect = Add<ParticleSystem>("SlowEffect", go);
                enemy.SheenEffect_R = Effect("SheenEffect_R", go);
                enemy.SheenEffect_L = Effect("SheenEffect_L", go);
                enemy.StaticEffect = Effect("StaticEffect", go);
                enemy.SpeedUpEffect = Effect("SpeedUpEffect", go);
                enemy.ShieldEffect = Effect("ShieldEffect", go);
                enemy.StattikHit_Effect = SelfHidingEffect("StattikHit_Effect", go);
                return go;
            }
        }
    }
}

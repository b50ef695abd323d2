using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>The battle's enemy (monster, sub-boss with its mobs, boss with its props) and the players' HUDs.</summary>
    public static partial class MainGameScene
    {
        // "Enemy" is InGameUIController.mEnemyGroup; its parent "BattleGroup" is opened with it. Inside, EnemyGroup,
        // SubBossGroup and BossGroup hold the sprite of each kind of enemy; the stats, the slash and the attack banner.
        static Enemy BuildEnemy(GameObject battleGroup)
        {
            // Puts the enemy 200 right of centre, mirroring the hero at -200.
            battleGroup.At(200f, 0f);
            GameObject enemyObject = SceneKit.Obj(battleGroup, "Enemy");
            Enemy enemy = enemyObject.AddComponent<Enemy>();

            GameObject enemyGroup = SceneKit.Obj(enemyObject, "EnemyGroup");
            enemy.mEnemyGroup = enemyGroup;
            // Raised by 2 and set to z -2, the same z as the player sprites.
            enemy.mEnemySprite = SceneKit.Sprite(enemyGroup, "EnemySprite", "", sMonsterAtlas).gameObject.At(0f, 2f, -2f);

            // The sub-boss and boss groups start inactive, so only the plain monster shows until
            // one of them is switched on.
            GameObject subBossGroup = SceneKit.Obj(enemyObject, "SubBossGroup", false);
            enemy.mSubBossGroup = subBossGroup;
            SceneKit.Sprite(subBossGroup, "BossSprite", "", sMonsterAtlas).gameObject.Scaled(2f, 2f);
            for (int i = 0; i < 3; i++)
            {
                // Three mobs at x -80, 0 and 80, 60 below the sub-boss, at z -3.
                SceneKit.Sprite(subBossGroup, "MobSprite" + i, "", sMonsterAtlas).gameObject.At(-80f + 80f * i, -60f, -3f);
            }

            GameObject bossGroup = SceneKit.Obj(enemyObject, "BossGroup", false);
            enemy.mBossGroup = bossGroup;
            BossEncounterController boss = bossGroup.AddComponent<BossEncounterController>();
            // The boss sprite sits in its own BossSpriteClipping parent, not directly in
            // BossGroup.
            boss.mBossSprite = SceneKit.Sprite(SceneKit.Obj(bossGroup, "BossSpriteClipping"), "BossSprite").gameObject.At(0f, 11f, 11f);
            boss.mBossProp0 = SceneKit.Sprite(bossGroup, "BossProp0").gameObject.At(-120f, 110f);
            boss.mBossProp1 = SceneKit.Sprite(bossGroup, "BossProp1").gameObject.At(120f, -395f);
            boss.mBossProp2 = SceneKit.Sprite(bossGroup, "BossProp2").gameObject.At(0f, 60f);

            GameObject slash = SceneKit.Sprite(enemyObject, "SlashEffect", "slash0", sGameAtlas).gameObject.At(0f, 0f, -10f);
            // loop is false, so the slash frames run once; the object starts inactive.
            slash.AddComponent<UISpriteAnimation>().loop = false;
            slash.SetActive(false);
            enemy.mSlashEffect = slash;

            // The group is shifted by -20 and the name, adjective, quote and health labels by +20,
            // so those sit at x 0 over the enemy.
            GameObject stats = SceneKit.Obj(enemyObject, "EnemyStatsGroup").At(-20f, 0f, -3f);
            enemy.mNameText = SceneKit.Label(stats, "EnemyName").gameObject.At(20f, 140f, -3f);
            UILabel adjective = SceneKit.Label(stats, "EnemyAdjective");
            // The FontSwitcher gets the shared SceneKit.Fonts.
            adjective.gameObject.AddComponent<FontSwitcher>().mFonts = SceneKit.Fonts;
            adjective.gameObject.At(20f, 170f).Scaled(24f, 24f);
            enemy.mAdjectiveText = adjective.gameObject;
            enemy.mQuoteText = SceneKit.Label(stats, "EnemyQuote").gameObject.At(20f, -150f);
            enemy.mLevelText = SceneKit.Label(stats, "EnemyLevel").gameObject.At(-100f, 110f);
            enemy.mAttackText = SceneKit.Label(stats, "EnemyAttack").gameObject.At(100f, 110f);
            enemy.mHealthText = SceneKit.Label(stats, "EnemyHealth").gameObject.At(20f, 90f);
            // Starts zero wide and 12 high, like the HUD bars.
            enemy.mHealthBar = SceneKit.Sprite(stats, "EnemyHealthBar", "HealthBar", sGameAtlas).gameObject.At(-56f, 70f).Scaled(0f, 12f);
            GameObject turnText = SceneKit.Localized(stats, "EnemyTurnText", "INGAME_TURN_TEXT").gameObject.At(-30f, -28f).Scaled(32f, 32f);
            // Pulses the turn caption between 32 and 40 over 0.3 s; PingPong plays it back and
            // forth.
            TweenScale turnPulse = SceneKit.Tween<TweenScale>(turnText);
            turnPulse.from = new Vector3(32f, 32f, 1f);
            turnPulse.to = new Vector3(40f, 40f, 1f);
            turnPulse.duration = 0.3f;
            turnPulse.style = UITweener.Style.PingPong;
            enemy.mTurnText = turnText;
            enemy.mOriginalTurnCounter = SceneKit.Sprite(SceneKit.Obj(stats, "EnemyTurnCounters"), "TurnCounter", "p 17", sGameAtlas).gameObject.At(8f, -28f).Scaled(30f, 28f);

            // The banner of an enemy's attack: its title, then the damage flying from the enemy to the hero.
            GameObject attack = SceneKit.Obj(enemyObject, "AttackEffectGroup", false).At(-200f, 0f, -50f);
            enemy.mAttackEffectGroup = attack;
            enemy.mAttackEffectBackground = SceneKit.Sprite(attack, "AttackEffectBackground", "Window", sGameAtlas).gameObject;
            enemy.mAttackTitle = SceneKit.Label(attack, "AttackTitle").gameObject.At(0f, 120f);
            GameObject damage = SceneKit.Label(attack, "AttackDamage").gameObject.At(0f, 70f);
            // Three path nodes leading left and down, toward the hero's side.
            damage.AddComponent<iTweenPath>().nodes.AddRange(new Vector3[] { new Vector3(-60f, 40f, 0f), new Vector3(-160f, 0f, 0f), new Vector3(-200f, -20f, 0f) });
            enemy.mAttackDamageMovement = damage;

            // The enemy as a whole starts hidden.
            enemyObject.SetActive(false);
            return enemy;
        }

        // The HUD of a player: name, level, health, shields, gold, chest, EXP, score, item and status effects.
        static void SetHUD(Player player, GameObject hud, bool itemButton)
        {
            // Rows step 30 down from 60 to -150; captions sit at x -120 and values at x 100.
            player.mNameText = SceneKit.Label(hud, "NameText").gameObject.At(0f, 60f).Scaled(30f, 30f);
            player.mLevelText = SceneKit.Label(hud, "LevelText").gameObject.At(-120f, 60f);
            SceneKit.Localized(hud, "HealthCaption", "INGAME_HP_TEXT").gameObject.At(-120f, 30f);
            player.mHealthText = SceneKit.Label(hud, "HealthText").gameObject.At(100f, 30f);
            player.mHealthBar = Bar(hud, "HealthBar", 30f);
            SceneKit.Localized(hud, "ShieldCaption", "INGAME_SHIELD_TEXT").gameObject.At(-120f, 0f);
            player.mShieldText = SceneKit.Label(hud, "ShieldText").gameObject.At(100f, 0f);
            player.mShieldBar = Bar(hud, "ShieldBar", 0f);
            SceneKit.Localized(hud, "EXPCaption", "INGAME_EXP_TEXT").gameObject.At(-120f, -30f);
            player.mEXPBar = Bar(hud, "EXPBar", -30f);
            SceneKit.Localized(hud, "ChestCaption", "INGAME_CHEST_TEXT").gameObject.At(-120f, -60f);
            player.mChestText = SceneKit.Label(hud, "ChestText").gameObject.At(100f, -60f);
            player.mChestBar = Bar(hud, "ChestBar", -60f);
            SceneKit.Localized(hud, "GoldCaption", "INGAME_GOLD_TEXT").gameObject.At(-120f, -90f);
            player.mGoldText = SceneKit.Label(hud, "GoldText").gameObject.At(0f, -90f);
            SceneKit.Localized(hud, "ScoreCaption", "INGAME_SCORE_TEXT").gameObject.At(-120f, -120f);
            player.mScoreText = SceneKit.Label(hud, "ScoreText").gameObject.At(0f, -120f);

            GameObject nearDeath = SceneKit.Sprite(hud, "NearDeathIndicator", "NearDeath", sGameAtlas).gameObject;
            nearDeath.SetActive(false);
            player.mNearDeathIndicator = nearDeath;

            // The item held: its icon opens the item dialogue (on the single player's HUD).
            SceneKit.Localized(hud, "ItemCaption", "INGAME_ITEM_TEXT").gameObject.At(-120f, -150f);
            // Only the single player's HUD gets a clickable icon, sending SelectItem to the
            // player; the versus HUDs get a plain sprite.
            GameObject itemIcon = itemButton
                ? SceneKit.Button(hud, "ItemButton", player.gameObject, "SelectItem")
                : SceneKit.Sprite(hud, "ItemIcon").gameObject;
            // Both branches carry a UISprite, so this works either way.
            itemIcon.GetComponent<UISprite>().atlas = sItemAtlas;
            // The item icon starts hidden.
            itemIcon.At(-60f, -150f).SetActive(false);
            player.mItemIcon = itemIcon;
            player.mItemName = SceneKit.Label(hud, "ItemName").gameObject.At(40f, -150f);
            GameObject equipmentIcon = SceneKit.Sprite(hud, "EquipmentIcon", "", sItemAtlas).gameObject.At(140f, -150f);
            equipmentIcon.SetActive(false);
            player.mEquipmentIcon = equipmentIcon;

            // mStatusEffectText holds the inactive group, not the label inside it.
            GameObject statusEffects = SceneKit.Obj(hud, "StatusEffectGroup", false).At(140f, 60f);
            SceneKit.Label(statusEffects, "StatusEffectLabel");
            player.mStatusEffectText = statusEffects;
        }

        /// <summary>
        /// The sprite is named after the object, so the atlas needs sprites named HealthBar,
        /// ShieldBar, EXPBar and ChestBar.
        /// </summary>
        static GameObject Bar(GameObject hud, string name, float y)
        {
            UIFilledSprite bar = SceneKit.Obj(hud, name).AddComponent<UIFilledSprite>();
            bar.atlas = sGameAtlas;
            bar.spriteName = name;
            // Zero wide and 12 high at x -76, left of the value labels.
            return bar.gameObject.At(-76f, y).Scaled(0f, 12f);
        }
    }
}

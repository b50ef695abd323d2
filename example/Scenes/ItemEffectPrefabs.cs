using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The item effects UseableItem loads with Resources.Load. Each is inactive: the item sets its callback on the copy and
    /// then activates it, and ItemEffect.OnEnable plays the effect, whose end runs the callback.
    /// </summary>
    public static class ItemEffectPrefabs
    {
        /// <summary>
        /// Each prefab is registered under the name it was created with; the two strings must stay
        /// equal.
        /// </summary>
        public static void Register()
        {
            UIAtlas effects = SceneKit.Atlas("ItemEffectsAtlas");

            // BlockSwapper: the blocks of one type blink before they turn into another.
            GameObject swapper = SceneKit.Prefab("BlockSwapperPrefab", false);
            swapper.AddComponent<BlockSwapperEffect>();
            Engine.RegisterPrefab("BlockSwapperPrefab", swapper);

            // DestroyMatches: a bomb grows, spins and drops off the board.
            GameObject matches = SceneKit.Prefab("DestroyMatchesPrefab", false);
            matches.AddComponent<UISprite>().atlas = effects;
            matches.GetComponent<UISprite>().spriteName = "Bomb";
            matches.AddComponent<DestroyMatchesEffect>();
            Engine.RegisterPrefab("DestroyMatchesPrefab", matches);

            // DestroyLine: its first child is the line of fire stretched over the row or column (copied for a cross).
            GameObject line = SceneKit.Prefab("DestroyLinePrefab", false);
            line.AddComponent<DestroyLineEffect>();
            // The line starts zero wide; only its height of 69 is fixed here.
            SceneKit.Sprite(line, "LineSprite", "Line", effects).gameObject.Scaled(0f, 69f);
            Engine.RegisterPrefab("DestroyLinePrefab", line);

            // Healing: sparkles rising, each an animated sprite.
            GameObject healing = SceneKit.Prefab("HealingEffectPrefab", false);
            healing.AddComponent<HealingEffect>();
            for (int i = 0; i < 5; i++)
            {
                UISprite sparkle = SceneKit.Sprite(healing, "HealSparkle" + i, "heal0", effects);
                // Five sparkles at x -100, -50, 0, 50 and 100, the odd ones raised by 40, so they
                // zigzag.
                sparkle.gameObject.At(-100f + 50f * i, (i % 2) * 40f).Scaled(48f, 48f);
                // Cycles the atlas sprites whose names start with heal, from the heal0 it shows
                // first.
                sparkle.gameObject.AddComponent<UISpriteAnimation>().namePrefix = "heal";
            }
            Engine.RegisterPrefab("HealingEffectPrefab", healing);

            // Buffs: arrows rising in the buff's colour, copied from ArrowSprite.
            GameObject buff = SceneKit.Prefab("BuffEffect", false);
            buff.AddComponent<BuffEffect>();
            // The child keeps the name ArrowSprite, the sprite the arrows are copied from.
            SceneKit.Sprite(buff, "ArrowSprite", "Arrow", effects);
            Engine.RegisterPrefab("BuffEffect", buff);

            // InstantKill: a flash over the screen while it shakes.
            GameObject kill = SceneKit.Prefab("InstantKillEffect", false);
            kill.AddComponent<InstantKillEffect>();
            // Sized 960 by 640.
            SceneKit.Sprite(kill, "Flash", "Flash", effects).gameObject.Scaled(960f, 640f);
            Engine.RegisterPrefab("InstantKillEffect", kill);
        }
    }
}

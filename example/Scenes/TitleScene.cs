/*
 * Builds the title scene in code around one TitleScreen component, which receives the moving
 * strips, title sprites, hero, button groups, credits and sub-screens through its fields. The main
 * and credit buttons send their messages to the TitleScreen object. The continue, score and
 * collection screens send theirs to their own groups, each holding its own controller. Several
 * moving pieces start outside the 1280 by 720 frame and every sub-screen starts inactive, while a
 * second UI root with its own camera carries the tap effect.
 */
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The title screen: the TitleScreen component with its moving backgrounds, title sprites, walking hero and dinosaur;
    /// the five main buttons ControllerManager finds by name, credits, social links and quit with its confirmation; and the
    /// screens they open (continue prompt, high scores, collection, options), inactive until opened; the debug menu's
    /// generator and the tap effect root.
    /// </summary>
    public static class TitleScene
    {
        /// <summary>
        /// TitleScreen is added first so each later step can store its objects in it.
        /// </summary>
        public static void Build()
        {
            GameObject root = SceneKit.Obj(null, "UIRoot");
            root.AddComponent<UIRoot>();
            GameObject camera = SceneKit.Obj(root, "Camera");
            // 360 is half of 720, the height the backgrounds are scaled to, and the same value as
            // the viewport's fullSize below.
            camera.AddComponent<Camera>().orthographicSize = 360f;

            GameObject titleObject = SceneKit.Obj(camera, "TitleScreen");
            TitleScreen title = titleObject.AddComponent<TitleScreen>();

            // Behind the rest at z 100, sized to the full 1280 by 720.
            GameObject scrolling = SceneKit.Obj(camera, "ScrollingBackground").At(0f, 0f, 100f).Scaled(1280f, 720f);
            scrolling.AddComponent<Renderer>();
            scrolling.AddComponent<AnimatedUV>();

            // Three strips each, 1134 apart: TitleScreen wraps one from -1704 to 1698 as it leaves the screen.
            GameObject slowGroup = SceneKit.Obj(camera, "SlowMovingGroup");
            GameObject backgroundGroup = SceneKit.Obj(camera, "BackgroundMovingGroup");
            // For i = 0, 1, 2 the strips sit at x -1134, 0 and 1134, mountains at y 0 and ground
            // at y -200. Only the slow group's parent is handed over; the ground strips reach
            // TitleScreen one by one.
            for (int i = 0; i < 3; i++)
            {
                title.mSlowMoveGroups[i] = SceneKit.Obj(slowGroup, "SlowMoveGroup" + i).At(-1134f + 1134f * i, 0f);
                SceneKit.Sprite(title.mSlowMoveGroups[i], "Mountains", "TitleMountains");
                title.mBackgroundMoveGroups[i] = SceneKit.Obj(backgroundGroup, "BackgroundMoveGroup" + i).At(-1134f + 1134f * i, -200f);
                SceneKit.Sprite(title.mBackgroundMoveGroups[i], "Ground", "TitleGround");
            }
            title.mSlowMovingGroup = slowGroup;

            // x 700 lies past the 640 right edge of a 1280-wide frame.
            title.mDinosaur = SceneKit.Sprite(camera, "Dinosaur", "TitleDinosaur").gameObject.At(700f, -120f);

            // The selected hero walks in: TitleScreen sets the child sprite's atlas and animation from the profile.
            title.mSpriteMain = SceneKit.Obj(camera, "SpriteMain").At(-1200f, -150f);
            // The hero starts at x -1200 under SpriteMain, well left of the frame, with walk
            // frames at 8 a second.
            UISprite hero = SceneKit.Sprite(title.mSpriteMain, "HeroSprite");
            UISpriteAnimation walk = hero.gameObject.AddComponent<UISpriteAnimation>();
            walk.framesPerSecond = 8;

            // A viewport camera framing the walking hero: UIViewport keeps its rect on the box between the two anchors.
            GameObject viewportCamera = SceneKit.Obj(camera, "ViewportCamera");
            // The box is 200 by 200, its corners 100 from SpriteMain each way, so it follows the
            // hero wherever SpriteMain moves.
            viewportCamera.AddComponent<Camera>();
            UIViewport viewport = viewportCamera.AddComponent<UIViewport>();
            viewport.sourceCamera = camera.GetComponent<Camera>();
            viewport.topLeft = SceneKit.Obj(title.mSpriteMain, "ViewportTopLeft").At(-100f, 100f).transform;
            viewport.bottomRight = SceneKit.Obj(title.mSpriteMain, "ViewportBottomRight").At(100f, -100f).transform;
            viewport.fullSize = 360f;

            // The sword starts at x 1200, the top title at y 700 and the bottom title at y -500,
            // each outside the 720-high frame or past its sides.
            title.mTitleSword = SceneKit.Sprite(camera, "TitleSword", "TitleSword").gameObject.At(1200f, 160f);
            title.mTopTitle = SceneKit.Sprite(camera, "TopTitle", "TitleTop").gameObject.At(0f, 700f);
            title.mBottomTitle = SceneKit.Sprite(camera, "BottomTitle", "TitleBottom").gameObject.At(0f, -500f);

            title.mButtonsGroup = SceneKit.Obj(camera, "ButtonsGroup").At(0f, -65f);
            // Five buttons 220 apart, from x -440 to 440, all sending to the TitleScreen object.
            SceneKit.LabeledButton(title.mButtonsGroup, "StartButtonBG", titleObject, "OpenGame", "TITLE_START").At(-440f, 0f);
            SceneKit.LabeledButton(title.mButtonsGroup, "VSButtonBG", titleObject, "OpenVS", "TITLE_VS").At(-220f, 0f);
            SceneKit.LabeledButton(title.mButtonsGroup, "ScoreButtonBG", titleObject, "OpenScore", "TITLE_SCORE").At(0f, 0f);
            SceneKit.LabeledButton(title.mButtonsGroup, "CollectionButtonBG", titleObject, "OpenCollection", "TITLE_COLLECTION").At(220f, 0f);
            SceneKit.LabeledButton(title.mButtonsGroup, "OptionsButtonBG", titleObject, "OpenOptions", "TITLE_OPTIONS").At(440f, 0f);

            title.mSocialButtonsGroup = SceneKit.Obj(camera, "SocialButtonsGroup").At(50f, -300f);
            // Icon buttons at x 420 and 500 inside a group at (50, -300), so 470 and 550 overall.
            SceneKit.Button(title.mSocialButtonsGroup, "TwitterButton", titleObject, "OpenTwitterPage", "TwitterIcon").At(420f, 0f);
            SceneKit.Button(title.mSocialButtonsGroup, "FacebookButton", titleObject, "OpenFacebookPage", "FacebookIcon").At(500f, 0f);

            // Opening the credits and going back both send OpenCredits; the credits group itself
            // starts at x -1200.
            SceneKit.LabeledButton(camera, "CreditsButton", titleObject, "OpenCredits", "TITLE_CREDITS").At(-560f, -300f);
            title.mCreditsGroup = SceneKit.Obj(camera, "CreditsGroup").At(-1200f, 0f);
            SceneKit.Localized(title.mCreditsGroup, "CreditsTitle", "CREDITS_TITLE").gameObject.At(0f, 200f);
            SceneKit.Localized(title.mCreditsGroup, "CreditsGameTitle", "CREDITS_GAME").gameObject.At(0f, 100f);
            SceneKit.Localized(title.mCreditsGroup, "CreditsThanks", "CREDITS_THANKS").gameObject.At(0f, 0f);
            title.mBackCreditsButton = SceneKit.LabeledButton(title.mCreditsGroup, "BackCreditsButton", titleObject, "OpenCredits", "CREDITS_BACK").At(0f, -120f);

            // Hidden until TitleScreen.Start shows it.
            title.mQuitButton = SceneKit.LabeledButton(camera, "QuitButton", titleObject, "Quit", "TITLE_QUIT").At(560f, 300f);
            title.mQuitButton.SetActive(false);

            // Inactive 500 by 300 confirmation: Yes sends QuitGame and No sends CancelQuit to
            // TitleScreen, and the group is stored under a string field name the compiler does not
            // check.
            GameObject quit = SceneKit.Obj(camera, "QuitConfirmationGroup", false);
            SceneKit.Sprite(quit, "QuitBackground", "Background").gameObject.Scaled(500f, 300f);
            SceneKit.Localized(quit, "QuitText", "QUIT_TEXT").gameObject.At(0f, 60f);
            SceneKit.LabeledButton(quit, "YesQuitButton", titleObject, "QuitGame", "QUIT_YES").At(-120f, -60f);
            SceneKit.LabeledButton(quit, "NoQuitButton", titleObject, "CancelQuit", "QUIT_NO").At(120f, -60f);
            SceneKit.SetSerialized(title, "mQuitConfirmationScreen", quit);

            // Each sub-screen is built inactive and stored on TitleScreen; options uses the title
            // variant, with language buttons and Reset Profile.
            title.mContinueGroup = ContinueGroup(camera);
            title.mScoreGroup = ScoreGroup(camera);
            title.mCollectionGroup = CollectionGroup(camera);
            title.mOptionsGroup = OptionsMenu.Build(camera, false);
            // The generator is stored on TitleScreen here, whereas the game scene only creates it.
            title.mDebugMenu = DebugMenu.Generator(camera);

            TapEffectRoot();
        }

        static GameObject ContinueGroup(GameObject parent)
        {
            // ContinueController sits on the group, the target of all three buttons; the
            // full-screen background is a custom sliced sprite carrying a TweenColor.
            GameObject group = SceneKit.Obj(parent, "ContinueGroup", false);
            ContinueController prompt = group.AddComponent<ContinueController>();
            prompt.mBackground = SceneKit.Obj(group, "ContinueBackground").Scaled(1280f, 720f);
            prompt.mBackground.AddComponent<UICustomSlicedSprite>();
            SceneKit.Tween<TweenColor>(prompt.mBackground);

            prompt.mMoveGroup = SceneKit.Obj(group, "ContinueMoveGroup");
            // The 600 by 320 window has its top-right corner at (300, 160), so the close icon at
            // (280, 140) sits just inside it; Yes and No sit 140 either side of centre.
            SceneKit.Sprite(prompt.mMoveGroup, "ContinueWindow", "Window").gameObject.Scaled(600f, 320f);
            SceneKit.Localized(prompt.mMoveGroup, "ContinueText", "CONTINUE_TEXT").gameObject.At(0f, 80f);
            SceneKit.LabeledButton(prompt.mMoveGroup, "ContinueButtonBG", group, "Continue", "CONTINUE_YES").At(-140f, -60f);
            SceneKit.LabeledButton(prompt.mMoveGroup, "NoButtonBG", group, "NoContinue", "CONTINUE_NO").At(140f, -60f);
            SceneKit.Button(prompt.mMoveGroup, "CloseContinueBG", group, "CloseContinue", "CloseIcon").At(280f, 140f);
            return group;
        }

        // Ten rows, as many as the profile keeps high scores, each with the labels HighScoreController fills.
        static GameObject ScoreGroup(GameObject parent)
        {
            GameObject group = SceneKit.Obj(parent, "ScoreGroup", false);
            HighScoreController scores = group.AddComponent<HighScoreController>();
            SceneKit.Sprite(group, "ScoreBackground", "Background").gameObject.Scaled(900f, 680f);
            SceneKit.Localized(group, "ScoreTitle", "HIGHSCORE_TITLE").gameObject.At(0f, 290f);
            SceneKit.Localized(group, "ScoreNameHeader", "HIGHSCORE_NAME").gameObject.At(-250f, 230f);
            SceneKit.Localized(group, "ScoreHeroHeader", "HIGHSCORE_HERO").gameObject.At(0f, 230f);
            SceneKit.Localized(group, "ScoreScoreHeader", "HIGHSCORE_SCORE").gameObject.At(250f, 230f);
            // The row count comes from the controller's own mScoreRows array. Rows step down 42
            // from y 180, so with ten rows the last sits at -198, above Close at -290; each row's
            // labels are named Name, Hero and Score.
            for (int i = 0; i < scores.mScoreRows.Length; i++)
            {
                GameObject row = SceneKit.Obj(group, "ScoreRow" + i).At(0f, 180f - 42f * i);
                SceneKit.Label(row, "Name").gameObject.At(-250f, 0f);
                SceneKit.Label(row, "Hero").gameObject.At(0f, 0f);
                SceneKit.Label(row, "Score").gameObject.At(250f, 0f);
                scores.mScoreRows[i] = row;
            }
            SceneKit.LabeledButton(group, "CloseScoreButton", group, "Close", "HIGHSCORE_CLOSE").At(0f, -290f);
            return group;
        }

        static GameObject CollectionGroup(GameObject parent)
        {
            GameObject group = SceneKit.Obj(parent, "CollectionGroup", false);
            CollectionUIController collection = group.AddComponent<CollectionUIController>();
            // The four atlases are loaded by name here and passed to the controller as
            // GameObjects.
            collection.mMonstersAtlas = SceneKit.Atlas("MonstersAtlas").gameObject;
            collection.mItemsAtlas = SceneKit.Atlas("ItemsAtlas").gameObject;
            collection.mNPCAtlas = SceneKit.Atlas("NPCAtlas").gameObject;
            collection.mCharacterAtlas = SceneKit.Atlas("CharacterAtlas").gameObject;

            // Same full-screen sliced background with a TweenColor as the continue prompt.
            collection.mBackground = SceneKit.Obj(group, "CollectionBackground").Scaled(1280f, 720f);
            collection.mBackground.AddComponent<UICustomSlicedSprite>();
            SceneKit.Tween<TweenColor>(collection.mBackground);

            GameObject move = SceneKit.Obj(group, "CollectionMoveGroup");
            collection.mMoveGroup = move;
            SceneKit.Localized(move, "CollectionTitle", "COLLECTION_TITLE").gameObject.At(0f, 300f);

            // In CollectionType order: the controller greys the button of the kind shown.
            string[,] kinds =
            {
                { "CharactersButton", "CharacterButton", "COLLECTION_CHARACTER" },
                { "NPCsButton", "NPCButton", "COLLECTION_NPC" },
                { "BossesButton", "BossButton", "COLLECTION_BOSS" },
                { "MonstersButton", "MonsterButton", "COLLECTION_MONSTER" },
                { "EquipmentButton", "EquipButton", "COLLECTION_EQUIP" },
                { "ItemsButton", "ItemButton", "COLLECTION_ITEM" },
                { "AudioButton", "AudioButton", "COLLECTION_AUDIO" },
            };
            // Seven rows give seven buttons down the left at x -480, from y 210 in steps of 70 to
            // -210. Per row, the first column names the object, the second is the message sent to
            // the group and the third is the caption key.
            collection.mCollectionButtons = new GameObject[kinds.GetLength(0)];
            for (int i = 0; i < kinds.GetLength(0); i++)
            {
                collection.mCollectionButtons[i] = SceneKit.LabeledButton(move, kinds[i, 0], group, kinds[i, 1], kinds[i, 2]).At(-480f, 210f - 70f * i);
            }

            // The object sprite and the locked label share (100, 60), with the lock icon 60 above
            // the label; Back and Next send their messages to the group.
            GameObject normal = SceneKit.Obj(move, "NormalGroup");
            collection.mNormalGroup = normal;
            collection.mObjectLabel = SceneKit.Label(normal, "CollectionKind").gameObject.At(100f, 220f);
            collection.mObject = SceneKit.Sprite(normal, "CollectionObject").gameObject.At(100f, 60f);
            collection.mLockedLabel = SceneKit.Localized(normal, "LockedLabel", "COLLECTION_LOCKED").gameObject.At(100f, 60f);
            SceneKit.Sprite(collection.mLockedLabel, "LockIcon", "Lock").gameObject.At(0f, 60f);
            collection.mName = SceneKit.Label(normal, "CollectionName").gameObject.At(100f, -80f);
            collection.mDescription = SceneKit.Label(normal, "CollectionDescription").gameObject.At(100f, -140f);
            collection.mCountLabel = SceneKit.Label(normal, "CollectionCount").gameObject.At(100f, -220f);
            SceneKit.LabeledButton(normal, "CollectionBackButton", group, "BackButton", "COLLECTION_BACK").At(-120f, -220f);
            SceneKit.LabeledButton(normal, "CollectionNextButton", group, "NextButton", "COLLECTION_NEXT").At(320f, -220f);

            // Inactive audio panel whose text sits where the object sprite does in the normal
            // group; Close sits at the top right, (480, 300).
            collection.mAudioGroup = SceneKit.Obj(move, "AudioGroup", false);
            SceneKit.Localized(collection.mAudioGroup, "AudioText", "COLLECTION_AUDIO_TEXT").gameObject.At(100f, 60f);

            SceneKit.LabeledButton(move, "CloseCollectionButton", group, "Close", "COLLECTION_CLOSE").At(480f, 300f);
            return group;
        }

        // The tap effect's own UI root: a touch that begins shows the effect there for two seconds.
        static void TapEffectRoot()
        {
            // A root and camera separate from the title's; the 64 by 64 prefab with sprite
            // TapEffect reaches the controller's prefab field by string name.
            GameObject root = SceneKit.Obj(null, "TapEffectUIRoot");
            root.AddComponent<UIRoot>();
            SceneKit.Obj(root, "TapEffectCamera").AddComponent<Camera>();
            GameObject effect = SceneKit.Prefab("TapEffect").Scaled(64f, 64f);
            effect.AddComponent<UISprite>().spriteName = "TapEffect";
            SceneKit.SetSerialized(root.AddComponent<TapEffectController>(), "prefab", effect);
        }
    }
}

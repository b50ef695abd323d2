/*
 * Builds the options screen into one inactive group and hands its controller the sliders, the
 * moving group, the background and the resolution group through fields. Each button and both
 * sliders send their messages to that group, where OptionsController sits; the resolution
 * sub-screen sends Apply and Close to its own group instead. inGame swaps Reset Profile for Home
 * at the same spot and leaves out the language buttons, so the caller picks the variant.
 */
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// The options screen, on the title and (inGame) as the game's menu: the inactive "OptionsGroup" with OptionsController.
    /// Three columns as ControllerManager.OptionsUpdate walks them: language (title only), audio (the music and SFX sliders
    /// with their thumbs, then Reset Profile on the title or Home in the game), controls (ChangeControlsButton, which nothing
    /// handles, and ChangeResolutionButton); a close button; and the resolution group with ResolutionConfigController.
    /// </summary>
    public static class OptionsMenu
    {
        /// <summary>
        /// Returns the group still inactive; the title scene calls this with false, the game scene
        /// with true.
        /// </summary>
        public static GameObject Build(GameObject parent, bool inGame)
        {
            GameObject group = SceneKit.Obj(parent, "OptionsGroup", false);
            OptionsController options = group.AddComponent<OptionsController>();

            UISprite background = SceneKit.Sprite(group, "OptionsBackground", "Background");
            // Covers 1280 by 720 and carries a TweenColor.
            background.gameObject.Scaled(1280f, 720f);
            SceneKit.Tween<TweenColor>(background.gameObject);

            GameObject move = SceneKit.Obj(group, "OptionsMoveGroup");
            SceneKit.Localized(move, "OptionsTitle", "OPTIONS_TITLE").gameObject.At(0f, 280f);

            // Language column at x -350: label at y 180, English at 100, Japanese at 0.
            if (!inGame)
            {
                SceneKit.Localized(move, "LanguageLabel", "OPTIONS_LANGUAGE").gameObject.At(-350f, 180f);
                SceneKit.LabeledButton(move, "EnglishButton", group, "EnglishButton", "OPTIONS_ENGLISH").At(-350f, 100f);
                SceneKit.LabeledButton(move, "JapaneseButton", group, "JapaneseButton", "OPTIONS_JAPANESE").At(-350f, 0f);
            }

            // Audio column at x 0: music label 180, music slider 120, SFX label 60, SFX slider 0,
            // then Home or Reset Profile at -100.
            SceneKit.Localized(move, "MusicLabel", "OPTIONS_MUSIC").gameObject.At(0f, 180f);
            GameObject music = Slider(move, "MusicSlider", "MusicThumb", group, "OnMusicSliderChange").At(0f, 120f);
            SceneKit.Localized(move, "SFXLabel", "OPTIONS_SFX").gameObject.At(0f, 60f);
            GameObject sfx = Slider(move, "SFXSlider", "SFXThumb", group, "OnSFXSliderChange").At(0f, 0f);
            if (inGame)
            {
                SceneKit.LabeledButton(move, "HomeOptionsBG", group, "HomeButton", "OPTIONS_HOME").At(0f, -100f);
            }
            else
            {
                SceneKit.LabeledButton(move, "ResetProfileButton", group, "ResetProfileButton", "OPTIONS_RESETPROFILE").At(0f, -100f);
            }

            // Nothing in the game rebinds keys: the button is there for the keyboard walk, with nothing to call.
            GameObject controls = SceneKit.Sprite(move, "ChangeControlsButton", "ButtonBG").gameObject.At(350f, 100f);
            // Built by hand with a collider and scale feedback but no message target, unlike the
            // LabeledButton beside it.
            controls.AddComponent<BoxCollider>();
            controls.AddComponent<UIButtonScale>();
            SceneKit.Localized(controls, "ChangeControlsLabel", "OPTIONS_CONTROLS");
            SceneKit.LabeledButton(move, "ChangeResolutionButton", group, "ChangeResolutionButton", "OPTIONS_RESOLUTION").At(350f, 0f);

            SceneKit.LabeledButton(move, "CloseOptionsButton", group, "CloseOptions", "OPTIONS_CLOSE").At(0f, -240f);

            // The language and close buttons are not stored; they act only through the messages
            // they send.
            options.mMusicSlider = music;
            options.mSFXSlider = sfx;
            options.mResolutionGroup = ResolutionGroup(group);
            options.mMoveGroup = move;
            options.mBackground = background.gameObject;
            return group;
        }

        static GameObject ResolutionGroup(GameObject parent)
        {
            // Inactive 600 by 400 panel; the checkbox and popup list reach
            // ResolutionConfigController through string field names the compiler does not check.
            GameObject group = SceneKit.Obj(parent, "ResolutionGroup", false);
            ResolutionConfigController resolution = group.AddComponent<ResolutionConfigController>();
            SceneKit.Sprite(group, "ResolutionBackground", "Background").gameObject.Scaled(600f, 400f);
            SceneKit.Localized(group, "ResolutionTitle", "RESOLUTION_TITLE").gameObject.At(0f, 150f);

            GameObject windowed = SceneKit.Sprite(group, "WindowedCheckbox", "Checkbox").gameObject.At(-150f, 60f);
            windowed.AddComponent<BoxCollider>();
            UICheckbox checkbox = windowed.AddComponent<UICheckbox>();
            // The label sits 120 right of the box, at x -30 within the group.
            SceneKit.Localized(windowed, "WindowedLabel", "RESOLUTION_WINDOWED").gameObject.At(120f, 0f);

            GameObject list = SceneKit.Sprite(group, "ResolutionList", "ButtonBG").gameObject.At(0f, -20f);
            list.AddComponent<BoxCollider>();
            // The list's entries are not filled here.
            UIPopupList popup = list.AddComponent<UIPopupList>();

            SceneKit.LabeledButton(group, "ApplyResolutionButton", group, "ApplyResolution", "RESOLUTION_APPLY").At(-100f, -130f);
            SceneKit.LabeledButton(group, "CloseResolutionButton", group, "Close", "RESOLUTION_CLOSE").At(100f, -130f);

            SceneKit.SetSerialized(resolution, "mWindowedCheckbox", checkbox);
            SceneKit.SetSerialized(resolution, "mResolutionList", popup);
            return group;
        }

        // A slider bar telling the receiver of each change, with its thumb (highlighted and dimmed by ControllerManager).
        static GameObject Slider(GameObject parent, string name, string thumbName, GameObject receiver, string function)
        {
            // NGUI's slider sends functionName to eventReceiver when its value changes, here
            // OnMusicSliderChange or OnSFXSliderChange to the options group.
            GameObject bar = SceneKit.Sprite(parent, name, "SliderBar").gameObject;
            bar.AddComponent<BoxCollider>();
            UISlider slider = bar.AddComponent<UISlider>();
            slider.eventReceiver = receiver;
            slider.functionName = function;
            // The thumb is a child of the bar with its own collider and scale feedback; the bar,
            // not the thumb, is returned and stored.
            GameObject thumb = SceneKit.Sprite(bar, thumbName, "SliderThumb").gameObject;
            thumb.AddComponent<BoxCollider>();
            thumb.AddComponent<UIButtonScale>();
            return bar;
        }
    }
}

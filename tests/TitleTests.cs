/*
 * Plays the title screen from a fresh start or a saved setting and checks what it saves, what
 * sound it plays, where the recommend button leads and how the sound panel shows, saves and
 * applies volume levels. The panel test also checks that a title tap does nothing while the panel
 * is open and works again after it closes.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests : Play
    {
        [Fact]
        public void First_launch_saves_stage_one_open_and_full_sound_then_a_tap_goes_to_stage_select()
        {
            Start();
            Run("wait 1");

            // With nothing saved, the title writes 100 stage states with only the first open.
            Assert.Equal(new[] { 1 }, Stages.StageStateList[..1]);
            Assert.Equal(100, Stages.StageStateList.Length);
            Assert.All(Stages.StageStateList[1..], state => Assert.Equal(0, state));
            GameSetting setting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");
            Assert.Equal((1f, 1f), (setting.SE, setting.BGM));
            Assert.Contains("sound bgm0 plays at volume 1, looping", Output);

            Run("tap 540 960", "wait 1");
            Assert.Equal("StageSelectScene", Engine.sceneName);
        }

        [Fact]
        public void Recommend_opens_the_store_page()
        {
            Start();
            Run("wait 1", "press CanvasTitle/BtnRecommend", "wait 1");

            // The press is seen only as the line the host prints to the output.
            Assert.Contains("open URL itms-apps://itunes.apple.com/developer/sample-developer/id000000000", Output);
        }

        [Fact]
        public void Sound_settings_show_the_saved_levels_save_new_ones_and_hold_the_title_while_open()
        {
            // The five volume buttons stand for levels 0, 0.25, 0.5, 0.75 and 1, so BGM 0.75
            // lights buttons 1 to 4 and SE 0.25 lights buttons 1 and 2.
            Save(1);
            PlayerPrefsUtils.SetObject("game_setting", new GameSetting { SE = 0.25f, BGM = 0.75f });
            Start();
            Run("wait 1");
            Assert.Equal(0.75f, SoundManager.volume.BGM);
            Assert.Contains("sound bgm0 plays at volume 0.75", Output);

            Run("press CanvasTitle/BtnSound", "wait 1");
            Assert.Equal("btnSoundVolOn", Sprite("CanvasUIFront/PanelSoundSetting/BtnBgmVol4"));
            Assert.Equal("btnSoundVolOn", Sprite("CanvasUIFront/PanelSoundSetting/BtnSeVol2"));
            Assert.Equal("btnSoundVolOff", Sprite("CanvasUIFront/PanelSoundSetting/BtnSeVol5"));

            // Button 3 sets BGM to 0.5 and button 1 sets SE to 0; both are saved and applied at
            // once, with no close needed.
            Run("press CanvasUIFront/PanelSoundSetting/BtnBgmVol3", "press CanvasUIFront/PanelSoundSetting/BtnSeVol1");
            GameSetting setting = PlayerPrefsUtils.GetObject<GameSetting>("game_setting");
            Assert.Equal((0f, 0.5f), (setting.SE, setting.BGM));
            Assert.Equal((0f, 0.5f), (SoundManager.volume.SE, SoundManager.volume.BGM));
            Assert.Equal("btnSoundVolOn", Sprite("CanvasUIFront/PanelSoundSetting/BtnBgmVol3"));
            Assert.Equal("btnSoundVolOff", Sprite("CanvasUIFront/PanelSoundSetting/BtnBgmVol4"));

            // While the panel is open a tap on the title leaves the scene unchanged.
            Run("tap 540 960", "wait 1");
            Assert.Equal("TitleScene", Engine.sceneName);

            Run("press CanvasUIFront/PanelSoundSetting/BtnResume");
            // Resume plays its sound at the new SE level of 0 as the last printed line.
            Assert.EndsWith("sound se1 plays at volume 0\n", Output.Replace("\r", ""));
            Run("wait 1");
            Assert.Null(Find("CanvasUIFront/PanelSoundSetting"));
            Run("tap 540 960", "wait 1");
            Assert.Equal("StageSelectScene", Engine.sceneName);
        }
    }
}

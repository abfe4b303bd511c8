/*
 * Xunit tests that play the game's stages through helpers inherited from Play and check what the
 * engine classes leave behind. Each test first calls Enter with a stage number. It then acts with
 * Tap, with Move, or with Run scripts of "press <path>" and "wait <n>" lines. It asserts on
 * objects found by path or tag, on sprite names, on Stages.StageStateList and on static members of
 * GameSceneManager. Lines the stubs print, such as "scene GameScene" and "sound se8 plays", are
 * looked for in Output, so changing that text breaks these tests.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GameTests : Play
    {
        /// <summary>
        /// Active objects with the tag, in the order Engine.objects holds them, which is creation
        /// order; the shelf check below compares in that order, while bombs and crates are sorted
        /// by x first.
        /// </summary>
        static GameObject[] All(string tag) => GameObject.FindGameObjectsWithTag(tag);

        [Fact]
        public void A_stage_is_built_where_its_file_puts_each_object()
        {
            // Stage 9's file must give two shelves, two bombs and exactly one bottle, crate and
            // goal at the asserted places, since Single throws on any other count; the bomb chain
            // test reuses this layout.
            Enter(9);

            Stands(Find("CanvasGame/Player"), 0, 0, 60);
            Assert.Equal(new[] { At(1, 0), At(1, 1) }, All("Shelf").Select(o => o.transform.position));
            Assert.Equal(new[] { At(2, 0), At(3, 1) }, All("Bomb").Select(o => o.transform.position).OrderBy(p => p.x));
            Stands(All("Bottle").Single(), 2, 1);
            Stands(All("Crate").Single(), 3, 0);
            Stands(All("Goal").Single(), 6, 0);
        }

        /// <summary>
        /// Stages 20 and 21 straddle a band edge, BgGame1 to BgGame2; for stage 100 the digits 1,
        /// 0, 0 must show as sprites number1, number0, number0 on Number1 to Number3, and the
        /// label's x moves from -127 to -154 for the third digit.
        /// </summary>
        [Theory]
        [InlineData(20, "BgGame1", "20", -127)]
        [InlineData(21, "BgGame2", "21", -127)]
        [InlineData(61, "BgGame4", "61", -127)]
        [InlineData(100, "BgGame5", "100", -154)]
        public void The_background_follows_the_stage_band_and_the_number_shows_as_digits(int stage, string background, string digits, float textX)
        {
            Enter(stage);

            Assert.Equal(background, Sprite("CanvasBackGround/ImageBG"));
            Assert.Equal(digits.Select(d => "number" + d), Enumerable.Range(1, digits.Length).Select(i => Sprite("CanvasGame/PanelStageNo/Number" + i)));
            Assert.Equal(textX, Find("CanvasGame/PanelStageNo/ImageTextStageNo").transform.position.x);
        }

        [Fact]
        public void A_tapped_crate_gets_arrows_on_free_sides_only_slides_one_cell_and_what_it_held_falls()
        {
            // In stage 2 the object tapped at 1, 0 gets no arrow and the one at 2, 0 only the
            // right arrow; after the tap at 3, 0 the crates stand at 1, 0 and 3, 0, the goal is
            // down at 2, 0 and isClear stays false.
            Enter(2);

            Tap(1, 0);
            Assert.Null(Find("btnLeft"));
            Assert.Null(Find("btnRight"));

            Tap(2, 0);
            Assert.Null(Find("btnLeft"));
            Assert.NotNull(Find("btnRight"));
            Tap(3, 0);
            Run("wait 2");

            Assert.Equal(new[] { At(1, 0), At(3, 0) }, All("Crate").Select(o => o.transform.position).OrderBy(p => p.x));
            Stands(All("Goal").Single(), 2, 0);
            Assert.False(GameSceneManager.isClear);

            // Under a canvas that stands one cell to the right, the crate still slides one cell.
            Enter(2);
            Find("CanvasGame").transform.position = At(5, 4);
            Move(3, 0, 4, 0);
            Assert.Equal(new[] { At(2, 0), At(4, 0) }, All("Crate").Select(o => o.transform.position).OrderBy(p => p.x));
        }

        [Fact]
        public void The_monster_climbs_up_right_drops_over_a_gap_and_finds_no_way_through_a_wall()
        {
            // Stage 6's wall leaves the monster neither a right nor an up-right arrow.
            Enter(6);
            Tap(0, 0);
            Assert.Null(Find("btnRight"));
            Assert.Null(Find("btnRightUp"));

            // In stage 4 the way right is blocked but the tap at 1, 1 climbs, leaving the player
            // there; moving on to 2, 1 crosses the gap, so it ends at 2, 0.
            Enter(4);
            Tap(0, 0);
            Assert.Null(Find("btnRight"));
            Tap(1, 1);
            Run("wait 1");
            Stands(Find("CanvasGame/Player"), 1, 1, 60);

            Move(1, 1, 2, 1, 1.5f);
            Stands(Find("CanvasGame/Player"), 2, 0, 60);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Reaching_the_food_clears_the_stage_and_the_result_button_loads_the_next(bool nextCleared)
        {
            // Index 1 is stage 2, as StageStateList counts from 0 (stage - 1 below, 99 for stage
            // 100); with nextCleared the expected states after clearing are 2, 2, 0, else 2, 1, 0,
            // so a clear opens a locked next stage at 1 but leaves a cleared one at 2.
            Enter(1);
            StageState saved = Stages;
            saved.StageStateList[1] = nextCleared ? 2 : 0;
            PlayerPrefsUtils.SetObject("stage_state", saved);
            // The step onto 1, 0 must not clear yet; only reaching 2, 0 does.
            Move(0, 0, 1, 0, 1);
            Assert.False(GameSceneManager.isClear);
            Move(1, 0, 2, 0, 5);

            Assert.Equal(new[] { 2, nextCleared ? 2 : 1, 0 }, Stages.StageStateList[..3]);
            Assert.Null(Find("CanvasGame/Goal"));
            Assert.Equal("textStageClear", Sprite("CanvasGame/ImageResult"));
            Assert.Equal("btnNextStage", Sprite("CanvasGame/PanelResult/ButtonResult"));
            // A clear offers no reward button, unlike a game over.
            Assert.Null(Find("CanvasGame/PanelResult/ButtonResultReward"));

            Run("press CanvasGame/PanelResult/ButtonResult", "wait 1.5");
            // The result button loads GameScene again with stageNo moved on to 2.
            Assert.Equal(("GameScene", 2), (Engine.sceneName, StageSelectManager.stageNo));
        }

        [Fact]
        public void After_the_last_stage_the_result_button_returns_to_stage_select()
        {
            // Stage 100 is the last: clearing it marks index 99 with 2, and the result button goes
            // to StageSelectScene instead of another GameScene.
            Enter(100);
            Move(4, 1, 5, 1, 1);
            Move(5, 1, 6, 1, 5);
            Assert.Equal(2, Stages.StageStateList[99]);

            Run("press CanvasGame/PanelResult/ButtonResult", "wait 1.5");
            Assert.Equal("StageSelectScene", Engine.sceneName);
        }

        [Theory]
        [InlineData(10, 1, 2, 0, 2, "monsterPress")]
        [InlineData(7, 0, 0, 1, 0, "monsterCage")]
        [InlineData(8, 1, 0, 2, 0, "monsterExplosion")]
        public void A_falling_crate_a_cage_or_a_bomb_ends_the_game_and_the_result_button_retries(int stage, int column, int row, int toColumn, int toRow, string sprite)
        {
            // Stage 10 must end with the monsterPress sprite, stage 7 with monsterCage and stage 8
            // with monsterExplosion, each after the single move given.
            Enter(stage);
            Move(column, row, toColumn, toRow, 5);

            // A game over leaves the stage's own entry at 1, prints interstitial 0 and offers the
            // reward button; retry reloads the same stage with the plain monster sprite and
            // isGameOver false again.
            Assert.True(GameSceneManager.isGameOver);
            Assert.Equal(sprite, Find("CanvasGame/Player").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("textGameOver", Sprite("CanvasGame/ImageResult"));
            Assert.Equal("btnRetry", Sprite("CanvasGame/PanelResult/ButtonResult"));
            Assert.NotNull(Find("CanvasGame/PanelResult/ButtonResultReward"));
            Assert.Contains("ad: interstitial 0 shown", Output);
            Assert.Equal(1, Stages.StageStateList[stage - 1]);

            Run("press CanvasGame/PanelResult/ButtonResult", "wait 1.5");
            Assert.Equal(("GameScene", stage), (Engine.sceneName, StageSelectManager.stageNo));
            Assert.False(GameSceneManager.isGameOver);
            Stands(Find("CanvasGame/Player"), 0, 0, 60);
            Assert.Equal("monster", Find("CanvasGame/Player").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void A_bottle_breaks_when_it_falls()
        {
            // A bottle moved from 1, 1 to 2, 1 in stage 5 falls and breaks: none is left, se7 is
            // printed and the game goes on.
            Enter(5);
            Move(1, 1, 2, 1);

            Assert.Empty(All("Bottle"));
            Assert.Contains("sound se7 plays", Output);
            Assert.False(GameSceneManager.isGameOver);
        }

        [Fact]
        public void A_landing_bomb_explodes_and_sets_off_the_next_breaking_what_is_near_and_leaving_what_is_far()
        {
            // One move sets off both bombs, clearing every shelf, bottle and crate while the goal
            // at 6, 0 stays.
            Enter(9);
            Move(3, 0, 4, 0, 3);

            Assert.Empty(All("Bomb"));
            Assert.Empty(All("Shelf"));
            Assert.Empty(All("Bottle"));
            Assert.Empty(All("Crate"));
            Stands(All("Goal").Single(), 6, 0);
            Assert.False(GameSceneManager.isGameOver);
            // Counting by Split: n occurrences give n + 1 pieces, so exactly two se8 lines give 3
            // - 1 = 2.
            Assert.Equal(2, Output.Split("sound se8 plays").Length - 1);
        }

        [Fact]
        public void Pause_holds_the_game_resume_goes_on_and_retry_and_stage_select_leave_it()
        {
            Enter(1);
            // While paused the panel is fully shown at alpha 1 and a tap at 0, 0 gives no arrows;
            // after resume the panel is gone and the same tap gives the right arrow.
            Run("press CanvasGame/ButtonGamePause", "wait 1");
            Assert.True(GameSceneManager.isPause);
            Assert.Equal(1, Find("CanvasGame/PanelPause").GetComponent<CanvasGroup>().alpha);
            Tap(0, 0);
            Assert.Null(Find("btnRight"));

            Run("press CanvasGame/PanelPause/ButtonPauseResume", "wait 1");
            Assert.Null(Find("CanvasGame/PanelPause"));
            Tap(0, 0);
            Assert.NotNull(Find("btnRight"));

            Run("press CanvasGame/ButtonGamePause", "press CanvasGame/PanelPause/ButtonPauseRetry", "wait 1.5");
            // Two scene lines: one from the first load and one from the retry.
            Assert.Equal(2, Output.Split("scene GameScene").Length - 1);
            Assert.False(GameSceneManager.isPause);

            Run("press CanvasGame/ButtonGamePause", "press CanvasGame/PanelPause/ButtonPauseStageSelect", "wait 1.5");
            Assert.Equal("StageSelectScene", Engine.sceneName);

            // With open: 8 the next stage is open, and the result panel's stage select button
            // leaves the game after a loss.
            Enter(7, open: 8);
            Move(0, 0, 1, 0, 5);
            Run("press CanvasGame/PanelResult/ButtonResultStageSelect", "wait 1.5");
            Assert.Equal("StageSelectScene", Engine.sceneName);
        }

        [Fact]
        public void A_reward_movie_after_a_game_over_opens_the_locked_next_stage()
        {
            // Stages 7 to 9 sit at indices 6 to 8, as [6..9] excludes 9; after the reward they
            // read 1, 1, 0, so only stage 8 was opened, and the reward button is gone.
            Enter(7);
            Move(0, 0, 1, 0, 5);

            Run("press CanvasGame/PanelResult/ButtonResultReward");
            Assert.Contains("ad: reward movie played", Output);
            Assert.Equal(new[] { 1, 1, 0 }, Stages.StageStateList[6..9]);
            Assert.Null(Find("CanvasGame/PanelResult/ButtonResultReward"));

            // ButtonNextStage then loads GameScene with stageNo 8.
            Run("press CanvasGame/ButtonNextStage", "wait 1.5");
            Assert.Equal(("GameScene", 8), (Engine.sceneName, StageSelectManager.stageNo));
        }

        [Fact]
        public void No_reward_is_offered_when_the_next_stage_is_open_but_the_pause_panel_offers_it_when_locked()
        {
            // With stage 8 open the result panel keeps its main button but offers no reward; in
            // stage 1, whose next stage is locked, the pause panel offers one.
            Enter(7, open: 8);
            Move(0, 0, 1, 0, 5);
            Assert.NotNull(Find("CanvasGame/PanelResult/ButtonResult"));
            Assert.Null(Find("CanvasGame/PanelResult/ButtonResultReward"));

            Enter(1);
            Run("press CanvasGame/ButtonGamePause");
            Assert.NotNull(Find("CanvasGame/PanelPause/ButtonPauseReward"));
        }

        [Fact]
        public void Ads_show_an_interstitial_after_a_retry_and_the_banner_on_call()
        {
            // The banner is driven by direct calls, showing then hiding banner 0; the interstitial
            // must be printed within a wait of 0.4 after a retry.
            Enter(1);
            Character character = Find("CanvasGame/Player").GetComponent<Character>();
            character.ShowAdfurikunBannerAd(0, true);
            character.ShowAdfurikunBannerAd(0, false);
            Assert.Contains("ad: banner 0 shown", Output);
            Assert.Contains("ad: banner 0 hidden", Output);

            Run("press CanvasGame/ButtonGamePause", "press CanvasGame/PanelPause/ButtonPauseRetry", "wait 0.4");
            Assert.Contains("ad: interstitial 0 shown", Output);
        }

        [Fact]
        public void Under_a_Japanese_culture_the_reward_buttons_take_the_Japanese_sprite()
        {
            // Application.systemLanguage in the stub reads CurrentUICulture, so ja-JP gives
            // Japanese; the culture is put back in finally so later tests see the old one.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            try
            {
                Enter(1);
                Assert.Equal("btnRewardJa", GameSceneManager.btnResultReward.GetComponent<Image>().sprite.name);
                Assert.Equal("btnRewardJa", GameSceneManager.btnPauseReward.GetComponent<Image>().sprite.name);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}

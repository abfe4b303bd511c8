/*
 * Opens the stage select screen on a chosen page from saved stage states and checks the clear and
 * lock marks, the page position and arrows, the back button and which stage buttons start a game.
 * Each test saves the states first, because Open only sets the stage number and goes through the
 * title.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StageSelectTests : Play
    {
        const string Panel = "CanvasStageSelect/StageButtonPanel";

        /// <summary>
        /// The stage number is set before Start so that stage select opens on that stage's page;
        /// the title is tapped at its centre after a second, and the extra half second lets the
        /// scene change and the panel settle.
        /// </summary>
        static void Open(int stageNo)
        {
            StageSelectManager.stageNo = stageNo;
            Start();
            Run("wait 1", "tap 540 960", "wait 1.5");
        }

        [Fact]
        public void Marks_follow_the_saved_states_and_back_returns_to_the_title()
        {
            // Stage 1 is saved as cleared (2), stage 2 as open (1) and stages 3 to 100 as locked
            // (0).
            Save(open: 2, cleared: 1);
            Open(1);

            Assert.Equal("stageClear", Sprite(Panel + "/ButtonStage1/StageClear"));
            // An open but uncleared stage has no mark object at all, so Find returns null.
            Assert.Null(Find(Panel + "/ButtonStage2/StageClear"));
            Assert.Equal("stageLock", Sprite(Panel + "/ButtonStage3/StageClear"));
            Assert.Equal("stageLock", Sprite(Panel + "/ButtonStage100/StageClear"));

            Run("press CanvasStageSelect/ButtonStageSelectBack", "wait 1");
            Assert.Equal("TitleScene", Engine.sceneName);
        }

        /// <summary>
        /// Each page holds 20 stages and is 1080 wide, so the panel sits at 2160 minus 1080 per
        /// earlier page: stage 45 is on page 3, giving 2160 - 2 * 1080 = 0.
        /// </summary>
        [Theory]
        [InlineData(1, 2160)]
        [InlineData(20, 2160)]
        [InlineData(21, 1080)]
        [InlineData(45, 0)]
        [InlineData(61, -1080)]
        [InlineData(100, -2160)]
        public void The_screen_opens_on_the_page_of_the_current_stage(int stageNo, float panelX)
        {
            Save(1);
            Open(stageNo);

            Assert.Equal(panelX, Find(Panel).transform.position.x);
            // The left arrow shows only past the first page and the right arrow only before the
            // last.
            Assert.Equal(stageNo > 20, Find("CanvasStageSelect/ButtonStageSelectLeft") != null);
            Assert.Equal(stageNo <= 80, Find("CanvasStageSelect/ButtonStageSelectRight") != null);
        }

        [Fact]
        public void The_arrows_page_through_the_five_pages_and_hide_at_either_end()
        {
            Save(1);
            Open(1);
            Assert.Null(Find("CanvasStageSelect/ButtonStageSelectLeft"));

            // Two presses with a single wait move just one page, to 1080, so the second press,
            // made while the first slide runs, has no effect.
            Run("press CanvasStageSelect/ButtonStageSelectRight", "press CanvasStageSelect/ButtonStageSelectRight", "wait 1.2");
            Assert.Equal(1080, Find(Panel).transform.position.x);
            Assert.NotNull(Find("CanvasStageSelect/ButtonStageSelectLeft"));

            for (int i = 0; i < 3; i++) Run("press CanvasStageSelect/ButtonStageSelectRight", "wait 1.2");
            Assert.Equal(-2160, Find(Panel).transform.position.x);
            Assert.Null(Find("CanvasStageSelect/ButtonStageSelectRight"));

            Run("press CanvasStageSelect/ButtonStageSelectLeft", "wait 1.2");
            Assert.Equal(-1080, Find(Panel).transform.position.x);
            Assert.NotNull(Find("CanvasStageSelect/ButtonStageSelectRight"));
            for (int i = 0; i < 3; i++) Run("press CanvasStageSelect/ButtonStageSelectLeft", "wait 1.2");
            Assert.Equal(2160, Find(Panel).transform.position.x);
            Assert.Null(Find("CanvasStageSelect/ButtonStageSelectLeft"));
        }

        [Fact]
        public void An_open_stage_starts_and_a_locked_one_does_nothing()
        {
            Save(open: 2, cleared: 1);
            Open(1);

            // Stage 3 is locked, so pressing it keeps the select screen.
            Run("press " + Panel + "/ButtonStage3", "wait 1");
            Assert.Equal("StageSelectScene", Engine.sceneName);

            Run("press " + Panel + "/ButtonStage2", "wait 1");
            Assert.Equal("GameScene", Engine.sceneName);
            Assert.Equal(2, StageSelectManager.stageNo);
        }
    }
}

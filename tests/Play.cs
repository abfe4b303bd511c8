using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Starts the game afresh through the host and plays it with the host's own commands; what the
    // game prints is kept, and any error it prints fails the test.
    public abstract class Play : IDisposable
    {
        readonly StringWriter output = new StringWriter(), errors = new StringWriter();

        protected Play()
        {
            PlayerPrefs.DeleteAll();
            StageSelectManager.stageNo = 1;
            StageSelectManager.isMove = false;
            Console.SetOut(output);
            Console.SetError(errors);
        }

        public void Dispose()
        {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
            Assert.Equal("", errors.ToString());
        }

        protected string Output => output.ToString();

        protected static void Run(params string[] commands)
        {
            foreach (string command in commands) Commands.Run(command);
        }

        protected static void Start() => Commands.Start();

        // Saves the stage states: the given stages cleared (2) or open (1), the rest locked.
        protected static void Save(int open, int cleared = 0)
        {
            PlayerPrefsUtils.SetObject("stage_state", new StageState { StageStateList = Enumerable.Range(1, 100).Select(n => n <= cleared ? 2 : n <= open ? 1 : 0).ToArray() });
            PlayerPrefsUtils.SetObject("game_setting", new GameSetting { SE = 1, BGM = 1 });
        }

        protected static StageState Stages => PlayerPrefsUtils.GetObject<StageState>("stage_state");

        // From the title through stage select into a stage, as a player goes.
        protected static void Enter(int stage, int open = 0)
        {
            Save(Math.Max(stage, open));
            Start();
            Run("wait 1", "tap 540 960", "wait 1", "press CanvasStageSelect/StageButtonPanel/ButtonStage" + stage, "wait 1.5");
        }

        // Taps the centre of a stage cell, column and row counted from 0 at the bottom left.
        protected static void Tap(int column, int row) => Run($"tap {60 + 120 * column} {480 + 120 * row}");

        protected static void Move(int column, int row, int toColumn, int toRow, float wait = 2)
        {
            Tap(column, row);
            Tap(toColumn, toRow);
            Run("wait " + wait);
        }

        protected static GameObject Find(string path) => GameObject.Find(path);

        protected static Vector3 At(int column, int row) => new Vector3((column - 4) * 120, (row - 4) * 120, 0);

        protected static void Stands(GameObject go, int column, int row, float below = 0)
        {
            Assert.Equal(At(column, row).x, go.transform.position.x, 1);
            Assert.Equal(At(column, row).y - below, go.transform.position.y, 1);
        }

        protected static string Sprite(string path) => Find(path).GetComponent<Image>()?.sprite?.name ?? Find(path).GetComponent<SpriteRenderer>().sprite.name;
    }
}

// Stands in for Unity's scene and prefab files: each builder makes the objects, components, tags,
// collider sizes and button wiring that the scripts look up. Cells are 120 units; the camera shows
// 1080 x 1920 units, centred on the origin.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        /// <summary>
        /// Cell is the side of one grid square in world units; Gravity is the gravityScale given to
        /// every falling body, the player included.
        /// </summary>
        const float Cell = 120, Gravity = 100;
        /// <summary>
        /// Volume steps for the five sound buttons: button i+1 sets levels[i], so BtnBgmVol3 sets
        /// 0.5.
        /// </summary>
        static readonly float[] levels = { 0, 0.25f, 0.5f, 0.75f, 1 };

        public static void Register()
        {
            // Scene builders are keyed by the names passed to LoadScene, and prefab builders by
            // their paths under Prefabs/.
            Engine.scenes["TitleScene"] = Title;
            Engine.scenes["StageSelectScene"] = StageSelect;
            Engine.scenes["GameScene"] = Game;

            Engine.prefabs["Prefabs/Player"] = Player;
            Engine.prefabs["Prefabs/Goal"] = () => Block<Goal>("Goal", "Goal", true);
            Engine.prefabs["Prefabs/Stone"] = () => Block<Stone>("Stone", "Untagged", true);
            Engine.prefabs["Prefabs/Crate"] = () => Block<Crate>("Crate", "Crate", true);
            Engine.prefabs["Prefabs/Bottle"] = () => Block<Bottle>("Bottle", "Bottle", true);
            Engine.prefabs["Prefabs/Bomb"] = () => Block<Bomb>("Bomb", "Bomb", true);
            // Of the Block prefabs, Shelf alone is built without a Rigidbody2D, so it does not
            // fall; Stone keeps the Untagged tag.
            Engine.prefabs["Prefabs/Shelf"] = () => Block<Shelf>("Shelf", "Shelf", false);
            Engine.prefabs["Prefabs/Cage"] = Cage;
            Engine.prefabs["Prefabs/Ground"] = Ground;
            // A foreach variable is new on each pass, so each lambda builds the arrow it was
            // registered for.
            foreach (string arrow in new[] { "btnLeft", "btnRight", "btnUp" }) Engine.prefabs["Prefabs/" + arrow] = () => Arrow(arrow);
            // Effect prefabs carry only a sprite named after the prefab, with no collider, body or
            // script.
            foreach (string name in new[] { "Explosion01", "Explosion01-light-nofire", "CrateDestroyLeft", "CrateDestroyRight",
                "BottleDestroyLeft", "BottleDestroyRight", "CageDestroyLeft", "CageDestroyRight", "ShelfDestroyLeft", "ShelfDestroyRight" })
                Engine.prefabs["Prefabs/" + name] = () => Sprite(new GameObject(name), name);
        }

        /// <summary>
        /// Every UI object gets a RectTransform; the position is local, so x and y are relative to
        /// the parent, or are world values when parent is null.
        /// </summary>
        static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent?.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static Image Image(GameObject go, string sprite = null)
        {
            Image image = go.AddComponent<Image>();
            if (sprite != null) image.sprite = Resources.Load<Sprite>("Sprites/" + sprite);
            return image;
        }

        /// <summary>
        /// The sprite defaults to the object's own name, so BtnSound loads Sprites/BtnSound; the
        /// handler is stored under this object for Commands.Press to find.
        /// </summary>
        static GameObject Button(string name, GameObject parent, float x, float y, Action onClick, string sprite = null)
        {
            GameObject button = Make(name, parent, x, y);
            Image(button, sprite ?? name);
            Commands.buttons[button] = onClick;
            return button;
        }

        static GameObject Group(GameObject go, float alpha)
        {
            go.AddComponent<CanvasGroup>().alpha = alpha;
            return go;
        }

        /// <summary>
        /// Half of the 1920-unit height, so the view spans y -960 to 960.
        /// </summary>
        static void Camera() => new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = 960;

        static void BlackCover()
        {
            // TitleSceneManager finds this cover by the path CanvasUIFront/ImageBlack and fades
            // its CanvasGroup from this opaque start.
            GameObject black = Group(Make("ImageBlack", Make("CanvasUIFront")), 1);
            Image(black).color = new Color(0, 0, 0, 1);
        }

        static void Title()
        {
            Camera();
            GameObject manager = new GameObject("TitleSceneManager");
            manager.AddComponent<TitleSceneManager>();
            TitleSceneButtonManager buttons = manager.AddComponent<TitleSceneButtonManager>();

            GameObject canvas = Make("CanvasTitle");
            Image(Make("ImageTitle", canvas, 0, 300), "title");
            Button("BtnSound", canvas, -300, -700, buttons.OnClickSoundSetting);
            Button("BtnRecommend", canvas, 300, -700, buttons.OnClickRecommend);

            GameObject front = Make("CanvasUIFront");
            // Built visible at alpha 1; TitleSceneManager.Start sets it to 0 and deactivates it.
            GameObject panel = Group(Make("PanelSoundSetting", front), 1);
            for (int i = 0; i < 5; i++)
            {
                // Copied into a local declared inside the loop: the lambdas run later, and
                // capturing i instead would read 5 once the loop ends and index past the array.
                float level = levels[i];
                // Columns sit at x -360, -180, 0, 180 and 360, with the BGM row above the SE row.
                Button("BtnBgmVol" + (i + 1), panel, -360 + 180 * i, 200, () => buttons.OnClickChangeBgmVol(level), "btnSoundVolOff");
                Button("BtnSeVol" + (i + 1), panel, -360 + 180 * i, -100, () => buttons.OnClickChangeSeVol(level), "btnSoundVolOff");
            }
            Button("BtnResume", panel, 0, -400, buttons.OnClickSoundSettingResume);
            BlackCover();
        }

        static void StageSelect()
        {
            Camera();
            GameObject manager = new GameObject("StageSelectManager");
            manager.AddComponent<StageSelectManager>();
            StageSelectButtonManager buttons = manager.AddComponent<StageSelectButtonManager>();

            // Five 1080-wide pages side by side, page 3 centred on the panel: at x 2160 page 1 shows.
            GameObject canvas = Make("CanvasStageSelect");
            GameObject panel = Make("StageButtonPanel", canvas, 2160, 140);
            for (int n = 1; n <= 100; n++)
            {
                // stage is copied for the lambda, as level is in Title. Each page holds twenty
                // stages in four columns and five rows: stage 27 is on page 1 in slot 6, so x =
                // -1080 + 0.5 * 220 = -970 and y = 400 - 200 = 200, and the panel's 2160 offset
                // puts it at world x 1190.
                int stage = n, page = (n - 1) / 20, slot = (n - 1) % 20;
                Button("ButtonStage" + n, panel, (page - 2) * 1080 + (slot % 4 - 1.5f) * 220, 400 - slot / 4 * 200,
                    () => buttons.OnClickGoGameScene(stage), "ButtonStage");
            }
            Group(Button("ButtonStageSelectLeft", canvas, -440, -700, buttons.OnClickStageSelectLeft), 1);
            Group(Button("ButtonStageSelectRight", canvas, 440, -700, buttons.OnClickStageSelectRight), 1);
            Button("ButtonStageSelectBack", canvas, 0, -800, buttons.OnClickGoTitleScene);
            BlackCover();
        }

        static void Game()
        {
            Camera();
            GameObject manager = new GameObject("GameSceneManager");
            manager.AddComponent<GameSceneManager>();
            // The manager's required body and collider are kept out of play.
            manager.GetComponent<Rigidbody2D>().gravityScale = 0;
            manager.GetComponent<BoxCollider2D>().enabled = false;
            manager.AddComponent<NumberImageRenderer>();
            GameSceneButtonManager buttons = manager.AddComponent<GameSceneButtonManager>();

            Image(Make("ImageBG", Make("CanvasBackGround")), "BgGame1");
            GameObject canvas = Make("CanvasGame");
            Button("ButtonGamePause", canvas, 440, 860, buttons.OnClickGamePause);
            // The pause and result panels start at alpha 0 but stay active, so show lists them and
            // their buttons.
            GameObject pause = Group(Make("PanelPause", canvas), 0);
            Button("ButtonPauseResume", pause, 0, 300, buttons.OnClickGameResume);
            Button("ButtonPauseRetry", pause, 0, 100, buttons.OnClickGameRetry);
            Button("ButtonPauseStageSelect", pause, 0, -100, () => buttons.OnClickGoStageSelectScene(1));
            Button("ButtonPauseReward", pause, 0, -300, buttons.OnClickReward, "btnReward");
            GameObject result = Group(Make("PanelResult", canvas), 0);
            Button("ButtonResult", result, 0, 0, buttons.OnClickGameResult, "btnRetry");
            Button("ButtonResultStageSelect", result, 0, -200, () => buttons.OnClickGoStageSelectScene(2));
            Button("ButtonResultReward", result, 0, -400, buttons.OnClickReward, "btnReward");
            GameObject resultText = Make("ImageResult", canvas, 0, 400);
            // Half scale and a fully transparent colour keep the result text hidden until a script
            // changes it.
            resultText.transform.localScale = Vector3.one * 0.5f;
            Image(resultText, "textGameOver").color = new Color(1, 1, 1, 0);
            Button("ButtonNextStage", canvas, 0, -600, buttons.OnClickGameNextStage, "btnNextStage");
            GameObject stageNo = Group(Make("PanelStageNo", canvas, 0, 600), 1);
            // NumberImageRenderer finds this image by its path and places the digits from its x +
            // 150, less 27 for each extra digit: for stage 12 they land at x 23 and 77 in the
            // panel.
            Image(Make("ImageTextStageNo", stageNo, -100, 0), "textStageNo");
            BlackCover();

            new GameObject("AdfurikunUtility").AddComponent<AdfurikunUtility>();
            new GameObject("AdfurikunMovieRewardUtility").AddComponent<AdfurikunMovieRewardUtility>();
        }

        static GameObject Sprite(GameObject go, string sprite)
        {
            go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/" + sprite);
            return go;
        }

        static BoxCollider2D Collider(GameObject go, float width, float height, float offsetY = 0, bool trigger = false)
        {
            // The box is centred horizontally on the object; offsetY moves it up, which the player
            // uses.
            BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
            collider.size = new Vector2(width, height);
            collider.offset = new Vector2(0, offsetY);
            collider.isTrigger = trigger;
            return collider;
        }

        // A one-cell object; a dynamic one falls.
        static GameObject Block<T>(string name, string tag, bool dynamic) where T : MonoBehaviour, new()
        {
            GameObject go = Sprite(new GameObject(name), name);
            go.tag = tag;
            Collider(go, Cell, Cell);
            // Only a dynamic block gets a Rigidbody2D, with the same gravity scale as the player.
            if (dynamic) go.AddComponent<Rigidbody2D>().gravityScale = Gravity;
            // The behaviour goes on last, so the sprite, tag, collider and body already exist when
            // it is added.
            go.AddComponent<T>();
            return go;
        }

        static GameObject Cage()
        {
            GameObject cage = Block<Cage>("Cage", "Cage", true);
            // A second, trigger collider of the same size sits on top of the solid one from Block,
            // so the cage blocks movement and also reports overlaps.
            Collider(cage, Cell, Cell, 0, true);
            return cage;
        }

        // The monster stands at the bottom of its cell, so its collider sits half a cell up.
        static GameObject Player()
        {
            GameObject player = new GameObject("Player");
            player.AddComponent<RectTransform>();
            Sprite(player, "monster");
            player.AddComponent<Animator>();
            player.tag = "Player";
            // An offset of Cell / 2 = 60 with a height of 120 puts the box from y 0 to 120 above
            // the player's position.
            Collider(player, Cell, Cell, Cell / 2);
            player.AddComponent<Rigidbody2D>().gravityScale = Gravity;
            player.AddComponent<Character>();
            return player;
        }

        // Static; placed at y -900, its top is the bottom of row 0, and it reaches well past both edges.
        static GameObject Ground()
        {
            GameObject ground = new GameObject("Ground");
            // Half of 720 is 360, so at y -900 the top edge is at -540; 6000 units wide covers far
            // more than the 1080-unit view, and with no Rigidbody2D nothing moves it.
            Collider(ground, 6000, 720);
            return ground;
        }

        // A trigger, so a tap finds it and nothing rests on it.
        static GameObject Arrow(string name)
        {
            GameObject arrow = Sprite(new GameObject(name), name);
            // At 100 by 100, a little smaller than a 120-unit cell.
            Collider(arrow, 100, 100, 0, true);
            return arrow;
        }
    }
}

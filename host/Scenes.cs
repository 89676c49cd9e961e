/*
 * Builds the objects of each scene and registers each builder with Engine under a scene index and
 * name. The menu builds its canvas, camera, NetTime pointed at TimeUrl, the manager objects and
 * StartMenu. The agent scene holds only a camera and SceneAgent, and the game scene comes from
 * GameScene.Build.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// What the game's scenes hold (Unity keeps this in scene files): the objects that only a scene places.
    /// Scene 0 is the menu, "SceneAgent" the loader, scene 1 the game.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Scene indices. The loader scene is 2 even though it runs between menu and game.
        /// </summary>
        public const int Menu = 0, Game = 1, Agent = 2;

        /// <summary>The time server NetTime asks (TIME_SERVER_URL, or the stand-in server the host starts).</summary>
        public static string TimeUrl;

        public static void Register()
        {
            Engine.RegisterScene(Menu, "Menu", BuildMenu);
            Engine.RegisterScene(Agent, "SceneAgent", BuildAgent);
            Engine.RegisterScene(Game, "Game", GameScene.Build);
        }

        static GameObject Canvas()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return canvas;
        }

        static void Camera()
        {
            var cam = new GameObject("Main Camera");
            // The MainCamera tag lets Camera.main find this camera.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
        }

        static void BuildMenu()
        {
            Canvas();
            Camera();
            var time = new GameObject("NetTime").AddComponent<NetTime>();
            // TimeUrl is copied when the menu is built, so it must be set first. Boot sets it
            // before Register.
            time.timeURL = TimeUrl;
            new GameObject("GameServerTime").AddComponent<GameServerTime>();
            new GameObject("UIManager").AddComponent<UIManager>();
            new GameObject("SoundManager").AddComponent<SoundManager>();
            new GameObject("AdmobManager").AddComponent<AdmobManager>();
            new GameObject("GoogleMobileAdsDemoScript_Insert").AddComponent<GoogleMobileAdsDemoScript_Insert>();
            new GameObject("IronSourceEvents").AddComponent<IronSourceEvents>();
            new GameObject("FBMessage").AddComponent<FBMessage>();
            new GameObject("FlurryManager").AddComponent<FlurryManager>();
            new GameObject("UmengManager").AddComponent<UmengManager>();
            new GameObject("StoreKitManager").AddComponent<StoreKitManager>();
            new GameObject("CheckInterstital").AddComponent<CheckInterstital>();
            new GameObject("LogEvent").AddComponent<LogEvent>();
            var start = new GameObject("StartMenu");
            var loadPP = start.AddComponent<LoadPrefabsPre>();
            // StartMenu is given the LoadPrefabsPre on its own GameObject.
            start.AddComponent<StartMenu>().loadPP = loadPP;
        }

        static void BuildAgent()
        {
            Camera();
            new GameObject("SceneAgent").AddComponent<SceneAgent>();
        }
    }
}

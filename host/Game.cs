using DaydreamElements.Main;
using EngineHost;
using Google.ProtocolBuffers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

namespace LOTVR.Host
{
    /// <summary>
    /// The console host: the headset's part. It boots the game, loads the main menu, runs frames and takes
    /// the learner's gaze, trigger and keys as typed commands.
    /// </summary>
    public static class Game
    {
        public const float FrameLength = 0.05f;

        static GameObject s_Gazed;

        public static void Start()
        {
            Engine.Reset();
            s_Gazed = null;
            Scenes.Register();
            Engine.Boot(typeof(TimeManager).Assembly);
            // The phone controller's events are registered as the headset's input starts.
            proto.Proto.PhoneEvent.RegisterAllExtensions(new ExtensionRegistry());
            SceneManager.LoadScene("MainMenu");
            Engine.Frame(FrameLength);
        }

        /// <summary>
        /// Carries out one command and runs a frame; false once the game has quit.
        /// </summary>
        public static bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words.Length == 0 ? string.Empty : words[0])
            {
                case "":
                    return true;
                case "gaze":
                    if (!Gaze(argument)) return true;
                    break;
                case "click":
                    if (!Usable(s_Gazed))
                    {
                        Console.WriteLine("Nothing is under the pointer.");
                        return true;
                    }
                    Send<IPointerClickHandler>(s_Gazed, h => h.OnPointerClick(new PointerEventData(EventSystem.current)));
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(argument, true, out key) || key == KeyCode.None)
                    {
                        Console.WriteLine("Unknown key: " + argument);
                        return true;
                    }
                    Engine.PressKey(key);
                    break;
                case "wait":
                    float seconds;
                    if (!float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                    {
                        Console.WriteLine("Unknown number of seconds: " + argument);
                        return true;
                    }
                    Engine.Run(seconds, FrameLength);
                    return !Engine.QuitRequested;
                case "look":
                    Look();
                    return true;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    Console.WriteLine("Unknown command: " + words[0] + " (gaze NAME, click, key K, wait SECONDS, look, quit)");
                    return true;
            }
            Engine.Frame(FrameLength);
            return !Engine.QuitRequested;
        }

        /// <summary>
        /// Moves the pointer onto the object named, under the pointer's own rule.
        /// </summary>
        static bool Gaze(string name)
        {
            var target = GameObject.Find(name);
            if (target == null)
            {
                Console.WriteLine("No object named " + name + " is in view.");
                return false;
            }
            if (!Usable(target))
            {
                Console.WriteLine("The pointer cannot reach " + name + " now.");
                return false;
            }
            if (target != s_Gazed)
            {
                if (s_Gazed != null) Send<IPointerExitHandler>(s_Gazed, h => h.OnPointerExit(new PointerEventData(EventSystem.current)));
                s_Gazed = target;
                Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData(EventSystem.current)));
                Send<IGvrPointerHoverHandler>(target, h => h.OnGvrPointerHover(new PointerEventData(EventSystem.current)));
            }
            Console.WriteLine("Gazing at " + name + ".");
            return true;
        }

        /// <summary>
        /// UI is always in reach; an object with a collider only while the camera's physics raycaster is
        /// enabled and its event mask holds the object's layer.
        /// </summary>
        static bool Usable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (go.GetComponent<Collider>() == null) return true;
            var raycaster = Camera.main != null ? Camera.main.GetComponent<GvrPointerPhysicsRaycaster>() : null;
            return raycaster != null && raycaster.isActiveAndEnabled && (raycaster.eventMask & (1 << go.layer)) != 0;
        }

        static void Send<T>(GameObject go, Action<T> send)
        {
            foreach (var handler in go.GetComponents<T>())
            {
                if ((handler as Behaviour).isActiveAndEnabled) send(handler);
            }
        }

        /// <summary>
        /// Prints the scene, the player and every text that is active, with its alpha where it is faded, then
        /// what else is seen: the clock's time, outlines, item indicators, the screen fade and live timelines.
        /// </summary>
        static void Look()
        {
            var player = PlayerManager.GetPlayer();
            Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + (player != null ? ", player " + player.name + " at " + player.transform.position : string.Empty));
            var objects = Engine.Objects().Where(g => g.activeInHierarchy).ToArray();
            foreach (var go in objects)
            {
                var label = go.GetComponent<Text>();
                var mesh = go.GetComponent<TextMeshProUGUI>();
                var text = label != null ? label.text : mesh != null ? mesh.text : null;
                if (string.IsNullOrEmpty(text)) continue;
                float alpha = 1f;
                for (var t = go.transform; t != null; t = t.parent)
                {
                    var group = t.GetComponent<CanvasGroup>();
                    if (group != null) alpha *= group.alpha;
                }
                Console.WriteLine("  " + go.name + ": " + text + (alpha < 1f ? string.Format(" (alpha {0:0.00})", alpha) : string.Empty));
            }
            foreach (var go in objects)
            {
                var clock = go.GetComponent<Clock>();
                if (clock != null)
                {
                    int hour = Hand(clock.hours, 12);
                    Console.WriteLine(string.Format("  {0} shows {1:00}:{2:00}:{3:00}", go.name, hour == 0 ? 12 : hour, Hand(clock.minutes, 60), Hand(clock.seconds, 60)));
                }
                var renderer = go.GetComponent<Renderer>();
                float outline = renderer != null ? renderer.material.GetFloat("_Outline") : 0f;
                if (outline > 0) Console.WriteLine(string.Format("  {0} outlined, width {1:0.00}", go.name, outline));
                if (go.name.EndsWith("Indicator")) Console.WriteLine("  " + go.name + " shows");
                var fade = go.GetComponent<ScreenFade>();
                if (fade != null && fade.FadeColor.a > 0) Console.WriteLine("  " + go.name + " " + fade.FadeColor);
                var director = go.GetComponent<PlayableDirector>();
                if (director != null && director.playableGraph.IsValid())
                {
                    Console.WriteLine(string.Format("  {0} timeline {1} at {2:0.00} s, speed {3}", go.name, director.state, director.time, director.playableGraph.GetRootPlayable(0).GetSpeed()));
                }
            }
        }

        /// <summary>
        /// The whole units a clock hand points at, of unitsPerTurn in a turn; the hands turn with negative Z.
        /// </summary>
        static int Hand(Transform hand, int unitsPerTurn)
        {
            return (int)(Mathf.Repeat(1e-3f - hand.localRotation.eulerAngles.z, 360f) / 360f * unitsPerTurn);
        }
    }
}

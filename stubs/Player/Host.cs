// Host example: does the engine's part (screen size, main camera, canvas, the boot object, frames of
// 1/30 s) and runs the commands a player would give, one a line:
//   frames N | wait S | press Type[@text].Method [arg] | click | back | pause | resume | show
// '#' starts a comment line; blank lines are ignored.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Host
    {
        /// <summary>
        /// Each frame advances time by this fixed step, unlike Unity, where a frame's time is
        /// measured rather than fixed.
        /// </summary>
        private const float FRAME = 1f / 30f;

        private static readonly Regex s_press = new Regex(@"^(\w+)(?:@(.+?))?\.(\w+)(?:\s+(.*))?$");

        public static void Start()
        {
            Screen.SetResolution(1080, 1920, false);

            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);

            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080f, 1920f);

            new GameObject("Boot").AddComponent<GameBoot>();
        }

        // Runs one command line; returns what was printed meanwhile (the host's lines and the game's log).
        public static string Run(string line)
        {
            TextWriter output = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(new TeeWriter(output, captured));
            try
            {
                Execute(line.Trim());
            }
            finally
            {
                Console.SetOut(output);
            }
            return captured.ToString();
        }

        private static void Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                return;
            }
            Console.Out.WriteLine("> " + line);
            string[] parts = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "frames":
                    Frames(int.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Frames((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FRAME));
                    break;
                case "press":
                    Press(argument);
                    break;
                case "click":
                    Engine.QueueMouseDown();
                    Frames(1);
                    break;
                case "back":
                    Core.Events.GeneralEvents.SendSystemBackPressed();
                    break;
                case "pause":
                    Engine.SendApplicationPause(true);
                    break;
                case "resume":
                    Engine.SendApplicationPause(false);
                    break;
                case "show":
                    foreach (GameObject go in Engine.SceneObjects)
                    {
                        if (go.transform.parent == null && go.activeInHierarchy)
                        {
                            Show(go, 0);
                        }
                    }
                    break;
                default:
                    Console.Out.WriteLine("error: unknown command '" + parts[0] + "'");
                    break;
            }
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step(FRAME);
            }
        }

        // Calls a public method on the newest active object with a component of that type (or on the one
        // showing the text in a Text of its own or of a child), as a button bound in a prefab would.
        private static void Press(string argument)
        {
            Match match = s_press.Match(argument);
            if (!match.Success)
            {
                Console.Out.WriteLine("error: press Type[@text].Method [arg]");
                return;
            }
            string typeName = match.Groups[1].Value;
            string text = match.Groups[2].Success ? match.Groups[2].Value : null;
            string methodName = match.Groups[3].Value;
            string value = match.Groups[4].Success ? match.Groups[4].Value.Trim() : null;

            Type[] types = typeof(GameBoot).Assembly.GetTypes().Where(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)).ToArray();
            if (types.Length == 0)
            {
                Console.Out.WriteLine("error: no component type " + typeName);
                return;
            }

            Component target = null;
            foreach (GameObject go in Engine.SceneObjects.Reverse())
            {
                Component c = types.Select(t => go.GetComponent(t)).FirstOrDefault(found => found != null);
                if (c != null && go.activeInHierarchy && (text == null || go.GetComponentsInChildren<Text>().Any(t => t.text.Contains(text))))
                {
                    target = c;
                    break;
                }
            }
            if (target == null)
            {
                Console.Out.WriteLine("error: no active " + typeName + (text == null ? "" : " showing '" + text + "'"));
                return;
            }

            int arity = value == null ? 0 : 1;
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arity);
            if (method == null)
            {
                Console.Out.WriteLine("error: no public method " + typeName + "." + methodName + " with " + arity + " argument(s)");
                return;
            }
            object[] args = arity == 0 ? null : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Out.WriteLine("error: " + e.InnerException);
            }
        }

        private static void Show(GameObject go, int depth)
        {
            StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
            Component[] components = go.GetComponents<Component>().Where(c => !(c is Transform)).ToArray();
            if (components.Length > 0)
            {
                line.Append(" [").Append(string.Join(", ", components.Select(c => c.GetType().Name))).Append(']');
            }
            foreach (Text text in go.GetComponents<Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    line.Append(" \"").Append(text.text).Append('"');
                }
            }
            Console.Out.WriteLine(line.ToString());
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    Show(child, depth + 1);
                }
            }
        }

        private sealed class TeeWriter : TextWriter
        {
            private readonly TextWriter m_first;
            private readonly TextWriter m_second;

            public TeeWriter(TextWriter first, TextWriter second)
            {
                m_first = first;
                m_second = second;
            }

            public override Encoding Encoding
            {
                get { return m_first.Encoding; }
            }

            public override void Write(char value)
            {
                m_first.Write(value);
                m_second.Write(value);
            }

            public override void Write(string value)
            {
                m_first.Write(value);
                m_second.Write(value);
            }
        }
    }
}

// Stand-in for the Unity engine's player loop, Time, Input, Camera and Debug: fixed 0.02 s frames
// that the start and the tests run. EngineLoop itself has no counterpart in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static int frameCount;

        public static void Reset()
        {
            roots.Clear();
            destroyed.Clear();
            invokes.Clear();
            routines.Clear();
            frameCount = 0;
            Time.time = 0;
            Input.Reset();
            Random.InitState(0);
            Physics2D.touching.Clear();
            SceneManagement.SceneManager.loadedScene = "Game";
        }

        /// <summary>
        /// Takes a built object out of the scene, so it only serves as Instantiate's original.
        /// </summary>
        public static void MakePrefab(GameObject pPrefab)
        {
            pPrefab.SetActive(false);
            roots.Remove(pPrefab);
        }

        /// <summary>
        /// Every object in the scene, active or not.
        /// </summary>
        public static IEnumerable<GameObject> All() => roots.ToArray().SelectMany(r => r.SelfAndDescendants());

        public static void Run(float pSeconds)
        {
            for (int i = 0; i < MathF.Round(pSeconds / FrameTime); i++)
                RunFrame();
        }

        public static void RunFrame()
        {
            frameCount++;
            Time.time = frameCount * FrameTime;

            List<Behaviour> live = All().SelectMany(o => o.components).OfType<Behaviour>().ToList();
            foreach (Behaviour behaviour in live.Where(b => b.isActiveAndEnabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            Each(live, "FixedUpdate");
            Physics2D.Step();
            Each(live, "Update");

            foreach (var invoke in invokes.Where(i => Due(i.due)).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner != null)
                    invoke.owner.Send(invoke.method);
            }
            foreach (var routine in routines.ToList())
            {
                routines.Remove(routine);
                if (routine.owner != null && routine.owner.gameObject.activeInHierarchy)
                    Resume(routine);
            }

            foreach (GameObject gone in destroyed.ToList())
            {
                gone.SetActive(false);
                gone.transform.Detach();
                foreach (GameObject part in gone.SelfAndDescendants())
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                }
            }
            destroyed.Clear();
        }

        private static void Each(List<Behaviour> pLive, string pMessage)
        {
            foreach (Behaviour behaviour in pLive.Where(b => b.isActiveAndEnabled))
                behaviour.Send(pMessage);
        }

        /// <summary>
        /// Steps the routine if it is due and keeps it until it ends: after a null, the next frame;
        /// after a WaitForSeconds, once that time has passed.
        /// </summary>
        internal static void Resume((MonoBehaviour owner, IEnumerator routine, float due) pRoutine)
        {
            if (!Due(pRoutine.due))
            {
                routines.Add(pRoutine);
                return;
            }
            bool more = false;
            Guard(() => more = pRoutine.routine.MoveNext());
            if (more)
                routines.Add((pRoutine.owner, pRoutine.routine, Time.time + (pRoutine.routine.Current is WaitForSeconds wait ? wait.seconds : FrameTime / 2)));
        }

        private static bool Due(float pTime) => pTime <= Time.time + 1e-4f;

        /// <summary>
        /// Like Unity, a script's exception is logged and the frame goes on.
        /// </summary>
        internal static void Guard(Action pCall)
        {
            try
            {
                pCall();
            }
            catch (Exception e)
            {
                Console.WriteLine($"Exception: {(e as TargetInvocationException)?.InnerException ?? e}");
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => EngineLoop.FrameTime;
    }

    public static class Debug
    {
        public static void Log(object pMessage) => Console.WriteLine(pMessage);
    }

    /// <summary>
    /// Input as the host sets it: held axes and mouse buttons, and the pointer.
    /// </summary>
    public static class Input
    {
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Dictionary<int, int> pressedFrame = new Dictionary<int, int>();

        public static Vector3 mousePosition { get; set; }

        public static float GetAxisRaw(string pAxis) => axes.GetValueOrDefault(pAxis);
        public static bool GetMouseButton(int pButton) => pressedFrame.ContainsKey(pButton);
        public static bool GetMouseButtonDown(int pButton) => pressedFrame.GetValueOrDefault(pButton, -1) == EngineLoop.frameCount;

        public static void SetAxis(string pAxis, float pValue) => axes[pAxis] = pValue;

        /// <summary>
        /// A press counts as down in the next frame only.
        /// </summary>
        public static void SetMouseButton(int pButton, bool pHeld)
        {
            if (!pHeld)
                pressedFrame.Remove(pButton);
            else if (!pressedFrame.ContainsKey(pButton))
                pressedFrame[pButton] = EngineLoop.frameCount + 1;
        }

        internal static void Reset()
        {
            axes.Clear();
            pressedFrame.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => EngineLoop.All().Where(o => o.activeInHierarchy && o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        /// <summary>
        /// A screen point is taken as the offset in world units from the camera's centre.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 pPoint) => new Vector3(transform.position.x + pPoint.x, transform.position.y + pPoint.y, pPoint.z);
    }
}

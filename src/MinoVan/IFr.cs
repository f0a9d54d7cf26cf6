/*
 * On WebGL at startup, it swaps the ScriptRunBehaviourUpdate entry of Unity's player loop for a
 * custom update. That update first passes the active scene's build index to the page's JavaScript
 * through Settings.Update and then calls the captured native engine update, so MonoBehaviour
 * Update still runs. ReplaceSystem walks the loop tree depth-first and saves the native function
 * before overwriting the entry. Settings.Start is called only after the modified loop has been
 * installed. Settings wraps "__Internal" imports, which on WebGL resolve to functions in a
 * JavaScript plugin library.
 */
using UnityEngine;
using UnityEngine.LowLevel;
using UnityEngine.PlayerLoop;
using System;
using System.Runtime.InteropServices;
using UnityEngine.Bindings;
using UnityEngine.SceneManagement;

namespace MinoVan
{
    /// <summary>
    /// Utility for enabling or disabling an engine loop
    /// </summary>
    internal class Recorder
    {
        static PlayerLoopSystem.UpdateFunction s_EngineUpdate;

        [RuntimeInitializeOnLoadMethod]
        public static void AppStart()
        {
            // This runs on every platform, before the WebGL check, and makes game time advance by
            // a fixed 1/60 second per frame regardless of real elapsed time.
            Time.captureFramerate = 60;
            if(Application.platform != RuntimePlatform.WebGLPlayer)
            {
                return;
            }
            bool isReplay = Settings.ReadQueryParam("isReplay") == "true";
            bool isRecord = Settings.ReadQueryParam("isRecord") == "true";
            isRecord = true;
            Debug.Log("Record State: "+isRecord);
            Debug.Log("Replay State: "+isReplay);
            if (!isRecord && !isReplay) return;
            var defaultSystem = PlayerLoop.GetDefaultPlayerLoop();
            var customSystem = new PlayerLoopSystem
            {
                type = typeof(Recorder),
                updateDelegate = CustomUpdate
            };
            // ReplaceSystem's result is ignored, so if the entry is not found the unchanged
            // default loop is installed.
            ReplaceSystem<UnityEngine.PlayerLoop.Update.ScriptRunBehaviourUpdate>(ref defaultSystem, customSystem);
            PlayerLoop.SetPlayerLoop(defaultSystem);
            if (Application.platform == RuntimePlatform.WebGLPlayer){
                Settings.Start();
            }
        }

        private static void CustomUpdate()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer){
                Settings.Update(SceneManager.GetActiveScene().buildIndex);
            }
            // s_EngineUpdate is assigned only when the native pointer was non-zero, and this call
            // relies on that having happened.
            s_EngineUpdate();
        }

        static bool ReplaceSystem<T>(ref PlayerLoopSystem system, PlayerLoopSystem replacement)
        {
            if (system.type == typeof(T))
            {
                if (system.type == typeof(UnityEngine.PlayerLoop.Update.ScriptRunBehaviourUpdate))
                {
                    // updateFunction points at a native function pointer, so one read yields the
                    // function address, which is then wrapped as a managed delegate.
                    var ptr = Marshal.ReadIntPtr(system.updateFunction);
                    if (ptr != IntPtr.Zero)
                    {
                        s_EngineUpdate = Marshal.GetDelegateForFunctionPointer<PlayerLoopSystem.UpdateFunction>(ptr);
                    }
                }
                // Because system is passed by ref, this overwrites the element inside the parent's
                // subSystemList, so the change is kept in the root struct given to SetPlayerLoop.
                system = replacement;
                return true;
            }

            if (system.subSystemList != null)
            {
                for (int i = 0; i < system.subSystemList.Length; i++)
                {
                    // The search stops at the first match, so only one occurrence of T is
                    // replaced.
                    if (ReplaceSystem<T>(ref system.subSystemList[i], replacement))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public class Settings
    {
        [DllImport("__Internal", EntryPoint = "Start")]
        internal static extern void Start();
        [DllImport("__Internal", EntryPoint = "Update")]
        internal static extern void Update(int index);
        [DllImport("__Internal", EntryPoint = "GetQueryParam")]
        internal static extern string GetQueryParam(string paramId);
        [DllImport("__Internal", EntryPoint = "PutReplay")]
        internal static extern string PutReplay(string paramId);
        [DllImport("__Internal", EntryPoint = "GetReplay")]
        internal static extern string GetReplay();

        public static string serverURL = "https://test.example";

        internal static string ReadQueryParam(string paramId)
        {
            return GetQueryParam(paramId);
        }
    }

}

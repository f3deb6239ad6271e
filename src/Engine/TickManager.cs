/*
 * Calls every registered ITick once per frame from LateUpdate on its own GameObject, which
 * survives scene loads. Ticks run in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Engine
{
    /// <summary>
    /// 每帧在所有 Update 之后（LateUpdate）调用已注册 ITick 的 OnTick
    /// </summary>
    public class TickManager
    {
        private List<ITick> ticks = new List<ITick>();

        public TickManager()
        {
            GameObject go = new GameObject("TickManager");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<TickBehaviour>().manager = this;
        }

        public void AddTick(ITick t)
        {
            ticks.Add(t);
        }

        private void OnTick(float dt)
        {
            // Count is read again on each pass, so a tick added during OnTick runs in the same
            // frame.
            for (int i = 0; i < ticks.Count; i++)
            {
                ticks[i].OnTick(dt);
            }
        }

        private class TickBehaviour : MonoBehaviour
        {
            public TickManager manager;

            void LateUpdate()
            {
                manager.OnTick(Time.deltaTime);
            }
        }
    }
}

// Stand-in for Unity's Unity.Entities hybrid ComponentSystem (engine not available here): systems run on the frame loop over scene GameObjects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    public abstract class ComponentSystem
    {
        static List<ComponentSystem> systems;
        bool running;

        protected virtual void OnStartRunning() { }
        protected abstract void OnUpdate();

        protected IEnumerable<T> GetEntities<T>() where T : struct
        {
            var fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var list = new List<T>();
            foreach (var g in Engine.Live())
            {
                object e = new T();
                bool all = true;
                foreach (var f in fields)
                {
                    var c = g.GetComponent(f.FieldType);
                    if (c is null) { all = false; break; }
                    f.SetValue(e, c);
                }
                if (all) list.Add((T)e);
            }
            return list;
        }

        internal static void Tick()
        {
            systems = systems ?? typeof(ComponentSystem).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(ComponentSystem)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (ComponentSystem)Activator.CreateInstance(t)).ToList();
            foreach (var s in systems)
                Host.Guard(() =>
                {
                    if (!s.running) { s.running = true; s.OnStartRunning(); }
                    // OnUpdate runs every frame here even when nothing matches; Unity skips a
                    // system whose queries are all empty unless it has AlwaysUpdateSystem.
                    s.OnUpdate();
                });
        }
        internal static void Reset() => systems = null;
    }
}

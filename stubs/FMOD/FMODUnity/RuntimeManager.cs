// Stand-in for FMOD's Unity RuntimeManager (audio engine; not the real library): hands out recording event
// instances, buses and VCAs. Any event path is accepted; there are no banks.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();
        static readonly Dictionary<string, VCA> vcas = new Dictionary<string, VCA>();

        // Host side: every instance created, in order.
        public static List<EventInstance> Instances { get; } = new List<EventInstance>();

        public static EventInstance CreateInstance(string path)
        {
            EventInstance instance = new EventInstance(path);
            Instances.Add(instance);
            return instance;
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody2D rigidBody)
        {
            instance.Attach(transform.gameObject);
        }

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out Bus bus)) buses[path] = bus = new Bus();
            return bus;
        }

        public static VCA GetVCA(string path)
        {
            if (!vcas.TryGetValue(path, out VCA vca)) vcas[path] = vca = new VCA();
            return vca;
        }

        // Host side: forgets every instance, bus and VCA (Engine.Reset calls it).
        public static void Reset()
        {
            Instances.Clear();
            buses.Clear();
            vcas.Clear();
        }
    }
}

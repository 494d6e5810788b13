using System;
using System.Reflection;
using UnityEngine;

// Stand-in for the BepInEx mod loader: the plug-in attribute, the plug-in base class and its log.
namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public readonly string Name;

        public BepInPlugin(string guid, string name, string version) => Name = name;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        // The log source is named after the plug-in's attribute.
        protected BepInEx.Logging.ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Logger = new(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName;

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);

        void Write(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName}] {data}");
    }
}

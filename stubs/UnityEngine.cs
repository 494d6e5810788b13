using System;
using System.Reflection;
using System.Text.Json;

// Stand-in for the Unity engine: only the members the plug-in calls. The renderer's work
// (bounds, tangents) is not rebuilt and stays empty.
namespace UnityEngine
{
    public class Object
    {
        public string name;

        // As in the engine, an object tests true when it exists.
        public static implicit operator bool(Object o) => o is not null;
    }

    public class MonoBehaviour : Object
    {
    }

    public class Transform : Object
    {
    }

    public class GameObject : Object
    {
        // Creates the component and calls its Awake, as the engine does.
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T();
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(component, null);
            return component;
        }
    }

    public class SkinnedMeshRenderer : Object
    {
        public Transform[] bones = new Transform[0];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices, normals;
        public Color[] colors;
        public int[] triangles;
        public BoneWeight[] boneWeights;
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public Rendering.IndexFormat indexFormat;
        readonly Vector2[][] _uvs = new Vector2[8][];

        public void SetUVs(int channel, Vector2[] uvs) => _uvs[channel] = uvs;
        public void RecalculateBounds() { }
        public void RecalculateTangents() { }
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z);

    public record struct Vector4(float x, float y, float z, float w);

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new(1, 1, 1, 1);
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1;
        public float weight0, weight1;
    }

    public struct Matrix4x4
    {
        // Held as System.Numerics rows, one per engine column; the inverse is the same either way.
        System.Numerics.Matrix4x4 _m;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            _m = new(column0.x, column0.y, column0.z, column0.w, column1.x, column1.y, column1.z, column1.w,
                     column2.x, column2.y, column2.z, column2.w, column3.x, column3.y, column3.z, column3.w);
        }

        public static Matrix4x4 identity => new() { _m = System.Numerics.Matrix4x4.Identity };

        public Matrix4x4 inverse
        {
            get
            {
                System.Numerics.Matrix4x4.Invert(_m, out var result);
                return new() { _m = result };
            }
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) =>
            JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}

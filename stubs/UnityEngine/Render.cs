// Stand-in for UnityEngine's rendering side (Unity can't be had here): nothing is drawn. The camera
// projects by a plain perspective projection onto a screen of fixed size; renderers, mesh filters
// and canvas renderers keep the values the scripts set so a run can read them back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; } = 60f;   // vertical, in degrees
        public float nearClipPlane { get; } = 0.3f;
        public float farClipPlane { get; } = 1000f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Pixels from the bottom-left corner; z is the depth in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float x = Vector3.Dot(d, t.right);
            float y = Vector3.Dot(d, t.up);
            float z = Vector3.Dot(d, t.forward);
            float scale = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float nx = x * scale / aspect / z;
            float ny = y * scale / z;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, z);
        }
    }

    public class Material : Object
    {
        internal Renderer owner;   // the renderer whose own copy this is

        public Material()
        {
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public Color color { get; set; }
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        Material instance;

        // Host: the material shared with other renderers.
        public Material sharedMaterial { get; set; }

        // This renderer's own copy, made on first use (a clone gets its own copy too).
        public Material material
        {
            get
            {
                if (instance == null || instance.owner != this)
                {
                    Material source = instance != null ? instance : sharedMaterial;
                    instance = source != null ? new Material(source) : new Material();
                    instance.owner = this;
                }
                return instance;
            }
        }
    }

    public class Mesh : Object
    {
        internal MeshFilter owner;   // the filter whose own copy this is

        Vector3[] meshNormals = new Vector3[0];
        List<int[]> subMeshes = new List<int[]>();

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name;
            meshNormals = (Vector3[])source.meshNormals.Clone();
            foreach (int[] t in source.subMeshes)
            {
                subMeshes.Add((int[])t.Clone());
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { meshNormals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        // Setting the sub-mesh just past the last adds it.
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh == subMeshes.Count)
            {
                subMeshes.Add(null);
            }
            subMeshes[submesh] = (int[])triangles.Clone();
        }
    }

    public class MeshFilter : Component
    {
        Mesh instance;

        // This filter's own mesh, made on first use (a clone gets its own copy); later reads give the same one.
        public Mesh mesh
        {
            get
            {
                if (instance == null || instance.owner != this)
                {
                    instance = instance != null ? new Mesh(instance) : new Mesh();
                    instance.owner = this;
                }
                return instance;
            }
        }
    }

    public class Light : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }

        public float GetAlpha()
        {
            return alpha;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
    }
}

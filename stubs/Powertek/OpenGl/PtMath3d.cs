// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;

namespace Powertek.OpenGl
{
    [Serializable]
    public class Vertex3f
    {
        public float x, y, z;

        public Vertex3f() { }

        public Vertex3f(float x, float y, float z)
        {
            Init(x, y, z);
        }

        public Vertex3f(Vertex3f v)
        {
            Init(v);
        }

        public void Init(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public void Init(Vertex3f v)
        {
            Init(v.x, v.y, v.z);
        }
    }

    [Serializable]
    public class Vertex3b
    {
        public byte x, y, z;

        public void Init(byte x, byte y, byte z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public void Init(byte value)
        {
            Init(value, value, value);
        }
    }

    /// <summary>
    /// 4x4 matrices in OpenGL memory layout (translation in 12..14), angles in radians.
    /// </summary>
    public static class PtMath3d
    {
        public static void SetMatrixIdentity(ref float[] m)
        {
            for (int i = 0; i < 16; i++)
                m[i] = (i % 5 == 0) ? 1f : 0f;
        }

        /// <summary>The matrix of glRotate(angle, 1, 0, 0).</summary>
        public static void MatrixRotateX4(ref float[] m, double rad)
        {
            SetMatrixIdentity(ref m);
            float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            m[5] = c; m[6] = s; m[9] = -s; m[10] = c;
        }

        /// <summary>The matrix of glRotate(angle, 0, 1, 0).</summary>
        public static void MatrixRotateY4(ref float[] m, double rad)
        {
            SetMatrixIdentity(ref m);
            float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            m[0] = c; m[2] = -s; m[8] = s; m[10] = c;
        }

        /// <summary>a := a * b (row by row), so that b acts after a.</summary>
        public static void MatrixMult4f(ref float[] a, ref float[] b)
        {
            float[] r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += a[i * 4 + k] * b[k * 4 + j];
            Array.Copy(r, a, 16);
        }

        public static void RotateX3(ref Vertex3f v, double rad)
        {
            float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            float y = v.y * c - v.z * s, z = v.y * s + v.z * c;
            v.y = y; v.z = z;
        }

        public static void RotateY3(ref Vertex3f v, double rad)
        {
            float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            float x = v.x * c + v.z * s, z = -v.x * s + v.z * c;
            v.x = x; v.z = z;
        }
    }
}

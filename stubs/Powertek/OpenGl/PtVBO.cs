// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using Tao.OpenGl;

namespace Powertek.OpenGl
{
    public enum VBOType
    {
        ARRAY_BUFFER,
        COLOR_ARRAY
    }

    public enum VBOUsage
    {
        STATIC_DRAW
    }

    /// <summary>
    /// A vertex buffer object of float data. It keeps its buffer id, not the data, so that a
    /// serialised copy points to the same buffer.
    /// </summary>
    [Serializable]
    public class PtVBO
    {
        private int fBufferId;
        private int fVertexCount;
        private int fComponents;
        private VBOType fType;

        public void CreateBuffer(VBOType type, VBOUsage usage, ref float[] data, int componentsPerVertex)
        {
            fType = type;
            fComponents = componentsPerVertex;
            fVertexCount = data.Length / componentsPerVertex;
            if (fBufferId == 0)
                Gl.glGenBuffers(1, out fBufferId);
            Gl.glBindBuffer(Gl.GL_ARRAY_BUFFER, fBufferId);
            Gl.glBufferData(Gl.GL_ARRAY_BUFFER, (IntPtr)(data.Length * sizeof(float)), data, Gl.GL_STATIC_DRAW);
            Gl.glBindBuffer(Gl.GL_ARRAY_BUFFER, 0);
        }

        public void Bind()
        {
            if (fBufferId == 0)
                return;
            Gl.glBindBuffer(Gl.GL_ARRAY_BUFFER, fBufferId);
            if (fType == VBOType.COLOR_ARRAY)
            {
                Gl.glEnableClientState(Gl.GL_COLOR_ARRAY);
                Gl.glColorPointer(fComponents, Gl.GL_FLOAT, 0, IntPtr.Zero);
            }
            else
            {
                Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
                Gl.glVertexPointer(fComponents, Gl.GL_FLOAT, 0, IntPtr.Zero);
            }
        }

        public void DrawArrays(uint mode)
        {
            if (fBufferId != 0 && fVertexCount > 0)
                Gl.glDrawArrays((int)mode, 0, fVertexCount);
        }

        public void UnBind()
        {
            Gl.glDisableClientState(fType == VBOType.COLOR_ARRAY ? Gl.GL_COLOR_ARRAY : Gl.GL_VERTEX_ARRAY);
            Gl.glBindBuffer(Gl.GL_ARRAY_BUFFER, 0);
        }

        public void Release()
        {
            if (fBufferId != 0)
                Gl.glDeleteBuffers(1, ref fBufferId);
            fBufferId = 0;
            fVertexCount = 0;
        }
    }
}

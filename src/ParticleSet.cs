/*
 * Holds one set of particles along with the OpenGL data built for drawing them: a display list,
 * vertex and color arrays, and two vertex buffer objects. The set also carries a particle count, a
 * triangle count and a fixed ID.
 */
using System;

namespace CClouds
{
    /// <summary>
    /// Collection of Particles
    /// </summary>
    [Serializable]
    public class ParticleSet
    {
        // Particle Data ... 
        public Particle2[] particles;

        // Variables of OpenGL data ...
        // DisplayList
        public int fDL;
        public int[] fDLCallList;
        public float[] verticesVA;
        public float[] colorsVA;
        public Powertek.OpenGl.PtVBO fVBO;
        public Powertek.OpenGl.PtVBO fVBOColor;

        // Variables ...
        public int NumParticles;
        public int TriangleCount;
        private int _id;
        public ParticleSet(int id)
        {
            _id = id;
        }
        public int ID
        {
            get { return _id; }
        }
        /// <summary>
        /// Makes a deep copy by serializing the whole object graph into memory and reading it back,
        /// so this throws if any object it reaches is not serializable.
        /// </summary>
        public object Clone()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Serialize(ms, this);
            ms.Position = 0;
            object obj = bf.Deserialize(ms);
            ms.Close();
            return obj;
        }
    }
}

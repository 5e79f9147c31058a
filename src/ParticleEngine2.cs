/*
 * Turns color data into 3D particle sets and draws them with OpenGL, keeping all state in static
 * fields. Three sets are held (ps1, ps2 and psMenge), and one global draw mode, render mode, color
 * space and particle size apply to all of them. init fills a set's particles and then calls
 * buildDrawData, which picks one of fifteen builders from render mode times draw mode. Long builds
 * report progress and pump the message queue, so setCancelLoading can stop them; a cancelled build
 * clears the whole set. The setters clear and rebuild every set that has particles, render picks
 * sets by Config.engineViewMode, and GenerateSets derives psMenge from the visible colors of ps1
 * and ps2.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using Tao.OpenGl;
using Gl = Tao.OpenGl.Gl;

using Powertek.Imaging;
using Powertek.OpenGl;
using Powertek.Debug;

namespace CClouds
{
	/// <summary>
	/// Every member is static, so there is a single engine per process, and callers pass sets by
	/// ref so builders can replace their handles and arrays.
	/// </summary>
	public static class ParticleEngine2
	{

		/// <summary>
		/// Releases the GL objects and particle arrays of all three sets; clear tolerates sets that
		/// were never filled.
		/// </summary>
		static public void free()
		{
			clear(ref ps1);
			clear(ref ps2);
			clear(ref psMenge);

		}
		
		/// <summary>
		/// Builds one particle per pixel triple and then its draw data. Returns false only when an
		/// exception escapes. A cancelled build also returns true, but it leaves ps.particles null
		/// because the builder calls clear.
		/// </summary>
		static public bool init(ref byte[] pixels, ref ParticleSet ps, bool fullInit)
		{

			// vorher alles löschen
			clearDrawData(ref ps);
			// Draw data must be cleared before the particles, because clearDrawData walks
			// ps.particles to delete the per-particle display lists.
			clearParticles(ref ps);
			
			fCancelLoading = false;
			// When fullInit is false, builders show no progress and never pump messages, so the
			// build can't be cancelled.
			fFullInit = fullInit;

			ClusterView = false;

			try
			{
				// pixels.Length must be a multiple of 3. With 7 bytes, NumParticles is 2 but the
				// loop reaches i=6, the index throws, and the catch returns false.
				ps.NumParticles = pixels.Length/3;

				ps.particles = new Particle2[ps.NumParticles];

				for (int i=0; i < pixels.Length; i+=3)
				{
					int pi = i/3;
					ps.particles[pi] = new Particle2();
					// Triples are read in B,G,R order: pixels[i+2] is passed first, so the bytes
					// {10,20,30} give Particle2.init(30,20,10).
					ps.particles[pi].init(pixels[i+2], pixels[i+1], pixels[i]);
				}
				
				buildDrawData(ref ps);
				
				// Reset after the build so that setCancelLoading is ignored outside a running
				// load.
				fFullInit = false;
			}
			catch
			{
				// On failure the size fields go back to 1.0, but whatever was already built in ps
				// stays in place.
				fParticleSize = 1.0f;
				fMaxPointSpriteSize = 1.0f;
				fFullInit = false;

				return false;
			}

			return true;
        
		}
		
		/// <summary>
		/// Cluster variant: each particle gets its own pixel color plus the color of the cluster
		/// that indices assigns to it. This always runs as a full, cancellable init with progress.
		/// </summary>
		static public bool init(ref byte[] pixels, ref byte[] clusterColors, ref int[] indices, ref ParticleSet ps)
		{
			// vorher alles löschen
			clearDrawData(ref ps);
			clearParticles(ref ps);

			fCancelLoading = false;
			// Unlike the other overload, progress and cancellation are always on here.
			fFullInit = true;

			ClusterView = true;

			try
			{
				ps.NumParticles = pixels.Length/3;

				ps.particles = new Particle2[ps.NumParticles];

				for (int i=0; i < pixels.Length; i+=3)
				{
					int pi = i/3;

					byte cb;
					byte cg;
					byte cr;

					// indices must hold one cluster number per pixel triple, and each number must
					// address a whole triple inside clusterColors.
					int ci = indices[pi];

					// clusterColors is read as R,G,B triples, the reverse of pixels. For example,
					// ci=2 takes R from [6], G from [7] and B from [8].
					cr = clusterColors[3*ci];
					cg = clusterColors[3*ci+1];
					cb = clusterColors[3*ci+2];

					ps.particles[pi] = new Particle2();
					ps.particles[pi].init(pixels[i+2], pixels[i+1], pixels[i], cb, cg, cr);

				}
				
				buildDrawData(ref ps);
				
				fFullInit = false;
			}
			catch
			{
				fParticleSize = 1.0f;
				fMaxPointSpriteSize = 1.0f;
				fFullInit = false;

				return false;
			}

			return true;
			
        }

		/// <summary>
		/// Rebuilds GPU or client-side geometry for ps from the current global modes. A set with no
		/// particles is skipped. Callers clear the old draw data first, because builders overwrite
		/// the handles without deleting them.
		/// </summary>
		static public void buildDrawData(ref ParticleSet ps)
		{
			if (ps.particles==null)
				return;

			
			// In point mode the GL limit on point size is read first, and fParticleSize is clamped
			// to it. The point builders and renderSet compare against this value, so it must be
			// queried before they run.
			if (fDrawMode == ParticleDrawMode.POINT)
			{
				float[] f = new float[1];
				
				Gl.glGetFloatv(Gl.GL_POINT_SIZE_MAX_ARB, f);
				fMaxPointSpriteSize = f[0];
				
				if (fParticleSize>fMaxPointSpriteSize)
					fParticleSize = fMaxPointSpriteSize;
			}

			

			// Each particle gets the current color space and size before any geometry is built
			// from it.
			for (int i=0; i < ps.particles.Length; i++)
			    ps.particles[i].setColorModel(fColorSpace, fParticleSize);


			// DL mode compiles one shape at the origin. renderSet then translates and colors it
			// for each particle.
			if (fRenderMode == RenderMode.DL)
			{
				switch (fDrawMode)
				{
					case ParticleDrawMode.POINT:
						buildSinglePointDL(ref ps);
						break;
					case ParticleDrawMode.CUBE:
						buildSingleCubeDL(ref ps);
						break;
					case ParticleDrawMode.SPHERE:
						buildSingleSphereDL(ref ps);
						break;
				}
				return;
			}
			

			// LISTS mode compiles one display list per particle, and renderSet calls them all
			// together.
			if (fRenderMode == RenderMode.LISTS)
			{
				switch (fDrawMode)
				{
					case ParticleDrawMode.POINT:						
						buildDisplayLists_Points(ref ps);
						break;
					case ParticleDrawMode.CUBE:
						buildDisplayLists_Cube(ref ps);
						break;
					case ParticleDrawMode.SPHERE:
						buildDisplayLists_Sphere(ref ps);
						break;
				}
				return;
			}

			// VA mode fills client-side float arrays that renderSet hands to glDrawArrays each
			// frame.
			if (fRenderMode == RenderMode.VA)
			{
				switch (fDrawMode)
				{
					case ParticleDrawMode.POINT:
						buildVA_Points(ref ps);
						break;
					case ParticleDrawMode.CUBE:
						buildVA_Cubes(ref ps);
						break;
					case ParticleDrawMode.SPHERE:
						buildVA_Spheres(ref ps);
						break;
				}
				return;
			}

			// FULLDL mode compiles every visible particle into one display list.
			if (fRenderMode == RenderMode.FULLDL)
			{
				switch (fDrawMode)
				{
					case ParticleDrawMode.POINT:
						buildFullDisplayList_Points(ref ps);
						break;
					case ParticleDrawMode.CUBE:
						buildFullDisplayList_Cube(ref ps);
						break;
					case ParticleDrawMode.SPHERE:
						buildFullDisplayList_Sphere(ref ps);
						break;
				}
				return;
			}

			// VBO mode builds the same arrays as VA, but uploads them into buffer objects.
			if (fRenderMode == RenderMode.VBO)
			{
				switch (fDrawMode)
				{
					case ParticleDrawMode.POINT:
						buildVBO_Points(ref ps);
						break;
					case ParticleDrawMode.CUBE:
						buildVBO_Cubes(ref ps);
						break;
					case ParticleDrawMode.SPHERE:
						buildVBO_Spheres(ref ps);
						break;
				}
				return;
			}
			
		}
		
		/// <summary>
		/// Reports only ps1, whatever the view mode.
		/// </summary>
		static public int getParticleCount
		{
			get
			{
				return ps1.NumParticles;
			}
		}

		/// <summary>
		/// Only sets the flag while a full init is running. The builders poll it after
		/// Application.DoEvents, so a UI event handled there can stop the load.
		/// </summary>
		static public void setCancelLoading()
		{
			if (fFullInit)
				fCancelLoading = true;
		}

		/// <summary>
		/// Releases the GL objects first and then drops the particles. Both steps tolerate an empty
		/// set, so calling clear twice is harmless.
		/// </summary>
		static public void clear(ref ParticleSet ps)
		{
			clearDrawData(ref ps);
			clearParticles(ref ps);
        }

		/// <summary>
		/// Deletes everything that any render mode may have created, so it works whichever mode
		/// built the data.
		/// </summary>
		static private void clearDrawData(ref ParticleSet ps)
		{
			if (ps.fDL>0)
				Gl.glDeleteLists(ps.fDL, 1);

			// Handles are zeroed after deletion, so a second call deletes nothing twice.
			ps.fDL = 0;
			
			// Per-particle lists are zeroed here, and the LISTS builders also set them to 0, so
			// this loop deletes only handles stored in DL.
			if (ps.particles!=null)
				for (int i=0; i < ps.particles.Length; i++)
				{
					if (ps.particles[i].DL > 0)
						Gl.glDeleteLists(ps.particles[i].DL, 1);

					ps.particles[i].DL = 0;
				}
			

			if (ps.fDLCallList != null)
			{
				for (int i=0; i < ps.fDLCallList.Length; i++)
					if (ps.fDLCallList[i] > 0)
						Gl.glDeleteLists(ps.fDLCallList[i], 1);
				// The array is dropped after its lists are deleted, which lets renderSet's null
				// check skip the LISTS draw.
				ps.fDLCallList = null;
			}

			if (ps.verticesVA != null)
				ps.verticesVA = null;
			if (ps.colorsVA != null)
				ps.colorsVA = null;

			// Buffers are released before the references are dropped; otherwise the GL buffers
			// would outlive the set.
			if (ps.fVBO!=null)
			{
				ps.fVBO.Release();
				ps.fVBO = null;
			}
			if (ps.fVBOColor!=null)
			{
				ps.fVBOColor.Release();
				ps.fVBOColor = null;
			}

			// Resets the statistic that getTriCount reads.
			ps.TriangleCount = 0;
		}
		
		/// <summary>
		/// Nulls each slot and then the array, and sets NumParticles to 0, which GenerateSets
		/// treats as empty.
		/// </summary>
		static private void clearParticles(ref ParticleSet ps)
		{
			if (ps.particles != null)
				for (int i=0; i < ps.particles.Length; i++)
					ps.particles[i] = null;

			ps.particles = null;
			ps.NumParticles = 0;

		}
		
		/// <summary>
		/// One point at the origin, drawn at twice fParticleSize. Unlike the point builders below,
		/// this size is not clamped to fMaxPointSpriteSize.
		/// </summary>
		static private void buildSinglePointDL(ref ParticleSet ps)
		{
			ps.fDL = Gl.glGenLists(1);

			Gl.glNewList(ps.fDL, Gl.GL_COMPILE);
				
			Gl.glPointSize(2.0f * fParticleSize);
			Gl.glBegin(Gl.GL_POINTS);
				
			Gl.glVertex3f(0.0f, 0.0f, 0.0f);
			
			Gl.glEnd();
			Gl.glEndList();
		}
		
		/// <summary>
		/// Unit cube centered at the origin with edge 2s = fParticleSize. v0 is the (-x,-y,+z)
		/// corner and v7 is the (+x,+y,-z) corner, and every face vertex takes each coordinate from
		/// one of the two.
		/// </summary>
		static private void buildSingleCubeDL(ref ParticleSet ps)
		{
			// For example, with size 1.0, s is 0.5 and the cube spans -0.5..0.5 on each axis.
			float s = 0.5f * fParticleSize;
			Vertex3f v0 = new Vertex3f(-s, -s, s);
			Vertex3f v7 = new Vertex3f(s, s, -s);

			ps.fDL = Gl.glGenLists(1);

			Gl.glNewList(ps.fDL, Gl.GL_COMPILE);

			Gl.glBegin(Gl.GL_QUADS);
			{
				// Front Face
				Gl.glVertex3f(v0.x,  v0.y,  v0.z); // Bottom Left
				Gl.glVertex3f(v7.x,  v0.y,  v0.z); // Bottom Right
				Gl.glVertex3f(v7.x,  v7.y,  v0.z); // Top Right
				Gl.glVertex3f(v0.x,  v7.y,  v0.z); // Top Left
				// Back Face
				Gl.glVertex3f(v7.x,  v0.y,  v7.z); // Bottom Left
				Gl.glVertex3f(v0.x,  v0.y,  v7.z); // Bottom Right
				Gl.glVertex3f(v0.x,  v7.y,  v7.z); // Top Right
				Gl.glVertex3f(v7.x,  v7.y,  v7.z); // Top Left
				// Bottom Face
				Gl.glVertex3f(v0.x,  v0.y,  v0.z); // Top Left
				Gl.glVertex3f(v0.x,  v0.y,  v7.z); // Bottom Left
				Gl.glVertex3f(v7.x,  v0.y,  v7.z); // Bottom Right
				Gl.glVertex3f(v7.x,  v0.y,  v0.z); // Top Right
				// Top Face
				Gl.glVertex3f(v0.x,  v7.y,  v0.z); // Top Right
				Gl.glVertex3f(v7.x,  v7.y,  v0.z); // Top Left
				Gl.glVertex3f(v7.x,  v7.y,  v7.z); // Bottom Left
				Gl.glVertex3f(v0.x,  v7.y,  v7.z); // Bottom Right
				// Right face
				Gl.glVertex3f(v7.x,  v0.y,  v0.z); // Bottom Right
				Gl.glVertex3f(v7.x,  v0.y,  v7.z); // Bottom Left
				Gl.glVertex3f(v7.x,  v7.y,  v7.z); // Top Left
				Gl.glVertex3f(v7.x,  v7.y,  v0.z); // Top Right
				// Left Face
				Gl.glVertex3f(v0.x,  v0.y,  v7.z); // Bottom Right
				Gl.glVertex3f(v0.x,  v0.y,  v0.z); // Bottom Left
				Gl.glVertex3f(v0.x,  v7.y,  v0.z); // Top Left
				Gl.glVertex3f(v0.x,  v7.y,  v7.z); // Top Right
			}

			Gl.glEnd();
			Gl.glEndList();
        }
		
		/// <summary>
		/// Sphere centered at the origin, drawn as one GL_QUADS batch per quad: sphereParts squared
		/// quads, so 64 with the default of 8.
		/// </summary>
		static private void buildSingleSphereDL(ref ParticleSet ps)
		{
			float[] vertices;
			createSphere(sphereParts, 0.0f, 0.0f, 0.0f, out vertices);
			
			ps.fDL = Gl.glGenLists(1);

			Gl.glNewList(ps.fDL, Gl.GL_COMPILE);
					
			for (int s=0; s < vertices.Length; s+=12)
			{
				Gl.glBegin(Gl.GL_QUADS);
				
				Gl.glVertex3f(vertices[s],vertices[s+1],vertices[s+2]);
				Gl.glVertex3f(vertices[s+3],vertices[s+4],vertices[s+5]);
				Gl.glVertex3f(vertices[s+6],vertices[s+7],vertices[s+8]);
				Gl.glVertex3f(vertices[s+9],vertices[s+10],vertices[s+11]);
				
				Gl.glEnd();

				// The list is closed before clear deletes it, so GL is never left in list-compile
				// mode.
				if (fCancelLoading)
				{
					Gl.glEndList();
					RenderEngine.renderProgress(100, "     Cleaning Up...", false);
					Application.DoEvents();
					clear(ref ps);
					return;
				}
			}
			Gl.glEndList();

        }

		/// <summary>
		/// build function after each new particle system
		/// </summary>
		static private void buildDisplayLists_Points(ref ParticleSet ps)
		{
			// One display list per particle. Invisible particles still get a list that holds only
			// the point size, so list i always matches particle i.
			int progress;
			int progress_old = 0;

			ps.TriangleCount = 0;

			// renderSet passes particles.Length ids from this array to glCallLists.
			ps.fDLCallList = new int[ps.particles.Length];

			for (int i=0; i < ps.particles.Length; i++)
			{
				ps.particles[i].DL = 0;

				ps.fDLCallList[i] = Gl.glGenLists(1);
				Gl.glNewList(ps.fDLCallList[i], Gl.GL_COMPILE);

				// The point size is clamped to the queried GL maximum, and the call is compiled
				// into every list.
				if (2.0f * fParticleSize < fMaxPointSpriteSize)
					Gl.glPointSize(2.0f * fParticleSize);
				else
					Gl.glPointSize(fMaxPointSpriteSize);
				
				// The color is set inside the list, so calling it needs no per-frame state.
				if (ps.particles[i].Visible)
				{
					Gl.glBegin(Gl.GL_POINTS);

					Gl.glColor3f(ps.particles[i].RGBColorX,
								 ps.particles[i].RGBColorY,
							     ps.particles[i].RGBColorZ);
					
					// particle as a single point
					Gl.glVertex3f(ps.particles[i].Position_X,
								  ps.particles[i].Position_Y,
								  ps.particles[i].Position_Z);
				
					Gl.glEnd();

					// Each point counts as one triangle in the statistic.
					ps.TriangleCount++;

				}
				
				Gl.glEndList();

				// Progress, message pumping and cancellation run only during a full init.
				if (fFullInit)
				{
					// For example, with 1000 particles and i=437, progress is 43. It is reported
					// only when it rises, so at most about 100 redraws happen.
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Display Lists...", true);
					}

					progress_old = progress;

					// Lets the UI process events, including a cancel request that sets
					// fCancelLoading.
					Application.DoEvents();

					// Cancelling drops both the lists built so far and the particles, so the set
					// is left empty.
					if (fCancelLoading)
					{
						RenderEngine.renderProgress(progress, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Same per-particle list scheme as the point variant, with a cube of edge fParticleSize
		/// compiled at each particle's position.
		/// </summary>
		static private void buildDisplayLists_Cube(ref ParticleSet ps)
		{
			Vertex3f v0 = new Vertex3f();
			Vertex3f v7 = new Vertex3f();

			float s = 0.5f * fParticleSize;
			
			int progress;
			int progress_old = 0;

			ps.TriangleCount = 0;

			ps.fDLCallList = new int[ps.particles.Length];

			for (int i=0; i < ps.particles.Length; i++)
			{
				ps.particles[i].DL = 0;

				ps.fDLCallList[i] = Gl.glGenLists(1);
				Gl.glNewList(ps.fDLCallList[i], Gl.GL_COMPILE);
				
				if (ps.particles[i].Visible)
				{
					Gl.glColor3f(ps.particles[i].RGBColorX,
						ps.particles[i].RGBColorY,
						ps.particles[i].RGBColorZ);
					
					// The two opposite corners are moved to the particle position. The 24 face
					// vertices below are all built from them.
					v0.Init(-s+ps.particles[i].Position_X, -s+ps.particles[i].Position_Y, s+ps.particles[i].Position_Z);
					v7.Init(s+ps.particles[i].Position_X, s+ps.particles[i].Position_Y, -s+ps.particles[i].Position_Z);

					Gl.glBegin(Gl.GL_QUADS);
					
					{
						// Front Face
						Gl.glVertex3f(v0.x,  v0.y, v0.z); // Bottom Left
						Gl.glVertex3f(v7.x,  v0.y, v0.z); // Bottom Right
						Gl.glVertex3f(v7.x,  v7.y, v0.z); // Top Right
						Gl.glVertex3f(v0.x,  v7.y, v0.z); // Top Left
						// Back Face
						Gl.glVertex3f(v7.x,  v0.y, v7.z); // Bottom Left
						Gl.glVertex3f(v0.x,  v0.y, v7.z); // Bottom Right
						Gl.glVertex3f(v0.x,  v7.y, v7.z); // Top Right
						Gl.glVertex3f(v7.x,  v7.y, v7.z); // Top Left
						// Bottom Face
						Gl.glVertex3f(v0.x,  v0.y, v0.z); // Top Left
						Gl.glVertex3f(v0.x,  v0.y, v7.z); // Bottom Left
						Gl.glVertex3f(v7.x,  v0.y, v7.z); // Bottom Right
						Gl.glVertex3f(v7.x,  v0.y, v0.z); // Top Right
						// Top Face
						Gl.glVertex3f(v0.x,  v7.y, v0.z); // Top Right
						Gl.glVertex3f(v7.x,  v7.y, v0.z); // Top Left
						Gl.glVertex3f(v7.x,  v7.y, v7.z); // Bottom Left
						Gl.glVertex3f(v0.x,  v7.y, v7.z); // Bottom Right
						// Right face
						Gl.glVertex3f(v7.x,  v0.y, v0.z); // Bottom Right
						Gl.glVertex3f(v7.x,  v0.y, v7.z); // Bottom Left
						Gl.glVertex3f(v7.x,  v7.y, v7.z); // Top Left
						Gl.glVertex3f(v7.x,  v7.y, v0.z); // Top Right
						// Left Face
						Gl.glVertex3f(v0.x,  v0.y, v7.z); // Bottom Right
						Gl.glVertex3f(v0.x,  v0.y, v0.z); // Bottom Left
						Gl.glVertex3f(v0.x,  v7.y, v0.z); // Top Left
						Gl.glVertex3f(v0.x,  v7.y, v7.z); // Top Right
					}

					Gl.glEnd();

					// Six quads count as twelve triangles.
					ps.TriangleCount += 12;
				}

				Gl.glEndList();
				
				if (fFullInit)
				{
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Display Lists...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(progress, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Same per-particle list scheme, with a sphere of radius fParticleSize/2 at each position.
		/// </summary>
		static private void buildDisplayLists_Sphere(ref ParticleSet ps)
		{
			float[] vertices;

			int progress;
			int progress_old = 0;

			ps.TriangleCount = 0;

			ps.fDLCallList = new int[ps.particles.Length];

			for (int i=0; i < ps.particles.Length; i++)
			{
				// The sphere is generated even for invisible particles, although only visible ones
				// use it.
				createSphere(sphereParts, ps.particles[i].Position_X, ps.particles[i].Position_Y, ps.particles[i].Position_Z, out vertices);
				
				ps.particles[i].DL = 0;
				
				ps.fDLCallList[i] = Gl.glGenLists(1);
				Gl.glNewList(ps.fDLCallList[i], Gl.GL_COMPILE);
					
				if (ps.particles[i].Visible)
				{
					Gl.glColor3f(ps.particles[i].RGBColorX,
						ps.particles[i].RGBColorY,
						ps.particles[i].RGBColorZ);
					
					Gl.glBegin(Gl.GL_QUADS);
				
					for (int s=0; s < vertices.Length; s+=12)
					{	
						Gl.glVertex3f(vertices[s],vertices[s+1],vertices[s+2]);
						Gl.glVertex3f(vertices[s+3],vertices[s+4],vertices[s+5]);
						Gl.glVertex3f(vertices[s+6],vertices[s+7],vertices[s+8]);
						Gl.glVertex3f(vertices[s+9],vertices[s+10],vertices[s+11]);
					}
					
					Gl.glEnd();

					// With the default sphereParts of 8, each sphere adds 8*8*2 = 128 triangles.
					ps.TriangleCount += sphereParts*sphereParts*2;

				}

				Gl.glEndList();

				if (fFullInit)
				{
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Display Lists...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(progress, "     Cleaning Up....", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}

		}
			
		/// <summary>
		/// Every visible particle goes into a single GL_POINTS batch inside one display list.
		/// Progress shows only 10 and 100, because the loop reports nothing in between.
		/// </summary>
		static private void buildFullDisplayList_Points(ref ParticleSet ps)
		{
			// Progress starts at 10 before any work happens.
			if (fFullInit)
				RenderEngine.renderProgress(10, "Creating Display List...", true);

			ps.TriangleCount = 0;

			ps.fDL = Gl.glGenLists(1);
		
			Gl.glNewList(ps.fDL, Gl.GL_COMPILE);
				
			if (2.0f * fParticleSize < fMaxPointSpriteSize)
				Gl.glPointSize(2.0f * fParticleSize);
			else
				Gl.glPointSize(fMaxPointSpriteSize);

			// One glBegin covers all particles, so the per-point colors must be set between
			// vertices, as done below.
			Gl.glBegin(Gl.GL_POINTS);
				
			for (int i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					Gl.glColor3f(ps.particles[i].RGBColorX,
								 ps.particles[i].RGBColorY,
								 ps.particles[i].RGBColorZ);
					
					// particle as a single point
					Gl.glVertex3f(ps.particles[i].Position_X,
								  ps.particles[i].Position_Y,
								  ps.particles[i].Position_Z);

					ps.TriangleCount++;
				}

				// glEnd and glEndList are called before clear, so the cancelled list is closed
				// properly before it is deleted.
				if (fFullInit)
					if (fCancelLoading)
					{
						Gl.glEnd();
						Gl.glEndList();

						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
			}

			Gl.glEnd();
			Gl.glEndList();

			// Catches a cancel flag seen only after the loop, and discards the finished list.
			if (fFullInit)
				if (fCancelLoading)
				{
					RenderEngine.renderProgress(100, "     Cleaning Up...", false);
					Application.DoEvents();
					clear(ref ps);
					return;
				}

			if (fFullInit)
				RenderEngine.renderProgress(100, "Creating Display List...", true);
		}

		/// <summary>
		/// All visible cubes go into one GL_QUADS batch in one display list, with corners built as
		/// in buildDisplayLists_Cube.
		/// </summary>
		static private void buildFullDisplayList_Cube(ref ParticleSet ps)
		{
			if (fFullInit)
				RenderEngine.renderProgress(10, "Creating Display List...", true);
		

			Vertex3f v0 = new Vertex3f();
			Vertex3f v7 = new Vertex3f();

			float s = 0.5f * fParticleSize;

			ps.TriangleCount = 0;

			ps.fDL = Gl.glGenLists(1);
		
			Gl.glNewList(ps.fDL, Gl.GL_COMPILE);
				
			// A single batch works because GL_QUADS takes independent groups of four vertices.
			Gl.glBegin(Gl.GL_QUADS);
			
			for (int i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					Gl.glColor3f(ps.particles[i].RGBColorX,
						ps.particles[i].RGBColorY,
						ps.particles[i].RGBColorZ);
					
					v0.Init(-s+ps.particles[i].Position_X, -s+ps.particles[i].Position_Y, s+ps.particles[i].Position_Z);
					v7.Init(s+ps.particles[i].Position_X, s+ps.particles[i].Position_Y, -s+ps.particles[i].Position_Z);

					// Front Face
					Gl.glVertex3f(v0.x,  v0.y, v0.z); // Bottom Left
					Gl.glVertex3f(v7.x,  v0.y, v0.z); // Bottom Right
					Gl.glVertex3f(v7.x,  v7.y, v0.z); // Top Right
					Gl.glVertex3f(v0.x,  v7.y, v0.z); // Top Left
					// Back Face
					Gl.glVertex3f(v7.x,  v0.y, v7.z); // Bottom Left
					Gl.glVertex3f(v0.x,  v0.y, v7.z); // Bottom Right
					Gl.glVertex3f(v0.x,  v7.y, v7.z); // Top Right
					Gl.glVertex3f(v7.x,  v7.y, v7.z); // Top Left
					// Bottom Face
					Gl.glVertex3f(v0.x,  v0.y, v0.z); // Top Left
					Gl.glVertex3f(v0.x,  v0.y, v7.z); // Bottom Left
					Gl.glVertex3f(v7.x,  v0.y, v7.z); // Bottom Right
					Gl.glVertex3f(v7.x,  v0.y, v0.z); // Top Right
					// Top Face
					Gl.glVertex3f(v0.x,  v7.y, v0.z); // Top Right
					Gl.glVertex3f(v7.x,  v7.y, v0.z); // Top Left
					Gl.glVertex3f(v7.x,  v7.y, v7.z); // Bottom Left
					Gl.glVertex3f(v0.x,  v7.y, v7.z); // Bottom Right
					// Right face
					Gl.glVertex3f(v7.x,  v0.y, v0.z); // Bottom Right
					Gl.glVertex3f(v7.x,  v0.y, v7.z); // Bottom Left
					Gl.glVertex3f(v7.x,  v7.y, v7.z); // Top Left
					Gl.glVertex3f(v7.x,  v7.y, v0.z); // Top Right
					// Left Face
					Gl.glVertex3f(v0.x,  v0.y, v7.z); // Bottom Right
					Gl.glVertex3f(v0.x,  v0.y, v0.z); // Bottom Left
					Gl.glVertex3f(v0.x,  v7.y, v0.z); // Top Left
					Gl.glVertex3f(v0.x,  v7.y, v7.z); // Top Right
				
					// Counts 12 triangles per visible cube; a cancel later resets this through
					// clear.
					ps.TriangleCount += 12;
				}
				if (fFullInit)
					if (fCancelLoading)
					{
						Gl.glEnd();
						Gl.glEndList();

						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
			}

			Gl.glEnd();
			Gl.glEndList();

			if (fFullInit)
				if (fCancelLoading)
				{
					RenderEngine.renderProgress(100, "     Cleaning Up...", false);
					Application.DoEvents();
					clear(ref ps);
					return;
				}

			if (fFullInit)
				RenderEngine.renderProgress(100, "Creating Display List...", true);
		}
		
		/// <summary>
		/// All visible spheres go into one GL_QUADS batch in one display list. Only visible
		/// particles generate a sphere here.
		/// </summary>
		static private void buildFullDisplayList_Sphere(ref ParticleSet ps)
		{
			if (fFullInit)
				RenderEngine.renderProgress(10, "Creating Display List...", true);


			float[] vertices;
			
			ps.TriangleCount = 0;

			ps.fDL = Gl.glGenLists(1);
		
			Gl.glNewList(ps.fDL, Gl.GL_COMPILE);
				
			Gl.glBegin(Gl.GL_QUADS);
				
			for (int j=0; j < ps.particles.Length; j++)
			{
				if (ps.particles[j].Visible)
				{
					// Each call allocates a new 768-float array at the default of 8 parts.
					createSphere(sphereParts, ps.particles[j].Position_X, ps.particles[j].Position_Y, ps.particles[j].Position_Z, out vertices);

					Gl.glColor3f(ps.particles[j].RGBColorX,
						ps.particles[j].RGBColorY,
						ps.particles[j].RGBColorZ);
					
					for (int s=0; s < vertices.Length; s+=12)
					{	
						Gl.glVertex3f(vertices[s],vertices[s+1],vertices[s+2]);
						Gl.glVertex3f(vertices[s+3],vertices[s+4],vertices[s+5]);
						Gl.glVertex3f(vertices[s+6],vertices[s+7],vertices[s+8]);
						Gl.glVertex3f(vertices[s+9],vertices[s+10],vertices[s+11]);
					}
					
					ps.TriangleCount += sphereParts*sphereParts*2;
				}
				if (fFullInit)
					if (fCancelLoading)
					{
						Gl.glEnd();
						Gl.glEndList();

						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
			}

			Gl.glEnd();
			Gl.glEndList();

			if (fFullInit)
				if (fCancelLoading)
				{
					RenderEngine.renderProgress(100, "      Cleaning Up...", false);
					Application.DoEvents();
					clear(ref ps);
					return;
				}

			if (fFullInit)
				RenderEngine.renderProgress(100, "Creating Display List...", true);
		}
		
		/// <summary>
		/// Fills ps.verticesVA and ps.colorsVA with one xyz and one rgb triple per visible
		/// particle. A first pass counts the visible particles to size the arrays.
		/// </summary>
		static private void buildVA_Points(ref ParticleSet ps)
		{
			int progress;
			int progress_old = 0;

			int visParticles = 0;

			// The counting pass is needed because arrays can't grow, and invisible particles must
			// leave no gaps.
			for (int i=0; i < ps.particles.Length; i++)
			{
				if(ps.particles[i].Visible)
					visParticles++;
			}

			// For example, 5 visible particles give two arrays of 15 floats.
			ps.verticesVA = new float[3 * visParticles];
			ps.colorsVA = new float[3 * visParticles];

			ps.TriangleCount = visParticles;

			int vi = 0;

			for (int i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					// Here vi counts particles, so the float offset is 3*vi. In the cube and
					// sphere variants vi is already a float offset.
					ps.verticesVA[3*vi]   = ps.particles[i].Position_X;
					ps.verticesVA[3*vi+1] = ps.particles[i].Position_Y;
					ps.verticesVA[3*vi+2] = ps.particles[i].Position_Z;

					ps.colorsVA[3*vi]   = ps.particles[i].RGBColorX;
					ps.colorsVA[3*vi+1] = ps.particles[i].RGBColorY;
					ps.colorsVA[3*vi+2] = ps.particles[i].RGBColorZ;

					vi++;
				}

				// The progress pattern is the same as in buildDisplayLists_Points. Cancelling
				// drops the half-filled arrays through clear.
				if (fFullInit)
				{
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Vertex Array...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Writes 24 vertices (72 floats) per visible cube, one quad per face. Each float in
		/// colorsVA sits at the same index as its float in verticesVA, so position and color stay
		/// aligned vertex by vertex.
		/// </summary>
		static private void buildVA_Cubes(ref ParticleSet ps)
		{
			int progress;
			int progress_old = 0;

			Vertex3f v0 = new Vertex3f();
			Vertex3f v7 = new Vertex3f();

			int visParticles = 0;

			for (int i=0; i < ps.particles.Length; i++)
			{
				if(ps.particles[i].Visible)
					visParticles++;
			}

			// 6 faces times 4 vertices times 3 floats gives 72 floats. For example, 10 visible
			// particles need 720 floats in each array.
			ps.verticesVA = new float[72 * visParticles];
			ps.colorsVA = new float[72 * visParticles];

			ps.TriangleCount = 12 * visParticles;

			float s = 0.5f * fParticleSize;
			
			int vi = 0;

			for (int i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					// Same corner scheme as the display-list cubes, so all render modes draw the
					// same geometry.
					v0.Init(-s+ps.particles[i].Position_X, -s+ps.particles[i].Position_Y, s+ps.particles[i].Position_Z);
					v7.Init(s+ps.particles[i].Position_X, s+ps.particles[i].Position_Y, -s+ps.particles[i].Position_Z);
				
					// Front Face
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					// Back Face
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					// Bottom Face
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					// Top Face
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
			
					// Right face
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v7.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					// Left Face
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v0.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v0.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					ps.verticesVA[vi]   = v0.x;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorX;
					vi++;
					ps.verticesVA[vi]   = v7.y;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorY;
					vi++;
					ps.verticesVA[vi]   = v7.z;
					ps.colorsVA[vi]     = ps.particles[i].RGBColorZ;
					vi++;
				}

				// The progress and cancel pattern is the same as in the other VA builders.
				if (fFullInit)
				{
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Vertex Array...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}

			}
		}
		
		/// <summary>
		/// Copies one generated sphere per visible particle into shared arrays. Every vertex gets
		/// the particle's color.
		/// </summary>
		static private void buildVA_Spheres(ref ParticleSet ps)
		{
			int progress;
			int progress_old = 0;

			float[] vertices;
		
			// This is a float count, not a vertex count: 8*8*12 = 768 floats, or 256 vertices, at
			// the default of 8 parts.
			int verticesPerSphere = sphereParts * sphereParts * 12;

			int visParticles = 0;

			for (int i=0; i < ps.particles.Length; i++)
			{
				if(ps.particles[i].Visible)
					visParticles++;
			}

			ps.verticesVA = new float[visParticles * verticesPerSphere];
			ps.colorsVA = new float[visParticles * verticesPerSphere];

			// Two triangles are counted per quad, so with 8 parts that is 128 per visible
			// particle.
			ps.TriangleCount = visParticles * sphereParts * sphereParts * 2;

			int vi = 0;

			for (int j=0; j < ps.particles.Length; j++)
			{
				if (ps.particles[j].Visible)
				{
					createSphere(sphereParts, ps.particles[j].Position_X, ps.particles[j].Position_Y, ps.particles[j].Position_Z, out vertices);
					
					// The sphere is copied at offset vi. vertices.Length equals verticesPerSphere,
					// because createSphere is called with the same sphereParts.
					for (int s=0; s < vertices.Length; s++)
					{
						ps.verticesVA[vi+s] = vertices[s];
					}

					// One rgb triple is written for each xyz triple, so the colors line up with
					// the vertices.
					for (int s=0; s < vertices.Length; s+=3)
					{
						ps.colorsVA[vi+s] = ps.particles[j].RGBColorX;
						ps.colorsVA[vi+s+1] = ps.particles[j].RGBColorY;
						ps.colorsVA[vi+s+2] = ps.particles[j].RGBColorZ;
					}
					
					// Moves to the next sphere's slot; invisible particles leave no gap.
					vi+=verticesPerSphere;
				}
				
				if (fFullInit)
				{
					progress = (int)(100.0f * j/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Vertex Array...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Builds the same position and color arrays as buildVA_Points, but in local arrays that
		/// are uploaded as buffer objects.
		/// </summary>
		static private void buildVBO_Points(ref ParticleSet ps)
		{
			int progress;
			int progress_old = 0;

			int visParticles = 0;

			int i = 0;

			for (i=0; i < ps.particles.Length; i++)
			{
				if(ps.particles[i].Visible)
					visParticles++;
			}

			// The arrays stay local; only the uploaded buffers are kept in ps.
			float[] vertices = new float[3 * visParticles];
			float[] colors = new float[3 * visParticles];

			ps.TriangleCount = visParticles;

			int vi = 0;

			for (i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					vertices[3*vi]   = ps.particles[i].Position_X;
					vertices[3*vi+1] = ps.particles[i].Position_Y;
					vertices[3*vi+2] = ps.particles[i].Position_Z;

					colors[3*vi]   = ps.particles[i].RGBColorX;
					colors[3*vi+1] = ps.particles[i].RGBColorY;
					colors[3*vi+2] = ps.particles[i].RGBColorZ;

					vi++;
				}

				if (fFullInit)
				{
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Vertex Buffer...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
			
			// Buffers are created only after the loop finishes, so a cancelled build returns
			// before any GPU buffer exists.
			ps.fVBO = new PtVBO();
			ps.fVBO.CreateBuffer(VBOType.ARRAY_BUFFER, VBOUsage.STATIC_DRAW, ref vertices, 3);

			ps.fVBOColor = new PtVBO();
			ps.fVBOColor.CreateBuffer(VBOType.COLOR_ARRAY, VBOUsage.STATIC_DRAW, ref colors, 3);
		}
		
		/// <summary>
		/// Same 72-floats-per-cube layout as buildVA_Cubes, uploaded into two buffers at the end.
		/// </summary>
		static private void buildVBO_Cubes(ref ParticleSet ps)
		{
			int progress;
			int progress_old = 0;

			int visParticles = 0;

			int i;

			for (i=0; i < ps.particles.Length; i++)
			{
				if(ps.particles[i].Visible)
					visParticles++;
			}

			Vertex3f v0 = new Vertex3f();
			Vertex3f v7 = new Vertex3f();
			
			// For example, 10 visible cubes fill 720 floats in each array.
			float[] vertices = new float[72 * visParticles];
			float[] colors = new float[72 * visParticles];

			ps.TriangleCount = 12 * visParticles;

			float s = 0.5f * fParticleSize;
			
			int vi = 0;

			for (i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					v0.Init(-s+ps.particles[i].Position_X, -s+ps.particles[i].Position_Y, s+ps.particles[i].Position_Z);
					v7.Init(s+ps.particles[i].Position_X, s+ps.particles[i].Position_Y, -s+ps.particles[i].Position_Z);
				
					// Front Face
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					// Back Face
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					// Bottom Face
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;

					// Top Face
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
			
					// Right face
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v7.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					// Left Face
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v0.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v0.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
					
					vertices[vi]   = v0.x;
					colors[vi]     = ps.particles[i].RGBColorX;
					vi++;
					vertices[vi]   = v7.y;
					colors[vi]     = ps.particles[i].RGBColorY;
					vi++;
					vertices[vi]   = v7.z;
					colors[vi]     = ps.particles[i].RGBColorZ;
					vi++;
				}

				if (fFullInit)
				{
					progress = (int)(100.0f * i/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Vertex Buffer...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
			
			// The position buffer is uploaded first and then the color buffer. renderSet binds
			// them in the same order.
			ps.fVBO = new PtVBO();
			ps.fVBO.CreateBuffer(VBOType.ARRAY_BUFFER, VBOUsage.STATIC_DRAW, ref vertices, 3);

			ps.fVBOColor = new PtVBO();
			ps.fVBOColor.CreateBuffer(VBOType.COLOR_ARRAY, VBOUsage.STATIC_DRAW, ref colors, 3);
		}
		
		/// <summary>
		/// Same concatenated sphere layout as buildVA_Spheres, uploaded into two buffers at the
		/// end.
		/// </summary>
		static private void buildVBO_Spheres(ref ParticleSet ps)
		{
			int progress;
			int progress_old = 0;

			float[] vertices;
			
			int verticesPerSphere = sphereParts * sphereParts * 12;

			int visParticles = 0;

			int i = 0;

			for (i=0; i < ps.particles.Length; i++)
			{
				if(ps.particles[i].Visible)
					visParticles++;
			}

			// The sizes come from the visible count, so a sphere is never written past the end.
			float[] allVertices = new float[visParticles * verticesPerSphere];
			float[] allColors = new float[visParticles * verticesPerSphere];

			ps.TriangleCount = visParticles * sphereParts * sphereParts * 2;

			int vi = 0;

			for (int j=0; j < ps.particles.Length; j++)
			{
				if (ps.particles[j].Visible)
				{
					createSphere(sphereParts, ps.particles[j].Position_X, ps.particles[j].Position_Y, ps.particles[j].Position_Z, out vertices);
					
					for (int s=0; s < vertices.Length; s++)
					{
						allVertices[vi+s] = vertices[s];
					}

					for (int s=0; s < vertices.Length; s+=3)
					{
						allColors[vi+s] = ps.particles[j].RGBColorX;
						allColors[vi+s+1] = ps.particles[j].RGBColorY;
						allColors[vi+s+2] = ps.particles[j].RGBColorZ;
					}
					
					vi+=verticesPerSphere;
				}
				
				if (fFullInit)
				{
					progress = (int)(100.0f * j/ps.particles.Length);

					if (progress_old<progress)
					{
						RenderEngine.renderProgress(progress, "Creating Vertex Buffer...", true);
					}

					progress_old = progress;

					Application.DoEvents();

					if (fCancelLoading)
					{
						RenderEngine.renderProgress(100, "     Cleaning Up...", false);
						Application.DoEvents();
						clear(ref ps);
						return;
					}
				}
			}
			

			// Reached only when the loop was not cancelled, because cancelling returns before this
			// point.
			ps.fVBO = new PtVBO();
			ps.fVBO.CreateBuffer(VBOType.ARRAY_BUFFER, VBOUsage.STATIC_DRAW, ref allVertices, 3);

			ps.fVBOColor = new PtVBO();
			ps.fVBOColor.CreateBuffer(VBOType.COLOR_ARRAY, VBOUsage.STATIC_DRAW, ref allColors, 3);

		}

		/// <summary>
		/// Builds a UV sphere of radius fParticleSize/2 centered at (posX,posY,posZ). The result is
		/// flat xyz floats, four vertices per quad, with parts*parts quads.
		/// </summary>
		static private void createSphere(int parts, float posX, float posY, float posZ, out float[] vertices)
		{
			// For example, size 1.0 gives radius 0.5.
			float radius = 0.5f * fParticleSize;

			float i, j;
          
			// Longitude spans the full circle and latitude spans half a circle, from pole to pole.
			// With 8 parts the steps are 45° and 22.5°.
			float dAngle_Longitude = (float)(2.0f * Math.PI)/parts;
			float dAngle_Latitude = (float)Math.PI/parts;

			// The grid is (parts+1) by (parts+1), indexed [longitude, latitude], so quads can
			// reach index latitude+1 and longitude+1. The last longitude column repeats the first,
			// at angle 2π.
			Vertex3f[,] sphereCoords = new Vertex3f[parts+1, parts+1];

			// calc sphere points
			for (int latitude=0; latitude <= parts; latitude++)
			{
				for (int longitude=0; longitude <= parts; longitude++)
				{
					i = (float)longitude * dAngle_Longitude;
					j = (float)latitude * dAngle_Latitude;

					sphereCoords[longitude, latitude] = new Vertex3f();

					// Latitude 0 gives sin(j)=0 and cos(j)=1, so that whole row collapses to the
					// top pole at posY+radius. The last row collapses to the bottom pole.
					sphereCoords[longitude, latitude].x = radius*(float)Math.Sin(i)*(float)Math.Sin(j) + posX;
					sphereCoords[longitude, latitude].z = radius*(float)Math.Cos(i)*(float)Math.Sin(j) + posZ;
					sphereCoords[longitude, latitude].y = radius*(float)(Math.Cos(j)) + posY;
				}
			}

			int ci = 0;

			// 12 floats per quad: 4 vertices times xyz. For example, 8 parts gives 768 floats.
			vertices = new float[parts * parts * (3*4)];

			for (int latitude=0; latitude < parts; latitude++)
				for (int longitude=0; longitude < parts; longitude++)
				{
					// Each quad uses the corners (lon,lat+1), (lon+1,lat+1), (lon+1,lat),
					// (lon,lat) in that order. Its quads sitting at a pole have two coinciding
					// corners.
					vertices[ci] = sphereCoords[longitude, latitude+1].x;
					ci++;
					vertices[ci] = sphereCoords[longitude, latitude+1].y;
					ci++;
					vertices[ci] = sphereCoords[longitude, latitude+1].z;
					ci++;

					vertices[ci] = sphereCoords[longitude+1, latitude+1].x;
					ci++;
					vertices[ci] = sphereCoords[longitude+1, latitude+1].y;
					ci++;
					vertices[ci] = sphereCoords[longitude+1, latitude+1].z;
					ci++;

					vertices[ci] = sphereCoords[longitude+1, latitude].x;
					ci++;
					vertices[ci] = sphereCoords[longitude+1, latitude].y;
					ci++;
					vertices[ci] = sphereCoords[longitude+1, latitude].z;
					ci++;

					vertices[ci] = sphereCoords[longitude, latitude].x;
					ci++;
					vertices[ci] = sphereCoords[longitude, latitude].y;
					ci++;
					vertices[ci] = sphereCoords[longitude, latitude].z;
					ci++;
				}
        
		}

		/// <summary>
		/// Produces a 32-bit copy of OrgBitmap that keeps only pixels whose particle is Selected,
		/// making all others fully transparent. This needs one particle per pixel, in pixel order,
		/// in ps.particles.
		/// </summary>
		static public void getParticles(ref System.Drawing.Bitmap OrgBitmap, out System.Drawing.Bitmap bmp, ref ParticleSet ps)
		{
			// Vanille-Bitmap
			if (OrgBitmap == null) 
			{
				bmp = null;
				return;
			}

			// A placeholder array of one byte, passed by ref for BitmapToArray to fill.
			byte[] vanilleByte = new byte[1];

			PtBitmap.BitmapToArray(OrgBitmap, 32, ref vanilleByte);
			
			int pi = 0;

			// The loop takes 4 bytes per pixel and advances pi by one per pixel, so pixel count
			// and particle count must match.
			for (int i=0; i < vanilleByte.Length; i+=4)
			{
				if (ps.particles[pi].Selected == false)
				{
					// All four bytes are zeroed, including the fourth, which the existing comment
					// marks as transparent.
					vanilleByte[i] = 0;
					vanilleByte[i+1] = 0;
					vanilleByte[i+2] = 0;
					vanilleByte[i+3] = 0;  // transparent
				}
				else
				{
					// Selected pixels keep their color bytes, and their fourth byte is forced to
					// 255, making them opaque.
					vanilleByte[i+3] = 255;
				}
				
				pi++;
			}
			
			// The result is rebuilt with the original width and height.
			PtBitmap.ArrayToBitmap32(vanilleByte, out bmp, 32, OrgBitmap.Width, OrgBitmap.Height);
		}

		/// <summary>
		/// Returns the colors of visible particles as B,G,R triples, the same byte order init
		/// reads. Passing the result back to init recreates the visible set. colors stays null when
		/// the set has no particles.
		/// </summary>
		static public void getParticleColors(out byte[] colors, ref ParticleSet ps)
		{
			colors = null;

			if (ps.particles == null) return;

			int visParticles = 0;
			
			for (int i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
					visParticles++;
			}

			colors = new byte[3 * visParticles];

			int ci = 0;

			for (int i=0; i < ps.particles.Length; i++)
			{
				if (ps.particles[i].Visible)
				{
					// B, G and R are written in that order to match the pixels layout init
					// expects.
					colors[ci] = ps.particles[i].B;
					ci++;
					colors[ci] = ps.particles[i].G;
					ci++;
					colors[ci] = ps.particles[i].R;
					ci++;
				}
			}
		}

		/// <summary>
		/// Hides or re-shows particles by exact color match: the cluster color when clusterView is
		/// true, the particle's own color otherwise. It rebuilds the draw data only when some
		/// particle matched, and returns whether any did.
		/// </summary>
		static public bool selectParticle(byte r, byte g, byte b, bool clusterView, bool invert, ref ParticleSet ps)
		{
			int cnt = 0;

			if (ps.particles==null || ps.particles.Length==0)
				return false;

			// Invert mode: every matching particle becomes visible, and every other particle flips
			// its visibility. For example, A (matching, hidden), B (not matching, visible) and C
			// (not matching, hidden) become visible, hidden and visible.
			if (invert)
			{
				for (int i=0; i < ps.particles.Length; i++)
				{
					if (clusterView)				
					{
						if (ps.particles[i].ClusterColorR==r && ps.particles[i].ClusterColorG==g && ps.particles[i].ClusterColorB==b)
						{						
							ps.particles[i].Visible=true;
							cnt++;
						}
						else
						{
							// Non-matching particles are flipped, not forced, so their new state
							// depends on the old one.
							ps.particles[i].Visible=!ps.particles[i].Visible;
						}
                    }
					else
					{
						if (ps.particles[i].R==r && ps.particles[i].G==g && ps.particles[i].B==b)
						{						
							ps.particles[i].Visible=true;
							cnt++;
						}
						else
						{
							ps.particles[i].Visible=!ps.particles[i].Visible;
						}
					}
				}
			}
			else
			{
				// Normal mode only hides particles that are visible and match; cnt counts the ones
				// hidden.
				for (int i=0; i < ps.particles.Length; i++)
				{
					if (clusterView)
					{
						if (ps.particles[i].Visible==true && ps.particles[i].ClusterColorR==r && ps.particles[i].ClusterColorG==g && ps.particles[i].ClusterColorB==b)
						{
							ps.particles[i].Visible=false;
							cnt++;
						}
					}
					else
					{
						if (ps.particles[i].Visible==true && ps.particles[i].R==r && ps.particles[i].G==g && ps.particles[i].B==b)
						{
							ps.particles[i].Visible=false;
							cnt++;
						}
					}
				}
			
			}

			// When nothing matched, the existing draw data is left untouched.
			if (cnt==0) return false;

			// Clear must come before the build, because the builders overwrite handles without
			// deleting them.
			clearDrawData(ref ps);
			buildDrawData(ref ps);

			return true;
		}
	
		/// <summary>
		/// Reads ps1's TriangleCount. In DL mode renderSet recomputes it each frame; the other
		/// modes set it during the build.
		/// </summary>
		static public int getTriCount() { return ps1.TriangleCount; }

		/// <summary>
		/// Changing the color space recalculates the particle size, because the size table depends
		/// on it, and then rebuilds every populated set. Setting the same value does nothing.
		/// </summary>
		static public void setColorModel(ColorSpace colorSpace)
		{
			if (fColorSpace!=colorSpace)
			{
				fColorSpace = colorSpace;

				// Rebuilds triggered here run silently and can't be cancelled.
				fFullInit = false;
				fCancelLoading = false;
				
				// Must run before the rebuild, so that buildDrawData passes the new size to every
				// particle.
				calcRealParticleSize();

				// ps1 is rebuilt without a check, because buildDrawData itself returns when
				// ps1.particles is null.
				clearDrawData(ref ps1);
				buildDrawData(ref ps1);

				// The other two sets are rebuilt only when they hold particles.
				if (ps2.particles != null)
				{
					clearDrawData(ref ps2);
					buildDrawData(ref ps2);
				}

				if (psMenge.particles != null)
				{
					clearDrawData(ref psMenge);
					buildDrawData(ref psMenge);
				}

			}
		}

		/// <summary>
		/// Switches the storage scheme. Old draw data is cleared while fRenderMode already names
		/// the new mode; clearDrawData frees every kind of object, so the old mode's data is still
		/// released.
		/// </summary>
		static public void setRenderMode(RenderMode mode)
		{
			if (fRenderMode!=mode)
			{
				fRenderMode = mode;

				fFullInit = false;
				fCancelLoading = false;

				clearDrawData(ref ps1);
				buildDrawData(ref ps1);
		
				if (ps2.particles != null)
				{
					clearDrawData(ref ps2);
					buildDrawData(ref ps2);
				}

				if (psMenge.particles != null)
				{
					clearDrawData(ref psMenge);
					buildDrawData(ref psMenge);
				}
			}
		}

		/// <summary>
		/// Unlike the other setters, this one rebuilds every populated set even when the mode is
		/// unchanged.
		/// </summary>
		static public void setDrawMode(ParticleDrawMode mode)
		{
			fDrawMode = mode;
			
			fFullInit = false;
			fCancelLoading = false;

			clearDrawData(ref ps1);
			buildDrawData(ref ps1);

			if (ps2.particles != null)
			{
				clearDrawData(ref ps2);
				buildDrawData(ref ps2);
			}

			if (psMenge.particles != null)
			{
				clearDrawData(ref psMenge);
				buildDrawData(ref psMenge);
			}
		}

		/// <summary>
		/// Maps _particleStep (0 to 7) to fParticleSize. Any other step leaves the size unchanged.
		/// </summary>
		static private void calcRealParticleSize()
		{
			// RGB sizes are fractions of 255. For example, step 3 gives 400/255 ≈ 1.57, and step 1
			// gives 100/255 ≈ 0.39.
			if (fColorSpace == ColorSpace.RGB)
			{
				switch (_particleStep)
				{
					case 0:
						fParticleSize = 200.0f/255.0f;
						break;
					case 1:
						fParticleSize = 100.0f/255.0f;
						break;
					case 2:
						fParticleSize = 200.0f/255.0f;
						break;
					case 3:
						fParticleSize = 400.0f/255.0f;
						break;
					case 4:
						fParticleSize = 1000.0f/255.0f;
						break;
					case 5:
						fParticleSize = 2000.0f/255.0f;
						break;
					case 6:
						fParticleSize = 4000.0f/255.0f;
						break;
					case 7:
						fParticleSize = 5000.0f/255.0f;
						break;
				}
			}
			else
			{
				// Every other color space uses plain units. For example, step 3 gives 4.0, and
				// step 0 gives 200/255, the same as in RGB.
				switch (_particleStep)
				{
					case 0:
						fParticleSize = 200.0f/255.0f;
						break;
					case 1:
						fParticleSize = 1.0f;
						break;
					case 2:
						fParticleSize = 2.0f;
						break;
					case 3:
						fParticleSize = 4.0f;
						break;
					case 4:
						fParticleSize = 10.0f;
						break;
					case 5:
						fParticleSize = 20.0f;
						break;
					case 6:
						fParticleSize = 40.0f;
						break;
					case 7:
						fParticleSize = 50.0f;
						break;
				}
			}
		}

		/// <summary>
		/// Stores the step, recalculates fParticleSize and rebuilds every populated set silently.
		/// </summary>
		static public void setParticleSize(int size)
		{
			_particleStep = size;
			calcRealParticleSize();
			
			// Turns progress and cancellation off for these rebuilds.
			fFullInit = false;

			clearDrawData(ref ps1);
			buildDrawData(ref ps1);

			if (ps2.particles != null)
			{
				clearDrawData(ref ps2);
				buildDrawData(ref ps2);
			}

			if (psMenge.particles != null)
			{
				clearDrawData(ref psMenge);
				buildDrawData(ref psMenge);
			}
		}


		/// <summary>
		/// Draws the sets that the current view mode calls for. Sets without particles are skipped.
		/// </summary>
		static public void render()
		{
			switch (Config.engineViewMode) 
			{
				case EngineViewMode.SingleViewMaster:
					if (ps1.particles!=null)
						renderSet(ref ps1);
					break;

				case EngineViewMode.SingleViewSecond:
					if (ps2.particles!=null)
						renderSet(ref ps2);
					break;

				// Dual view draws ps2 shifted by the Config offsets.
				case EngineViewMode.DualView:
					if (ps1.particles!=null)
						renderSet(ref ps1);
					if (ps2.particles!=null)
					{
						// The push and pop keep the translation from leaking into anything drawn
						// after the particles.
						Gl.glPushMatrix();
							Gl.glTranslatef(Config.dualViewTranslateX, Config.dualViewTranslateY, Config.dualViewTranslateZ);
							renderSet(ref ps2);
						Gl.glPopMatrix();
					}
					break;

				// All five set-operation modes draw psMenge; which colors it holds is decided
				// earlier by GenerateSets.
				case EngineViewMode.Equal:
					if (psMenge.particles!=null)
						renderSet(ref psMenge);
					break;

				case EngineViewMode.Sum:
					if (psMenge.particles!=null)
						renderSet(ref psMenge);
					break;

				case EngineViewMode.Intersection:
					if (psMenge.particles!=null)
						renderSet(ref psMenge);
					break;

				case EngineViewMode.ANotB:
					if (psMenge.particles!=null)
						renderSet(ref psMenge);
					break;

				case EngineViewMode.BNotA:
					if (psMenge.particles!=null)
						renderSet(ref psMenge);
					break;

	
				
			}
		}

		/// <summary>
		/// Issues the draw calls for ps under the current render mode. Exceptions are swallowed, so
		/// a failed draw only skips that set for the frame.
		/// </summary>
		static private void renderSet(ref ParticleSet ps)
		{
			if (ps.particles==null) return;

			try
			{
				// DL mode draws the shared origin shape once per visible particle, inside its own
				// push/pop translation, and recounts triangles on every frame.
				if (fRenderMode == RenderMode.DL)
				{
					// TriangleCount is rebuilt from zero here, so it reflects the most recent
					// frame.
					ps.TriangleCount = 0;

					if (ps.fDL > 0)
					{
						for (int p=0; p < ps.particles.Length; p++)
						{
							if (ps.particles[p].Visible)
							{
								Gl.glColor3f(ps.particles[p].RGBColorX, ps.particles[p].RGBColorY, ps.particles[p].RGBColorZ);
								Gl.glPushMatrix();
									// The shape is compiled at the origin, so each particle's
									// position is applied by this translation.
									Gl.glTranslatef(ps.particles[p].Position_X, ps.particles[p].Position_Y, ps.particles[p].Position_Z);
									Gl.glCallList(ps.fDL);
								Gl.glPopMatrix();

								switch(fDrawMode)
								{
									case ParticleDrawMode.POINT:
										ps.TriangleCount++;
										break;
									case ParticleDrawMode.CUBE:
										ps.TriangleCount+=12;
										break;
									case ParticleDrawMode.SPHERE:
										ps.TriangleCount+=sphereParts*sphereParts*2;
										break;
								}
							}                            
						}
					}

					return;
				}
				
				// One call runs all per-particle lists. Their count equals particles.Length,
				// because every particle got a list.
				if (fRenderMode == RenderMode.LISTS)
				{
					if (ps.fDLCallList != null)
						Gl.glCallLists(ps.particles.Length, Gl.GL_INT, ps.fDLCallList);
					
					return;
				}

				// VA mode draws straight from the client-side arrays. A set whose build was
				// cancelled has null arrays and is skipped.
				if (fRenderMode == RenderMode.VA)
				{
					if (ps.verticesVA == null)
						return;
				
					switch (fDrawMode)
					{
						case ParticleDrawMode.POINT:
							// Three floats per vertex. For example, 5 visible points give 15
							// floats and 5 vertices.
							int cp = (int)(ps.verticesVA.Length / 3.0f);
							float f = 2.0f * fParticleSize;

							if (f<fMaxPointSpriteSize)
								Gl.glPointSize(f);
							else
								Gl.glPointSize(fMaxPointSpriteSize);

							Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
							Gl.glEnableClientState(Gl.GL_COLOR_ARRAY);
				    
							Gl.glVertexPointer(3, Gl.GL_FLOAT, 0, ps.verticesVA);
							Gl.glColorPointer(3, Gl.GL_FLOAT, 0, ps.colorsVA);
				    
							Gl.glDrawArrays(Gl.GL_POINTS, 0, cp);
				    
							Gl.glDisableClientState(Gl.GL_COLOR_ARRAY);
							Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
							// The point size goes back to 1 afterwards, so later point drawing is
							// unaffected.
							Gl.glPointSize(1.0f);
							
							break;
						
						case ParticleDrawMode.CUBE:
							// With 72 floats per cube, 10 cubes give 240 vertices, which make 60
							// quads.
							int cc = (int)(ps.verticesVA.Length / 3.0f);

							Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
							Gl.glEnableClientState(Gl.GL_COLOR_ARRAY);
				    
							Gl.glVertexPointer(3, Gl.GL_FLOAT, 0, ps.verticesVA);
							Gl.glColorPointer(3, Gl.GL_FLOAT, 0, ps.colorsVA);
				    
							Gl.glDrawArrays(Gl.GL_QUADS, 0, cc);
				    
							Gl.glDisableClientState(Gl.GL_COLOR_ARRAY);
							Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);

							break;
						
						case ParticleDrawMode.SPHERE:
							int cs = (int)(ps.verticesVA.Length / 3.0f);

							Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
							Gl.glEnableClientState(Gl.GL_COLOR_ARRAY);
				    
							Gl.glVertexPointer(3, Gl.GL_FLOAT, 0, ps.verticesVA);
							Gl.glColorPointer(3, Gl.GL_FLOAT, 0, ps.colorsVA);
				    
							Gl.glDrawArrays(Gl.GL_QUADS, 0, cs);
				    
							Gl.glDisableClientState(Gl.GL_COLOR_ARRAY);
							Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);

							break;
					}

					return;
				}

				// FULLDL mode has all colors and geometry baked into one list, so a single call
				// draws the whole set.
				if (fRenderMode == RenderMode.FULLDL)
				{
					if (ps.fDL > 0)
						Gl.glCallList(ps.fDL);

					return;
				}

				// The color buffer is used only when the vertex buffer exists, because the
				// builders create both together.
				if (fRenderMode == RenderMode.VBO)
				{
					if (ps.fVBO == null)
						return;
					
					switch (fDrawMode)
					{
						case ParticleDrawMode.POINT:
							float f = 2.0f * fParticleSize;

							if(f<fMaxPointSpriteSize)
								Gl.glPointSize(f);
							else
								Gl.glPointSize(fMaxPointSpriteSize);

							// Both buffers are bound before the draw and unbound in reverse order
							// afterwards.
							ps.fVBO.Bind();
							ps.fVBOColor.Bind();

							ps.fVBO.DrawArrays((uint)Gl.GL_POINTS);

							ps.fVBOColor.UnBind();
							ps.fVBO.UnBind();

							Gl.glPointSize(1.0f);
							break;
						
						case ParticleDrawMode.CUBE:
							ps.fVBO.Bind();
							ps.fVBOColor.Bind();
							
							ps.fVBO.DrawArrays((uint)Gl.GL_QUADS);

							ps.fVBOColor.UnBind();
							ps.fVBO.UnBind();

							break;
        
						case ParticleDrawMode.SPHERE:
							ps.fVBO.Bind();
							ps.fVBOColor.Bind();
							
							ps.fVBO.DrawArrays((uint)Gl.GL_QUADS);
							
							ps.fVBOColor.UnBind();
							ps.fVBO.UnBind();
    
							break;
					}

					return;
				}
			}
			catch {}

			// Every handled mode returns inside the try, so this reset runs only after a caught
			// exception or for a mode not listed.
			Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f); // Farbe auf Weiss demnach Bitmap-Farben

        }


		/// <summary>
		/// Counts visible particles per color, keyed by PtColorArray.ConvertByteToInt32 of R,G,B.
		/// GenerateSets reads only the keys, so the counts there act just as set membership.
		/// </summary>
		static private Hashtable BuildHashTable(Particle2[] particles)
		{

			Hashtable colorDictionary = new Hashtable();

			int key;
			
			for (int i=0; i < particles.Length; i++)
			{
				// Hidden particles take no part in the set operations.
				if (!particles[i].Visible) continue;
				// Particles with equal R,G,B share one key, so duplicates are merged into one
				// count.
				key = PtColorArray.ConvertByteToInt32(particles[i].R, particles[i].G, particles[i].B);

				try 
				{
					// A first sighting stores 1; later sightings increment the boxed count.
					if (!colorDictionary.ContainsKey(key))
						colorDictionary.Add(key, 1);
					else
					{
						object obj = colorDictionary[key];
						colorDictionary[key] = (int)obj + 1;
					}
				}
				catch
				{}
			}

			return colorDictionary;

		}

		/// <summary>
		/// Fills psMenge with one particle per color from a set operation on the visible colors of
		/// ps1 and ps2. It does nothing if either set is empty or the mode is not a set-operation
		/// mode. For example, with ps1 {red, blue} and ps2 {blue, green}, Equal gives {blue},
		/// Intersection {red, green}, Sum {red, blue, green}, ANotB {red} and BNotA {green}.
		/// </summary>
		static public void GenerateSets(EngineViewMode mode)
		{

			// NumParticles is 0 after clearParticles or before any init, so a cancelled load also
			// stops here.
			if (ps1.NumParticles==0) 
				return;

			if (ps2.NumParticles==0) 
				return;

			// Single and dual views render ps1 or ps2 directly and need no derived set.
			if (mode==EngineViewMode.DualView || mode==EngineViewMode.SingleViewMaster || mode == EngineViewMode.SingleViewSecond)
				return;

			// Each dictionary holds the distinct visible colors of one set.
			Hashtable colorDictionary1 = BuildHashTable(ps1.particles);
			Hashtable colorDictionary2 = BuildHashTable(ps2.particles);
			
			// neue CCEntry Arrayist
			ArrayList list = new ArrayList();

			switch (mode)
			{
				// Equal keeps the colors present in both sets.
				case EngineViewMode.Equal:
					
					foreach(DictionaryEntry de in colorDictionary1)
					{
						if (colorDictionary2.ContainsKey(de.Key))
						{
							CCEntry e = new CCEntry();

							PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);

							list.Add(e);
						}
					}
					break;
			
				// This case collects the colors found in exactly one of the two sets: first those
				// only in ps1, then those only in ps2.
				case EngineViewMode.Intersection:
					foreach(DictionaryEntry de in colorDictionary1)
					{
						if (!colorDictionary2.ContainsKey(de.Key))
						{
							CCEntry e = new CCEntry();

							PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);
							
							list.Add(e);
						}
					}

					foreach(DictionaryEntry de in colorDictionary2)
					{
						if (!colorDictionary1.ContainsKey(de.Key))
						{
							CCEntry e = new CCEntry();

							PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);
							
							list.Add(e);
						}
					}
					break;

				// Sum takes every ps1 color, then adds the ps2 colors missing from ps1, so no
				// color appears twice.
				case EngineViewMode.Sum:
					foreach(DictionaryEntry de in colorDictionary1)
					{
						CCEntry e = new CCEntry();

						PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);
						list.Add(e);
					}

					foreach(DictionaryEntry de in colorDictionary2)
					{
						if (!colorDictionary1.ContainsKey(de.Key))
						{
							CCEntry e = new CCEntry();

							PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);

							list.Add(e);
						}
					}
					break;

				// ANotB keeps the colors of ps1 that ps2 lacks.
				case EngineViewMode.ANotB:
					foreach(DictionaryEntry de in colorDictionary1)
					{
						if (!colorDictionary2.ContainsKey(de.Key))
						{
							CCEntry e = new CCEntry();

							PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);

							list.Add(e);
						}
					}
					break;

				// BNotA keeps the colors of ps2 that ps1 lacks.
				case EngineViewMode.BNotA:
					foreach(DictionaryEntry de in colorDictionary2)
					{
						if (!colorDictionary1.ContainsKey(de.Key))
						{
							CCEntry e = new CCEntry();

							PtColorArray.ConvertInt32ToRGB((int)de.Key, ref e.r, ref e.g, ref e.b);

							list.Add(e);
						}
					}
					break;
			}

			// Each entry is written as B,G,R, the order init reads. Hashtable enumeration order is
			// unspecified, so the particle order in psMenge is too.
			byte[] pixels = new byte[list.Count * 3];

			for (int i=0; i < list.Count; i++)
			{
				pixels[i*3] = ((CCEntry)list[i]).b;
				pixels[i*3 + 1] = ((CCEntry)list[i]).g;
				pixels[i*3 + 2] = ((CCEntry)list[i]).r;
			}

			// Runs without progress or cancellation. psMenge is cleared first inside init, so
			// earlier results are replaced.
			init(ref pixels, ref psMenge, false);

        }
		
		/// <summary>
		/// Edge length for cubes, diameter for spheres, and half the point size. It follows the
		/// step table only after calcRealParticleSize has run, and buildDrawData may lower it to
		/// the GL point maximum.
		/// </summary>
		static private float fParticleSize = 1.0f;
		/// <summary>
		/// Stays 0 until buildDrawData runs in point mode and queries GL_POINT_SIZE_MAX_ARB.
		/// </summary>
		static private float fMaxPointSpriteSize = 0.0f;
		
		/// <summary>
		/// Picks between the two size tables in calcRealParticleSize, and is passed to every
		/// particle's setColorModel.
		/// </summary>
		static private ColorSpace fColorSpace = ColorSpace.RGB;
		static private ParticleDrawMode fDrawMode = ParticleDrawMode.POINT;
		static private RenderMode fRenderMode = RenderMode.LISTS;

		/// <summary>
		/// Resolution of every generated sphere. Geometry size and triangle counts grow with its
		/// square.
		/// </summary>
		static private int sphereParts = 8;

		/// <summary>
		/// ps1 and ps2 are public and filled through init from outside. getParticleCount and
		/// getTriCount report only ps1.
		/// </summary>
		static public ParticleSet ps1 = new ParticleSet(1);
		static public ParticleSet ps2 = new ParticleSet(2);
		
		/// <summary>
		/// Written only through GenerateSets here, and drawn in the set-operation view modes.
		/// </summary>
		static public ParticleSet psMenge = new ParticleSet(3);

		/// <summary>
		/// True only while an init with progress is running. It gates progress output, DoEvents and
		/// cancellation.
		/// </summary>
		static private bool fFullInit = false;
		/// <summary>
		/// Set by setCancelLoading and polled by the builders. Every init and mode setter resets
		/// it.
		/// </summary>
		static private bool fCancelLoading = false;

		/// <summary>
		/// Reflects which init overload ran last: true after the cluster overload, false after the
		/// other.
		/// </summary>
		static public bool ClusterView = false;

		/// <summary>
		/// Index into the size tables, 0 to 7; other values leave fParticleSize unchanged.
		/// </summary>
		static private int _particleStep = 1;
	}
}

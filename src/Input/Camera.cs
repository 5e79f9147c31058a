/*
 * Turns keyboard flags, mouse-wheel deltas and mouse drags into a position, pitch and yaw, and
 * builds an OpenGL modelview matrix from them. Input handlers only set the public flags or call
 * the setKey_ methods, which store raw values. Once per frame, update applies that input scaled by
 * timeFactor and then rebuilds fCamMatrix, which look loads into OpenGL, so update must run before
 * look in each frame. All state is static, so there is a single camera for the whole program.
 */
namespace CClouds
{
    using System.Runtime.InteropServices;
    using Tao.OpenGl;
    using Powertek.OpenGl;

    public static class Camera
    {
        private static Vertex3f fPosition = new Vertex3f(0, 0, 0);
        private static Vertex3f fRotationPoint = new Vertex3f(0, 0, 0);
        /// <summary>
        /// Pitch and yaw are in degrees; correctRotation clamps pitch to [-90, 90] and wraps yaw.
        /// </summary>
        private static float fPitch = 0;
        private static float fYaw = 0;

        

        /// <summary>
        /// A 4x4 matrix in the column-major layout that glLoadMatrixf expects, so indices 12 to 14
        /// hold the translation.
        /// </summary>
        private static float[] fCamMatrix = new float[16];



        public static bool MoveUp = false;
        public static bool MoveDown = false;
        public static bool ZoomIn = false;
        public static bool ZoomOut = false;
        public static bool RotateLeft = false;
        public static bool RotateRight = false;
        public static bool MoveLeft = false;
        public static bool MoveRight = false;
        public static bool MovePageUp = false;
        public static bool MovePageDown = false;
        
        /// <summary>
        /// Only the sign of this value is used, and it is cleared after each update, so several
        /// wheel events between two frames count as one notch.
        /// </summary>
        private static int fMouseWheelDelta = 0;
        private static int fMouseX = 0;
        private static int fMouseY = 0;
        /// <summary>
        /// The cursor position at the last update; the difference from fMouseX/fMouseY is the drag
        /// for the current frame.
        /// </summary>
        private static int fMouseXOld = 0;
        private static int fMouseYOld = 0;

        private static float fMouseSpeed = 80;
        private static float fMouseScrollZoomStep = 5;

        private static float fMouseZoomSpeed = 200;
        private static float fMouseSpeedRotation = 40;

        private static float fAutoRotationSpeed = 0;

        /// <summary>
        /// Scales every movement and rotation speed in setCameraMoveAndMatrix, including wheel zoom
        /// and mouse drag.
        /// </summary>
        public static float fCamSpeedMulti = 2;


        /// <summary>
        /// The zoom distance still to travel: each wheel notch adds to it, and each frame uses up
        /// part of it, so one notch zooms smoothly over several frames.
        /// </summary>
        private static float fMouseScrollDst = 0;


        public static bool MouseLeft = false;


        /// <summary>
        /// The pose that resetPosition restores.
        /// </summary>
        public static Vertex3f DefPosition = new Vertex3f(0, -16.9f, 430.9f);
        public static float DefYaw = 0;
        public static float DefPitch = -24.6f;

        [DllImport("Kernel32.dll")]
        private static  extern bool QueryPerformanceCounter(out long lpPerformanceCount);
        [DllImport("Kernel32.dll")]
        private static  extern bool QueryPerformanceFrequency(out long lpFrequency);

        /// <summary>
        /// correctRotation runs afterwards so that a pitch of 120, for example, is stored as 90.
        /// </summary>
        public static void positionCamera(float positionX, float positionY, float positionZ, float pitch, float yaw)
        {
            fPosition.x = positionX;
            fPosition.y = positionY;
            fPosition.z = positionZ;

            fPitch = pitch;
            fYaw = yaw;

            correctRotation();
        }

        /// <summary>
        /// Measured in full turns per unit of timeFactor, because the update multiplies it by 360
        /// degrees; it applies only while neither rotate key is held.
        /// </summary>
        public static float AutoRotationSpeed
        {
            set
            {
                fAutoRotationSpeed = value;
            }
        }

        private static void correctRotation()
        {
            // Each check subtracts or adds 360 only once, so 370 becomes 10, but 725 becomes 365
            // and is reduced again on a later call.
            if (fYaw > 360)
                fYaw = fYaw - 360;

            if (fYaw < -360)
                fYaw = fYaw + 360;

            if (fPitch > 90)
                fPitch = 90;
            if (fPitch < -90)
                fPitch = -90;
        }

        public static void resetPosition()
        {
            positionCamera(DefPosition.x, DefPosition.y, DefPosition.z, DefPitch, DefYaw);
        }

        public static void setRotationPoint(Vertex3f rotPoint)
        {
            fRotationPoint.Init(rotPoint);
        }

        public static void setPosition(Vertex3f pos)
        {
            fPosition.Init(pos);
        }

        public static void setCameraMoveAndMatrix(double timeFactor)
        {
            Vertex3f vecDir = new Vertex3f(0,0,0);

            // Caps the step at 0.2 so that a long stall between frames cannot make the camera jump
            // far in one update.
            if (timeFactor > 0.2f)
                timeFactor = 0.2f;


            // With the default multiplier of 2, each notch adds or removes 40 units of pending
            // zoom distance.
            if (fMouseWheelDelta > 0)
            {
                fMouseScrollDst += 20 * fCamSpeedMulti;
            }
            else if (fMouseWheelDelta < 0)
            {
                fMouseScrollDst -= 20 * fCamSpeedMulti;
            }

            // With the default speeds this is 80 * 5 * 2 = 800 * timeFactor; at timeFactor 0.02 it
            // is 16 per frame, so a distance of 40 falls to 24, then 8, and is then clamped to 0.
            float zoomAmt = fMouseSpeed * fMouseScrollZoomStep * (float)timeFactor * fCamSpeedMulti;
            if (fMouseScrollDst > 0)
            {
                vecDir.z = -zoomAmt;
                fMouseScrollDst -= zoomAmt;

                if (fMouseScrollDst < 0)
                    fMouseScrollDst = 0;
            }
            else if (fMouseScrollDst < 0)
            {
                vecDir.z = zoomAmt;
                fMouseScrollDst += zoomAmt;

                if (fMouseScrollDst > 0)
                    fMouseScrollDst = 0;
            }


            // These keys assign vecDir.z after the wheel has set it, so a held zoom key replaces
            // the wheel zoom for that frame.
            if (ZoomIn)
                vecDir.z = -fMouseZoomSpeed * (float)(timeFactor) * fCamSpeedMulti;
            else if (ZoomOut)
                vecDir.z = fMouseZoomSpeed * (float)(timeFactor) * fCamSpeedMulti;

            if (MoveUp)
                vecDir.y = fMouseSpeed * (float)(timeFactor) * fCamSpeedMulti;
            else if (MoveDown)
                vecDir.y = -fMouseSpeed * (float)(timeFactor) * fCamSpeedMulti;

            if (MoveLeft)
                vecDir.x = -fMouseSpeed * (float)(timeFactor) * fCamSpeedMulti;
            else if (MoveRight)
                vecDir.x = fMouseSpeed * (float)(timeFactor) * fCamSpeedMulti;

            // Left takes priority over right, and either key suppresses auto-rotation during that
            // frame.
            if (RotateLeft)
                fYaw -= fMouseSpeedRotation * (float)(timeFactor) * fCamSpeedMulti;
            else if (RotateRight)
                fYaw += fMouseSpeedRotation * (float)(timeFactor) * fCamSpeedMulti;
            else if (fAutoRotationSpeed != 0)
            {
                fYaw -= (float)timeFactor * fAutoRotationSpeed * 360;
            }

            if (MovePageUp)
                fPitch -= fMouseSpeedRotation * (float)(timeFactor) * fCamSpeedMulti;
            else if (MovePageDown)
                fPitch += fMouseSpeedRotation * (float)(timeFactor) * fCamSpeedMulti;




            fMouseWheelDelta = 0;

            // Dragging with the left button rotates the camera by 40 * 2 * 0.0015 = 0.12 degrees
            // per pixel at the defaults, so a 100-pixel horizontal drag turns the yaw by 12
            // degrees.
            if (MouseLeft)
            {
                float moveX = (float)(fMouseX - fMouseXOld);
                float moveY = (float)(fMouseY - fMouseYOld);

                fPitch -= moveY * fMouseSpeedRotation * fCamSpeedMulti * 0.0015f;
                fYaw -= moveX * fMouseSpeedRotation * fCamSpeedMulti * 0.0015f;
            }
    

            // Clamps and wraps the rotation only after every key and mouse change, so their
            // combined effect is limited.
            correctRotation();



            fPosition.x += vecDir.x;
            fPosition.y += vecDir.y;
            fPosition.z += vecDir.z;


            Powertek.OpenGl.PtMath3d.RotateX3(ref vecDir, Powertek.PtMath.DegToRad(fPitch));
            Powertek.OpenGl.PtMath3d.RotateY3(ref vecDir, Powertek.PtMath.DegToRad(fYaw));

            // Moving the old cursor position forward means that the next frame measures only new
            // movement.
            fMouseXOld = fMouseX;
            fMouseYOld = fMouseY;
        }

        /// <summary>
        /// Builds a rotation about fRotationPoint: first a translation that moves the rotation
        /// point to the origin, then the yaw and pitch rotations with negated angles, because the
        /// view moves the world opposite to the camera. Finally it subtracts the camera's offset
        /// from the rotation point from the translation column.
        /// </summary>
        private static void calcMatrix()
        {
            float[] MatRotX = new float[16];
            float[] MatRotY = new float[16];

            Powertek.OpenGl.PtMath3d.MatrixRotateX4(ref MatRotX, Powertek.PtMath.DegToRad(-fPitch));
            Powertek.OpenGl.PtMath3d.MatrixRotateY4(ref MatRotY, Powertek.PtMath.DegToRad(-fYaw));

            Powertek.OpenGl.PtMath3d.SetMatrixIdentity(ref fCamMatrix);
            fCamMatrix[12] = -fRotationPoint.x;
            fCamMatrix[13] = -fRotationPoint.y;
            fCamMatrix[14] = -fRotationPoint.z;

            Powertek.OpenGl.PtMath3d.MatrixMult4f(ref fCamMatrix, ref MatRotY);
            Powertek.OpenGl.PtMath3d.MatrixMult4f(ref fCamMatrix, ref MatRotX);

            fCamMatrix[12] -= (fPosition.x - fRotationPoint.x);
            fCamMatrix[13] -= (fPosition.y - fRotationPoint.y);
            fCamMatrix[14] -= (fPosition.z - fRotationPoint.z);
        }


       

        public static void setKey_Wheel(int mouseWheelDelta)
        {
            fMouseWheelDelta = mouseWheelDelta;
        }

        /// <summary>
        /// Setting the old and current positions to the same point makes the first drag frame after
        /// a click produce zero rotation.
        /// </summary>
        public static void setKey_MouseClick(int mouseX, int mouseY)
        {
            fMouseXOld = mouseX;
            fMouseYOld = mouseY;

            fMouseX = mouseX;
            fMouseY = mouseY;
        }

        public static void setKey_Mouse(int mouseX, int mouseY)
        {
            fMouseX = mouseX;
            fMouseY = mouseY;
        }

        /// <summary>
        /// Discards any cursor movement not yet applied, so the next update rotates by nothing.
        /// </summary>
        public static void resetKey_Mouse()
        {
            fMouseXOld = fMouseX;
            fMouseYOld = fMouseY;
        }
        

        /// <summary>
        /// The order matters: the matrix is built from the pose after this frame's input has been
        /// applied.
        /// </summary>
        public static void update(double timeFactor)
        {
            setCameraMoveAndMatrix(timeFactor);
            
            calcMatrix();
        }

        

        /// <summary>
        /// Replaces the current matrix with the camera matrix; fCamMatrix reflects the last update
        /// call.
        /// </summary>
        public static void look()
        {
            Gl.glLoadIdentity();
            Gl.glLoadMatrixf(fCamMatrix);
        }

        public static float getPosX()
        {
            return fPosition.x;
        }

        public static float getPosY()
        {
            return fPosition.y;
        }

        public static float getPosZ()
        {
            return fPosition.z;
        }

        public static float getPitch()
        {
            return fPitch;
        }

        public static float getYaw()
        {
            return fYaw;
        }

        
    }

}

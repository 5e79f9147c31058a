/*
 * Keeps one colour sample as a point for a 3D colour-space view: the init overloads set its RGB
 * colour and an optional cluster colour, and setColorModel picks one calcPosition method. That
 * method converts the colour to the chosen space and writes the three components into _position,
 * in a fixed axis order for each space. Positions only change through setColorModel, so a caller
 * must call init before setColorModel. RGBColorX/Y/Z give the drawing colour as 0–1 floats, taken
 * from the cluster colour after the six-argument init and from the particle's own colour after the
 * three-argument one.
 */
using System;
using Powertek.OpenGl;
using Powertek.Imaging;

namespace CClouds
{
    [Serializable]
    public class Particle2
    {
        private Vertex3f _position;
        private Vertex3b _color;
        /// <summary>
        /// Used for drawing only while fClusterMode is true; the three-argument init sets it to
        /// 0,0,0.
        /// </summary>
        private Vertex3b _clusterColor;
        private bool fVisible = true;
        private bool fSelected;
        public int DL;
        /// <summary>
        /// Last space passed to setColorModel; it starts at the enum's default value and init never
        /// resets it.
        /// </summary>
        private ColorSpace fColorModel;
        /// <summary>
        /// Chooses which colour RGBColorX/Y/Z return; each init overload sets it.
        /// </summary>
        private bool fClusterMode;

        public Particle2()
        {
            _position = new Vertex3f();
            _color = new Vertex3b();
            _clusterColor = new Vertex3b();
        }

        /// <summary>
        /// Sets the particle's own colour, shows it and clears its selection, with cluster mode
        /// off.
        /// </summary>
        public void init(byte colorX, byte colorY, byte colorZ)
        {
            _color.Init(colorX, colorY, colorZ);

            // A colour equal to Config.selectionBGColor gets its blue lowered by one so it differs
            // from that colour; the sum is int, so a blue of 0 fails the check and the colour
            // stays as it is.
            if ((_color.x == Config.selectionBGColor[0]) &&
                (_color.y == Config.selectionBGColor[1]) &&
                (_color.z == Config.selectionBGColor[2]) && (Config.selectionBGColor[2]-1 >= 0))
                _color.z = (byte)(Config.selectionBGColor[2]-1);

            fVisible = true;
            fSelected = false;
            _clusterColor.Init((byte)0);
            fClusterMode = false;
        }

        /// <summary>
        /// Same as the three-argument init, but also stores a cluster colour and turns cluster mode
        /// on so drawing uses that colour.
        /// </summary>
        public void init(byte colorX, byte colorY, byte colorZ, byte clusterColorX, byte clusterColorY, byte clusterColorZ)
        {
            _color.Init(colorX, colorY, colorZ);

            if ((_color.x == Config.selectionBGColor[0]) &&
                (_color.y == Config.selectionBGColor[1]) &&
                (_color.z == Config.selectionBGColor[2]))
                _color.z = (byte)(Config.selectionBGColor[2]-1);

            fVisible = true;
            fSelected = false;
            _clusterColor.Init(clusterColorX, clusterColorY, clusterColorZ);
            fClusterMode = true;
        }

        /// <summary>
        /// Each channel is scaled to 0–1 before mapping, and blue and green swap axes: colour (255,
        /// 0, 128) passes 1.0 for x, about 0.502 (blue) for y and 0.0 (green) for z.
        /// </summary>
        public void calcPositionRGB(float currentParticleSize)
        {
            _position.x = colorPosition3D.colorToPosition_RGB(0, _color.x / 255.0f);
            _position.y = colorPosition3D.colorToPosition_RGB(1, _color.z / 255.0f);
            _position.z = colorPosition3D.colorToPosition_RGB(2, _color.y / 255.0f);
        }

        public void calcPositionHSV()
        {
            double H=0, S, V;
            H = S = V = 0.0;
            // The RGB bytes are passed by ref straight from _color, so the conversion reads the
            // stored channels with no copy.
            PtColorConversion.RgbToHSV(ref _color.x, ref _color.y, ref _color.z, ref H, ref S, ref V);
            double posH, posS, posV;
            colorPosition3D.colorToPosition_HSV(H, S, V, out posH, out posS, out posV);

            _position.x = (float)posH;
            _position.y = (float)posS;
            _position.z = (float)posV;
        }

        public void calcPositionI1I2I3()
        {
            double I1 = 0, I2, I3;
            I1=I2=I3=0.0;
            PtColorConversion.RgbToI1I2I3(ref _color.x, ref _color.y, ref _color.z, ref I1, ref I2, ref I3);
            // The I1 component goes on y and I2 on x, so the axes do not follow the component
            // order.
            _position.x = colorPosition3D.colorToPosition_I1I2I3(0, I2);
            _position.y = colorPosition3D.colorToPosition_I1I2I3(1, I1);
            _position.z = colorPosition3D.colorToPosition_I1I2I3(2, I3);
        }

        public void calcPositionLUV()
        {
            double L = 0, U, V;
            L=U=V=0.0;
            PtColorConversion.RgbToLUV(ref _color.x, ref _color.y, ref _color.z, ref L, ref U, ref V);
            // As with the other spaces, the lightness L is placed on the y axis and the two other
            // components go on x and z.
            _position.x = colorPosition3D.colorToPosition_LUV(0, U);
            _position.y = colorPosition3D.colorToPosition_LUV(1, L);
            _position.z = colorPosition3D.colorToPosition_LUV(2, V);
        }

        public void calcPositionLAB()
        {
            double L = 0, A, B;
            L = A = B = 0.0;
            PtColorConversion.RgbToLAB(ref _color.x, ref _color.y, ref _color.z, ref L, ref A, ref B);
            _position.x = colorPosition3D.colorToPosition_LAB(0, A);
            _position.y = colorPosition3D.colorToPosition_LAB(1, L);
            _position.z = colorPosition3D.colorToPosition_LAB(2, B);
        }

        public void calcPositionXYZ()
        {
            double X = 0, Y, Z;
            X = Y = Z = 0.0;
            PtColorConversion.RgbToXYZ(ref _color.x, ref _color.y, ref _color.z, ref X, ref Y, ref Z);
            // Y and Z swap here, so Z goes on the y axis and Y on z.
            _position.x = colorPosition3D.colorToPosition_XYZ(0, X);
            _position.y = colorPosition3D.colorToPosition_XYZ(1, Z);
            _position.z = colorPosition3D.colorToPosition_XYZ(2, Y);
        }

        public void calcPositionCMY()
        {
            double C = 0, M, Y;
            C = M = Y = 0.0;
            PtColorConversion.RgbToCMY(ref _color.x, ref _color.y, ref _color.z, ref C, ref M, ref Y);
            // Y and M swap, so Y goes on the y axis and M on z.
            _position.x = colorPosition3D.colorToPosition_CMY(0, C);
            _position.y = colorPosition3D.colorToPosition_CMY(1, Y);
            _position.z = colorPosition3D.colorToPosition_CMY(2, M);
        }
        public void calcPositionHunterLAB()
        {
            double L = 0, A, B;
            L = A = B = 0.0;
            PtColorConversion.RgbToHunterLAB(ref _color.x, ref _color.y, ref _color.z, ref L, ref A, ref B);
            _position.x = colorPosition3D.colorToPosition_HunterLAB(0, A);
            _position.y = colorPosition3D.colorToPosition_HunterLAB(1, L);
            _position.z = colorPosition3D.colorToPosition_HunterLAB(2, B);
        }

        public void calcPositionXyY()
        {
            double x = 0, y, Y;
            x = y = Y = 0.0;
            PtColorConversion.RgbToXyY(ref _color.x, ref _color.y, ref _color.z, ref x, ref y, ref Y);
            // The luminance Y goes on the y axis and chromaticity y on z.
            _position.x = colorPosition3D.colorToPosition_xyY(0, x);
            _position.y = colorPosition3D.colorToPosition_xyY(1, Y);
            _position.z = colorPosition3D.colorToPosition_xyY(2, y);
        }

        /// <summary>
        /// Recomputes the position only when the space changes, so calling it again with the same
        /// space after init gives new colour but leaves the old position. The same holds on a new
        /// particle for the enum's default value. A space with no case below is stored but leaves
        /// the position as it was.
        /// </summary>
        public void setColorModel(ColorSpace colorModel, float currentParticleSize)
        {
            if (colorModel != fColorModel)
            {
                fColorModel = colorModel;
                switch (colorModel)
                {
                    case ColorSpace.RGB:
                        calcPositionRGB(currentParticleSize);
                        break;

                    case ColorSpace.HSV:
                        calcPositionHSV();
                        break;

                    case ColorSpace.I1I2I3:
                        calcPositionI1I2I3();
                        break;

                    case ColorSpace.CIELUV:
                        calcPositionLUV();
                        break;

                    case ColorSpace.CIELAB:
                        calcPositionLAB();
                        break;

                    case ColorSpace.CIEXYZ:
                        calcPositionXYZ();
                        break;

                    case ColorSpace.CMY:
                        calcPositionCMY();
                        break;

                    case ColorSpace.HunterLAB:
                        calcPositionHunterLAB();
                        break;

                    case ColorSpace.xyY:
                        calcPositionXyY();
                        break;
                }
            }
        }

        public float Position_X { get { return _position.x; } }
        public float Position_Y { get { return _position.y; } }
        public float Position_Z { get { return _position.z; } }
        public bool Visible { get { return fVisible; } set { fVisible = value; } }
        /// <summary>
        /// Read-only here; init sets it to false.
        /// </summary>
        public bool Selected { get { return fSelected; } }
        public byte R { get { return _color.x; } }
        public byte G { get { return _color.y; } }
        public byte B { get { return _color.z; } }
        public byte ClusterColorR { get { return _clusterColor.x; } }
        public byte ClusterColorG { get { return _clusterColor.y; } }
        public byte ClusterColorB { get { return _clusterColor.z; } }
        /// <summary>
        /// Divides by 255 to give 0–1: in cluster mode a cluster red of 128 returns about 0.502;
        /// otherwise the particle's own red is used.
        /// </summary>
        public float RGBColorX { get { if (fClusterMode) return _clusterColor.x/255.0f; else return _color.x / 255.0f; } }
        public float RGBColorY { get { if (fClusterMode) return _clusterColor.y / 255.0f; else return _color.y / 255.0f; } }
        public float RGBColorZ { get { if (fClusterMode) return _clusterColor.z / 255.0f; else return _color.z / 255.0f; } }

    }
}

namespace CClouds
{
    /// <summary>
    /// color space (vega style)
    /// </summary>
    public enum ColorSpace
    {
        /// <summary>
        /// NONE comes first, so it is the zero value that an unassigned ColorSpace field holds.
        /// </summary>
        NONE,

        RGB,

        HSV,

        I1I2I3,

        CIELUV,

        CIELAB,

        CIEXYZ,

        CMY,

        HunterLAB,

        xyY
    }

    /// <summary>
    /// app loadstate
    /// </summary>
    public enum LoadState
    {
        /// <summary>
        /// no loaded dataset
        /// </summary>
        EMPTY,

        /// <summary>
        /// new created dataset
        /// </summary>
        NEW,

        /// <summary>
        /// loaded dataset
        /// </summary>
        LOADED
    }


    /// <summary>
    /// mode for engine views
    /// </summary>
    public enum EngineViewMode
    {
        /// <summary>
        /// show one point cloud (the master)
        /// </summary>
        SingleViewMaster,

        /// <summary>
        /// show master and second point cloud
        /// </summary>
        DualView,

        /// <summary>
        /// Members up to here choose which clouds are shown, while the ones after it show a
        /// comparison result of the two clouds.
        /// </summary>
        SingleViewSecond,

        /// <summary>
        /// ergebnis: EQUAL
        /// </summary>
        Equal,

        /// <summary>
        /// Ergebnis: SCHNITT
        /// </summary>
        Intersection,

        /// <summary>
        /// Ergebnis: SUMME
        /// </summary>
        Sum,

        /// <summary>
        /// Ergebnis: A not in B
        /// </summary>
        ANotB,

        /// <summary>
        /// Ergebnis: B not in A
        /// </summary>
        BNotA
    }

    /// <summary>
    /// draw modes for particle
    /// </summary>
    public enum ParticleDrawMode
    {
        /// <summary>
        /// draw a point
        /// </summary>
        POINT,
        CUBE,
        SPHERE
    };

    /// <summary>
    /// application state internal
    /// </summary>
    public enum AppState
    {
        /// <summary>
        /// Default is the zero value, so a fresh AppState field starts here.
        /// </summary>
        Default,

        FileLoading,

        FileLoaded,
        FileStackPreparing,

        FileLoadedAndProcessed,
        Processing
    };

    public enum ImageStatisticMode
    {
        /// <summary>
        /// Off is the zero value, so an unassigned mode field is off.
        /// </summary>
        Off,
        Top,
        Bottom
    };

    public enum RenderMode
    {
        VA,
        DL,
        LISTS,
        FULLDL,
        VBO
    };
}

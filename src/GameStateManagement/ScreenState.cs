namespace GameStateManagement
{
    /// <summary>
    /// Estados del Screen
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// Order follows a screen's lifecycle: fading in, active, fading out, hidden.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

}

namespace velsaVex.Enums
{
    /// <summary>
    /// Punteggio associato alla password
    /// </summary>
    public enum PasswordScore
    {
        /// <summary>
        /// Blank is -1, so TooShort starts at 0 and scores then rise by one up to VeryStrong at 5,
        /// allowing ordered comparison.
        /// </summary>
        Blank = -1,
        TooShort,
        VeryWeak,
        Weak,
        Medium,
        Strong,
        VeryStrong
    }
}

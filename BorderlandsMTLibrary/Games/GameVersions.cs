namespace BorderlandsMTLibrary.Games
{
    /// <summary>
    /// The Borderlands 2 executables the patterns know, in release order. Unknown stands for a
    /// version that could not be read or is older than all of them.
    /// </summary>
    public enum Bl2Versions
    {
        Unknown = -1,
        V1_0_0,
        V1_3_1,
        V1_5_0,
        V1_7_0,
        V1_8_4
    }

    /// <summary>
    /// The Pre-Sequel executables the patterns know, in release order. From V1_0_7 on the
    /// executable has the UHD layout.
    /// </summary>
    public enum TpsVersions
    {
        Unknown = -1,
        V1_0_0,
        V1_0_5,
        V1_0_7
    }
}

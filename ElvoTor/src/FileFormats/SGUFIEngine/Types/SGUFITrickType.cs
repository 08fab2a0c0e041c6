namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    /// <summary>
    /// Lists the possible types of tricks
    /// </summary>
    public enum SGUFITrickType
    {
        /// <summary>
        /// Encryption trick with DES method
        /// </summary>
        DES = 1,

        /// <summary>
        /// Encryption trick with tripleDES method
        /// </summary>
        TripleDES = 2,

        /// <summary>
        /// Password trick
        /// </summary>
        Password = 3,

        /// <summary>
        /// Comment trick
        /// </summary>
        Comment = 4,

        /// <summary>
        /// Noise trick
        /// </summary>
        Noise = 5,

        /// <summary>
        /// ASCII change trick
        /// </summary>
        ASCIIChange = 6,

        /// <summary>
        /// Target info coded trick
        /// </summary>
        TargetInfoCoded = 7,

        /// <summary>
        /// Creator info coded trick
        /// </summary>
        CreatorInfoCoded = 8,

        /// <summary>
        /// Cesar table encryption trick
        /// </summary>
        CesarTable = 9,

        /// <summary>
        /// CRC trick
        /// </summary>
        CRC = 10,

        /// <summary>
        /// Ghost trick
        /// </summary>
        Ghost = 11,

        /// <summary>
        /// Free trick
        /// </summary>
        Free = 12,

        /// <summary>
        /// Compression trick
        /// </summary>
        Compression = 13,

        /// <summary>
        /// Preview Information trick
        /// </summary>
        PreviewInfo = 14,

        /// <summary>
        /// For other encryption method
        /// </summary>
        OtherEncryption = 15
    }
}

namespace COM.Model
{
    public static partial class LANVOVIKConfig
    {
        /// <summary>
        /// Develop mode reads and writes the settings files as plain XML; otherwise they are
        /// encrypted with DESCryptoService.
        /// </summary>
        public static bool IsDevelopMode = false;
    }
}

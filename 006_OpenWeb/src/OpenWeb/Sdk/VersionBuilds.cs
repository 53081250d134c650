namespace OpenWeb.Sdk
{
    /// <summary>
    /// OpenMI assembly version information
    /// -- Defined as static constants, so can be used in attributes
    /// </summary>
    public static class VersionBuilds
    {

        /// <summary>
        /// These are constants so that they can be used as arguments to assembly attributes.
        /// </summary>
        public const string Title = "OpenWEB SDK";
        public const string Product = "OpenWEB SDK";
        public const string AssemblyDescription = "OpenWEB open source SDK";
        public const string AssemblyFileVersion = "0.8";
        public const string AssemblyCompany = "";
        public const string AssemblyCopyright = "OpenWEB Software Licence";
        public const string AssemblyTrademark = "";
        public const string AssemblyConfiguration = "";
        /// <summary>
        /// The trailing wildcard lets the compiler generate the build and revision numbers.
        /// </summary>
        public const string AssemblyVersion = "0.8.*"; // Works when AssemblyInfo.cs AssemblyVersion has "*" set at the end, e.g. "5.0.*"
        public const string AssemblyCulture = "";
        /// <summary>
        /// A label for the build configuration.
        /// </summary>
        public const string AssemblyBuildDescription = "DEVELOPMENT";
    } // VersionBuilds
}

using System.Reflection;
using System.Resources;

#pragma warning disable 1685
#pragma warning disable 436
#pragma warning disable 1591

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyCompany("TORDEREL")]
[assembly: AssemblyProduct("CommonGlobalAssemblyInfo")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyTrademark("TORDEREL Pro100")]
[assembly: NeutralResourcesLanguage("de-DE")]

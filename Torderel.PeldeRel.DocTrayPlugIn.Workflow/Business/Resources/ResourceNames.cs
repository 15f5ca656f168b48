/*
 * Names of the resource sets of the DocTray plug-in, read through the ResourceDataManager.
 */
namespace Torderel.PeldeRel.DocTrayPlugIn.Business.Resources
{
  public static class ResourceNames
  {
    public const string Default = "Torderel.PeldeRel.DocTrayPlugIn.Resources.Default";
  }
}

/*
 * The DMS environment (the settings profile, e.g. BO for the associations) the plug-in works in.
 */
namespace Torderel.PeldeRel.DocTrayPlugIn.Interface.Common
{
  public interface IDmsEnvironmentManager
  {
    string DmsEnvironment { get; }
  }
}

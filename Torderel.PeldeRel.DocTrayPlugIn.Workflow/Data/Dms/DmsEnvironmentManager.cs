/*
 * Keeps the DMS environment the provider set when its run started.
 */
using Torderel.Framework.Diagnostics;
using Torderel.PeldeRel.DocTrayPlugIn.Interface.Common;

namespace Torderel.PeldeRel.DocTrayPlugIn.Data.Dms
{
  public class DmsEnvironmentManager : IDmsEnvironmentManager
  {
    public string DmsEnvironment { get; private set; }

    public void SetDmsEnvironment(string dmsEnvironment)
    {
      DmsEnvironment = dmsEnvironment;
      Tracer.Information(typeof(DmsEnvironmentManager).Namespace, "DMS environment set to {0}", dmsEnvironment);
    }
  }
}

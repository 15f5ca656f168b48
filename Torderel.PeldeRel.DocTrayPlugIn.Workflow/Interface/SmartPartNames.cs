/*
 * Names under which the DocTray plug-in's views are registered as smart parts.
 */
namespace Torderel.PeldeRel.DocTrayPlugIn.Interface
{
  public static class SmartPartNames
  {
    public const string AssociationIndexMask = "Torderel.PeldeRel.DocTrayPlugIn.Association.IndexMask";
  }
}

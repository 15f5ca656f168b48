/*
 * A register of the filing plan as the DocTray masks offer it. It sits in the plug-in's root namespace, so it is the
 * IRegister that the plug-in's own code sees before the shared domain model's (which has other members).
 */
namespace Torderel.PeldeRel.DocTrayPlugIn
{
  public interface IRegister
  {
    string ID { get; }
    string Description { get; }
  }
}

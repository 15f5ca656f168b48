/*
 * Extension point that checks the topic of an association document; the selected topic rule comes in the extender
 * context.
 */
using Torderel.Framework.Validation;

namespace Torderel.PeldeRel.DocTrayPlugIn.Interface.AssociationComponent
{
  public interface ITopicValidatorExtender : IValidatorExtender
  {
  }
}

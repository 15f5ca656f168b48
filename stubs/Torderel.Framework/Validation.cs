// Stand-in for the maker's application framework: validation (Torderel.Framework.Validation); the validator
// extenders named in the parameters check an object and return their findings.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torderel.Framework.Extenders;

namespace Torderel.Framework.Validation
{
    public interface IValidationResult
    {
        string Message { get; }
    }

    public class ValidationResult : IValidationResult
    {
        public ValidationResult(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public interface IValidationResultCollection : IEnumerable<IValidationResult>
    {
        int Count { get; }
        void Add(IValidationResult result);
        void AddRange(IValidationResultCollection results);
    }

    public class ValidationResultCollection : Collection<IValidationResult>, IValidationResultCollection
    {
        public void AddRange(IValidationResultCollection results)
        {
            foreach (IValidationResult result in results)
            {
                Add(result);
            }
        }
    }

    /// <summary>An extender that checks the object set before validation.</summary>
    public interface IValidatorExtender : IExtender
    {
        object ObjectToValidate { set; }
        IValidationResultCollection Validate(object target, ExtenderContext context);
    }

    public class ValidationParameters
    {
        public ValidationParameters(string name, Collection<IExtender> extenders, ExtenderContext context)
        {
            Name = name;
            Extenders = extenders;
            Context = context;
        }

        public string Name { get; }
        public Collection<IExtender> Extenders { get; }
        public ExtenderContext Context { get; }
    }

    public class ValidationManager
    {
        /// <summary>Runs the validator extenders of the parameters on the target and gathers their findings.</summary>
        public IValidationResultCollection Validate(object target, ValidationParameters parameters)
        {
            ValidationResultCollection results = new ValidationResultCollection();
            foreach (IExtender extender in parameters.Extenders)
            {
                IValidatorExtender validator = extender as IValidatorExtender;
                if (validator != null)
                {
                    results.AddRange(validator.Validate(target, parameters.Context));
                }
            }
            return results;
        }
    }
}

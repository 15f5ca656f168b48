/*
 * Holds a pair of strings, a data contract identifier and the name of an element added to that
 * contract, with plain read/write access to both.
 */
namespace DMSStammdatenNorvoVio.Data
{
    /// <summary>
    /// Represents a Data Contract.
    /// </summary>
    public class ContractData
    {
        private string contractIdentifier;
        private string elementName;

        /// <summary>
        /// Creates a new instance of the type.
        /// </summary>
        public ContractData()
        {
            // The parameterless constructor sets both values to empty strings, so a fresh instance
            // never returns null until a null is assigned.
            contractIdentifier = string.Empty;
            elementName = string.Empty;
        }

        /// <summary>
        /// Creates a new instance of the type.
        /// </summary>
        /// <param name="identifier">The identifier of the data contract.</param>
        /// <param name="element">The name of the element that is added to the data contract.</param>
        public ContractData(string identifier, string element)
        {
            // The values are stored as given, so null arguments stay null.
            contractIdentifier = identifier;
            elementName = element;
        }

        /// <summary>
        /// Gets and sets the identifier of the data contract.
        /// </summary>
        public string ContractIdentifier
        {
            get { return contractIdentifier; }
            set { contractIdentifier = value; }
        }

        /// <summary>
        /// Gets and sets the element that is added to the data contract.
        /// </summary>
        public string ElementName
        {
            get { return elementName; }
            set { elementName = value; }
        }
    }
}

// Stand-in for the DMS configuration service (Torderel.PeldeRel.Shared.Saperion.Data): the DMS settings INI,
// read through DMS.Application.ReadString.
using TORDEREL.DMS.Saperion;
using Torderel.PeldeRel.Shared.Interfaces;

namespace Torderel.PeldeRel.Shared.Saperion.Data
{
    public interface IDmsConfigurationHandler
    {
        string GetConfigurationValue(string section, string key, string defaultValue);
    }

    [DmsService(typeof(IDmsConfigurationHandler))]
    public sealed class DmsConfigurationHandler : IDmsConfigurationHandler
    {
        public string GetConfigurationValue(string section, string key, string defaultValue)
        {
            return DMS.Application.ReadString(section, key, defaultValue);
        }
    }
}

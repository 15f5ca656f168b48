/*
 * Reads the selection lists of the association mask from the DMS database. Each statement names its columns after
 * the members of AssociationListItem; rows marked deleted (SYSINDEXSTATE 65000 and above) are left out.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Torderel.PeldeRel.Shared.Interfaces.Services;

namespace Torderel.PeldeRel.DocTrayPlugIn.Data
{
  /// <summary>
  /// Each Read method runs its own statement on a new connection and returns a new list on every
  /// call. The column aliases must match property names of AssociationListItem exactly, because
  /// Read looks the properties up by them.
  /// </summary>
  public class AssociationDataAccess
  {
    public IList<AssociationListItem> ReadClients()
    {
      return Read("SELECT MANDANT_ID AS ID, MANDANT_NR AS Number, MANDANT_BEZ AS Description FROM N_MANDANT WHERE SYSINDEXSTATE < 65000 ORDER BY MANDANT_NR");
    }

    public IList<AssociationListItem> ReadBereiche()
    {
      return Read("SELECT ARP_BEREICH_ID AS ID, ARP_BEREICH_BEZ_DMS AS Description_Dms FROM N_ARP_BEREICH WHERE SYSINDEXSTATE < 65000 ORDER BY ARP_BEREICH_BEZ_DMS");
    }

    public IList<AssociationListItem> ReadOrdner()
    {
      return Read("SELECT ARP_ORDNER_ID AS ID, ARP_ORDNER_BEZ AS Description FROM N_ARP_ORDNER WHERE SYSINDEXSTATE < 65000 ORDER BY ARP_ORDNER_BEZ");
    }

    public IList<AssociationListItem> ReadRegister()
    {
      return Read("SELECT ARP_REGISTER_ID AS ID, ARP_REGISTER_BEZ AS Description FROM N_ARP_REGISTER WHERE SYSINDEXSTATE < 65000 ORDER BY ARP_REGISTER_BEZ");
    }

    public IList<AssociationListItem> ReadDocumentStatus()
    {
      // ID and Description both take the status name, so the value stored for a chosen status is
      // its name, not a key.
      return Read("SELECT DOKU_STATUS_BEZ AS ID, DOKU_STATUS_BEZ AS Description FROM N_BO_DOKU_STATUS WHERE SYSINDEXSTATE < 65000 ORDER BY DOKU_STATUS_BEZ");
    }

    public IList<AssociationListItem> ReadPersons()
    {
      return Read("SELECT PERSON_ID AS ID, PERSON_KENNUMMER AS ShortID, PERSON_KURZNAME AS Description FROM N_BO_PERSON WHERE SYSINDEXSTATE < 65000 ORDER BY PERSON_KURZNAME");
    }

    public IList<AssociationListItem> ReadCoursesOfLectures()
    {
      // ID comes from LEHRGANG_SCHLUESSEL, while LEHRGANG_ID goes into ShortID, so selecting a
      // course by ID stores the key column.
      return Read("SELECT LEHRGANG_SCHLUESSEL AS ID, LEHRGANG_ID AS ShortID, LEHRGANG_JAHR AS Year, LEHRGANG_KURZNAME AS Description FROM N_BO_LEHRGANG WHERE SYSINDEXSTATE < 65000 ORDER BY LEHRGANG_KURZNAME");
    }

    public IList<AssociationListItem> ReadPriorities()
    {
      // Sorted by ID rather than by name.
      return Read("SELECT PRIORITAET_ID AS ID, PRIORITAET_BEZ AS Description FROM N_BO_PRIORITAET WHERE SYSINDEXSTATE < 65000 ORDER BY PRIORITAET_ID");
    }

    public IList<AssociationListItem> ReadPlacesOfFindings()
    {
      return Read("SELECT FUNDSTELLE_ID AS ID, FUNDSTELLE_BEZ AS Description FROM N_BO_FUNDSTELLE WHERE SYSINDEXSTATE < 65000 ORDER BY FUNDSTELLE_BEZ");
    }

    public IList<AssociationListItem> ReadOccasions()
    {
      return Read("SELECT EREIGNIS_ID AS ID, EREIGNIS_KUERZEL AS Shortname, EREIGNIS_BEZ AS Description, EREIGNIS_JAHR AS Year, EREIGNIS_GREMIUM AS Committee, EREIGNIS_TYP AS Type FROM N_BO_EREIGNIS WHERE SYSINDEXSTATE < 65000 ORDER BY EREIGNIS_BEZ");
    }

    public IList<AssociationListItem> ReadReferenceNumbers()
    {
      // No column is aliased to ID here, so ID stays null for every reference number and
      // ReferenceNumber carries the key instead.
      return Read("SELECT AKTENZEICHEN AS ReferenceNumber, AZ_BEZEICHNUNG AS Description, AZ_BEREICHNR AS AreaNumber, AZ_BEREICH AS Area, AZ_ZUSATZ AS AdditionalInformation, AZ_JAHR AS Year FROM N_BO_AKTENZEICHEN WHERE SYSINDEXSTATE < 65000 ORDER BY AKTENZEICHEN");
    }

    public IList<AssociationListItem> ReadDmsUsers()
    {
      // Only ID and Longname are filled; Longname is what the mask shows for authors, the
      // completing user and the users to notice.
      return Read("SELECT BENUTZER_ID AS ID, BENUTZER_LANGNAME AS Longname FROM N_BENUTZER WHERE SYSINDEXSTATE < 65000 ORDER BY BENUTZER_LANGNAME");
    }

    public IList<AssociationListItem> ReadTopicRules()
    {
      return Read("SELECT BETREFF_KNIGGE_ID AS ID, BETREFF_KNIGGE_BEZ AS Description FROM N_BO_BETREFF_KNIGGE WHERE SYSINDEXSTATE < 65000 ORDER BY BETREFF_KNIGGE_BEZ");
    }

    /// <summary>
    /// Runs the statement and copies each column into the member of the same name
    /// </summary>
    private static IList<AssociationListItem> Read(string statement)
    {
      // A query with no rows yields an empty list, never null.
      List<AssociationListItem> items = new List<AssociationListItem>();
      // The connection, command and reader are disposed once all rows are copied, and also when a
      // row throws.
      using (SqlConnection connection = DmsDatabase.Open())
      using (SqlCommand command = new SqlCommand(statement, connection))
      using (SqlDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
        {
          AssociationListItem item = new AssociationListItem();
          // Members that the statement does not name keep their default of null.
          for (int i = 0; i < reader.FieldCount; i++)
          {
            // GetProperty is case-sensitive and returns null for an alias that matches no public
            // property, so SetValue then throws NullReferenceException. DBNull becomes null. Any
            // other value goes through Convert.ToString with the current culture, so a numeric ID
            // 12 is stored as "12".
            typeof(AssociationListItem).GetProperty(reader.GetName(i)).SetValue(item, reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i)));
          }
          items.Add(item);
        }
      }
      return items;
    }
  }
}

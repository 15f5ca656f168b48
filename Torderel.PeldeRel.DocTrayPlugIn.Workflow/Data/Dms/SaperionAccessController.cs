/*
 * The plug-in's link to the DMS. The login starts when the controller is created: it opens the DMS database and
 * reads the long name of the current user; callers wait for it before they archive. Documents are added to the
 * DMS with their files and index fields, and a document number is looked up by the document's unique id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using TORDEREL.DMS.Saperion;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.Interface;
using Torderel.Framework.Messages;
using Torderel.PeldeRel.Shared.Interfaces.Services;

namespace Torderel.PeldeRel.DocTrayPlugIn.Data.Dms
{
  public class SaperionAccessController
  {
    private static readonly string TraceCategory = typeof(SaperionAccessController).Namespace;

    /// <summary>
    /// The running or finished login; its result is the user's long name
    /// </summary>
    private readonly Task<string> _login;

    public SaperionAccessController()
    {
      _login = Task.Run(() => LogIn());
    }

    /// <summary>
    /// Waits for the DMS login
    /// </summary>
    /// <returns>true when the login succeeded; otherwise the error is shown if asked for</returns>
    public bool WaitForLogInAndShowMessage(IMessageManager messageManager, object owner, bool showMessage)
    {
      try
      {
        _login.Wait();
        return true;
      }
      catch (AggregateException ex)
      {
        Tracer.Error(TraceCategory, ex.InnerException);
        if (showMessage)
        {
          ExceptionInfo.ShowException("DMS", ex.InnerException);
        }
        return false;
      }
    }

    /// <summary>
    /// Adds a document with its files and index fields to the DMS table
    /// </summary>
    public bool AddNewDocument(string database, string description, List<string> files, Dictionary<string, string> index)
    {
      string documentHandle = DmsDocuments.AddNewDocument(database, description, files, index);
      Tracer.Information(TraceCategory, "Document {0} added to {1} as {2}", description, database, documentHandle);
      return !string.IsNullOrEmpty(documentHandle);
    }

    public string ReadString(string section, string key, string defaultValue)
    {
      return DMS.Application.ReadString(section, key, defaultValue);
    }

    public string GetDocNrByUniqueDocId(string uniqueDocId, string database)
    {
      return DmsDocuments.GetDocumentNumberByUniqueDocId(database, uniqueDocId);
    }

    public string GetCurrentUserLangname()
    {
      return _login.Result;
    }

    private static string LogIn()
    {
      using (SqlConnection connection = DmsDatabase.Open())
      using (SqlCommand command = new SqlCommand("SELECT BENUTZER_LANGNAME FROM N_BENUTZER WHERE BENUTZER_ID = @user", connection))
      {
        command.Parameters.AddWithValue("@user", Environment.UserName);
        object longName = command.ExecuteScalar();
        return longName == null || longName is DBNull ? Environment.UserName : (string)longName;
      }
    }
  }
}

/*
 * Reads the fields of a mask definition XML document and collects, for whitelisted field names,
 * each field's name and default preset. ReadMaskInformation asks ConvertFields for the fields and
 * copies them into a new model. ConvertFields selects every fName under a NewFeld child of the
 * root. ConvertField then reads the name and looks up the preset in the UFeldDefault element that
 * follows that NewFeld. All XPath queries share one namespace manager in which the prefix x is
 * bound to the root's default namespace, and standard presets known to the system come back as
 * empty strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Torderel.PeldeRel.Shared.Interfaces.Recorder;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation
{
    public class SaperionMaskDefinitionHandler
    {
        #region Fields
        private const string FieldWhiteList = "ERLEDIGUNG_BEZ";
        /// <summary>
        /// Every XPath step carries this prefix because unprefixed XPath names only match elements
        /// without a namespace, while the mask elements sit in the root's default namespace.
        /// </summary>
        private const string SaperionNamespace = "x"; //required for XML
        private XmlNamespaceManager _namespaceManager;
        private XmlDocument _xmlDocument;
        #endregion

        #region Ctor
        /// <summary>
        /// A null document is accepted: the XmlDocument property then substitutes an empty
        /// document, and reading yields no fields.
        /// </summary>
        public SaperionMaskDefinitionHandler(XmlDocument saperionXmlDocument)
        {
            // set xml document
            _xmlDocument = saperionXmlDocument;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Returns a new model holding the accepted fields in document order, or an empty model
        /// when the document has no root or no field passes the whitelist.
        /// </summary>
        public PeldeRelMaskModel ReadMaskInformation()
        {
            PeldeRelMaskModel model = new PeldeRelMaskModel();
            foreach (Field field in this.ConvertFields())
            {
                model.FieldCollection.AddField(field);
            }
            return model;
        }
        #endregion Interface

        #region Private

        // private methods

        IList<Field> ConvertFields()
        {
            IList<Field> fieldList = new List<Field>();

            using (IRecorderScope scope =
                DmsRecorder.RecordScope(Reasons.DebuggingInformation,
                        OpCodes.SaperionMaskSerialization.GetFixedPresetFromField, "Entering method"))
            {
                try
                {
                    // The path x:NewFeld/x:fName is relative to the root, so only NewFeld elements
                    // that are direct children of the root are searched.
                    string path = BuildPathForAllFields();
                    XmlElement rootElement = XmlDocument.DocumentElement;

                    if (!String.IsNullOrEmpty(path) && rootElement != null)
                    {
                        scope.RecordInformation("XML-Path is {0} - XML-Element exists", path);

                        // Binds the prefix to the value of the root's xmlns attribute; when the
                        // root has no such attribute, this line throws, and the catch records and
                        // rethrows the exception.
                        NamespaceManager.AddNamespace(SaperionNamespace, rootElement.Attributes["xmlns"].Value);
                        XmlNodeList nodeList = rootElement.SelectNodes(path, NamespaceManager);
                        if (nodeList != null)
                        {
                            scope.RecordInformation("Iterating over the nodelist - nodes found: {0}", nodeList.Count);
                            foreach (XmlNode xmlNode in nodeList)
                            {
                                // A field passes only when its fName text equals the constant.
                                if (FieldWhiteList == xmlNode.InnerText)
                                {
                                    // Passes the enclosing NewFeld element, because ConvertField
                                    // reads fName as a child of the node it is given.
                                    Field field = ConvertField(xmlNode.ParentNode);
                                    // Drops fields with an empty name and fields the list already
                                    // contains under Field's equality.
                                    if (field != null && !String.IsNullOrEmpty(field.FieldName) && !fieldList.Contains(field))
                                    {
                                        fieldList.Add(field);
                                    }
                                }
                            }
                        }
                        else
                        {
                            scope.RecordInformation("XML Nodelist is <NULL>");
                        }
                    }
                } //try
                catch (Exception ex)
                {
                    // Failures are recorded and then rethrown unchanged, so the caller still
                    // receives the original exception.
                    DmsRecorder.RecordError(OpCodes.SaperionMaskSerialization.ConvertFields, ex);
                    throw;
                } //catch
                // Only reached on success; when an exception occurs, the scope ends without a
                // return value.
                scope.SetScopeReturnValue(fieldList);
            }

            return fieldList;
        }

        /// <summary>
        /// Returns null only for a null node; otherwise it returns a Field whose name may be empty,
        /// which ConvertFields filters out.
        /// </summary>
        private Field ConvertField(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            Field field = new Field();

            field.FieldName = ReadNameFromField(node);
            // The preset is found by searching the whole document again for an fName with this
            // text, not through node, so when a name repeats, the first NewFeld in document order
            // supplies the preset.
            field.DefaultPreset = ReadDefaultPresetFromField(field.FieldName);
            
            return field;
        }

        /// <summary>
        /// Returns an empty string when the root or the name is missing, when no UFeldDefault
        /// element directly follows the NewFeld, or when the value is a standard preset.
        /// </summary>
        private string ReadDefaultPresetFromField(string field)
        {
            string defaultPreset = string.Empty;
            XmlElement rootElement = XmlDocument.DocumentElement;
            using (IRecorderScope scope =
                DmsRecorder.RecordScope(Reasons.DebuggingInformation,
                        OpCodes.SaperionMaskSerialization.ReadDefaultPresetFromField, "Fieldname is '{0}'", field))
            {
                try
                {
                    if (rootElement == null || String.IsNullOrEmpty(field))
                    {
                        scope.RecordInformation("XML element is {0} and field is {1} - exiting", rootElement != null ? "NOT <NULL>" : "<NULL>", String.IsNullOrEmpty(field) ? "<NULL>" : "NOT <NULL> or EMPTY");
                        return defaultPreset;
                    }

                    NamespaceManager.AddNamespace(SaperionNamespace, rootElement.Attributes["xmlns"].Value);
                    string path =  BuildPathForSaperionField(field);
                    if (!string.IsNullOrEmpty(path))
                    {
                        scope.RecordInformation("XML Path is {0}", path);

                        // Takes the first fName whose text equals the name; when nothing matches,
                        // fNameNode is null and the null-conditional chain below yields null.
                        XmlNode fNameNode = rootElement.SelectSingleNode(path, NamespaceManager);
                        
                        // The preset lives in the node right after the NewFeld, not inside it, so
                        // any other node placed between the two means no preset is found.
                        XmlNode siblingNode = fNameNode?.ParentNode?.NextSibling;
                        if (siblingNode != null)
                        {
                            if (siblingNode.Name == "UFeldDefault")
                            {
                                // The parser has already resolved real entity references, so this
                                // only rewrites text that still reads &quot; after parsing, such
                                // as &amp;quot; in the file.
                                defaultPreset = siblingNode.InnerText.Replace("&quot;", "\"");
                            }
                            else
                            {
                                scope.RecordInformation("NO sibling node found containing the preset!");
                            }

                            // A value matching a standard preset is replaced by an empty string;
                            // the out flag is not used here.
                            if (defaultPreset != string.Empty)
                            {
                                defaultPreset = CheckForDmsStandardPreset(defaultPreset, out var isDmsStandardPreset);
                            }
                        }
                        else
                        {
                            scope.RecordInformation("One of the required nodes (current, parent, sibling) is <NULL> - EXITING");
                        }
                    }
                } //try
                catch (Exception ex)
                {
                    DmsRecorder.RecordError(OpCodes.SaperionMaskSerialization.GetFixedPresetFromField, ex);
                    throw;
                } //catch
                scope.SetScopeReturnValue(defaultPreset);
            }
            return defaultPreset;
        }

        /// <summary>
        /// Removes the spaces from the preset, ignores case, and compares it to eight fixed
        /// expressions. A match returns an empty string and sets the flag; anything else comes back
        /// unchanged. Example: a preset written with spaces around &lt;&gt; and ? matches once
        /// those spaces are removed. Tabs and line breaks are not removed, so they prevent a match.
        /// </summary>
        private string CheckForDmsStandardPreset(string defaultPreset, out bool isDmsStandardPreset)
        {
            string[] defaultPresets = {
                @"IF@ERLEDIGUNG_BEZ<>""""?@ERLEDIGUNG_BEZ:IFEXISTAUFTRAG_AJ_NR?@AUFTRAG_AJ_NR@AUFTRAG_VERANTW:@MANDANT_BEZ@MANDANT_VERANTW",
                @"IF@ERLEDIGUNG_BEZ<>""""?@ERLEDIGUNG_BEZ:IFEXISTAUFTRAG_BEZ?@AUFTRAG_BEZ@AUFTRAG_VERANTW:@MANDANT_NR@MANDANT_VERANTW",
                @"IF@ERLEDIGUNG_BEZ<>""""?@ERLEDIGUNG_BEZ:IFEXISTAUFTRAG_BEZ?@AUFTRAG_BEZ@AUFTRAG_VERANTW:@MANDANT_BEZ@MANDANT_VERANTW",
                @"IF@ERLEDIGUNG_BEZ<>""""?@ERLEDIGUNG_BEZ:IFEXISTAUFTRAG_AJ_NR?@AUFTRAG_AJ_NR@AUFTRAG_VERANTW:@MANDANT_NR@MANDANT_VERANTW",
                @"IFEXISTAUFTRAG_AJ_NR?@AUFTRAG_AJ_NR@AUFTRAG_VERANTW:@MANDANT_BEZ@MANDANT_VERANTW",
                @"IFEXISTAUFTRAG_BEZ?@AUFTRAG_BEZ@AUFTRAG_VERANTW:@MANDANT_NR@MANDANT_VERANTW",
                @"IFEXISTAUFTRAG_BEZ?@AUFTRAG_BEZ@AUFTRAG_VERANTW:@MANDANT_BEZ@MANDANT_VERANTW",
                @"IFEXISTAUFTRAG_AJ_NR?@AUFTRAG_AJ_NR@AUFTRAG_VERANTW:@MANDANT_NR@MANDANT_VERANTW"
            };
            isDmsStandardPreset = false;
            string result = defaultPreset;
            try
            {
                string defaultPresetWithoutWhitespace = defaultPreset.Replace(" ", string.Empty);
                foreach (string preset in defaultPresets)
                {
                    if (string.Equals(defaultPresetWithoutWhitespace, preset, StringComparison.OrdinalIgnoreCase))
                    {
                        isDmsStandardPreset = true;
                        result = string.Empty;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is recorded and the original preset is returned instead of throwing.
                DmsRecorder.RecordError(OpCodes.SaperionMaskSerialization.CheckForDmsStandardPreset, ex);
                result = defaultPreset;
            }
            return result;
        }

        /// <summary>
        /// Returns the text of the node's first child element named fName, or an empty string when
        /// the node or that child is missing.
        /// </summary>
        private string ReadNameFromField(XmlNode node)
        {
            string fieldName = string.Empty;
            using (IRecorderScope scope =
                DmsRecorder.RecordScope(Reasons.DebuggingInformation,
                        OpCodes.SaperionMaskSerialization.ReadDefaultPresetFromField, "Entering Method"))
            {
                try
                {
                    if (node != null)
                    {
                        XmlNode fNameNode = node["fName"];
                        if (fNameNode != null)
                        {
                            fieldName = fNameNode.InnerText;
                        }
                        else
                        {
                            scope.RecordInformation("Required Childnode is <NULL> - EXITING");
                        }
                    }
                    else
                    {
                        scope.RecordInformation("XML Node is <NULL> - EXITING");
                    }
                } //try
                catch (Exception ex)
                {
                    DmsRecorder.RecordError(OpCodes.SaperionMaskSerialization.ReadNameFromField, ex);
                    throw;
                } //catch
                scope.SetScopeReturnValue(fieldName);
            }
            return fieldName;
        }

        /// <summary>
        /// Builds x:NewFeld/x:fName[text()='name'] with the name inserted between single quotes as
        /// given; for example, ABC gives x:NewFeld/x:fName[text()='ABC']. An empty name gives an
        /// empty path, which the caller skips.
        /// </summary>
        string BuildPathForSaperionField(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return string.Empty;
            }
            StringBuilder path = new StringBuilder();
            path.Append(SaperionNamespace);
            path.Append(":");
            path.Append("NewFeld");
            path.Append("/");
            path.Append(SaperionNamespace);
            path.Append(":");
            path.Append("fName");
            path.Append($"[text()='{fieldName}']");

            return path.ToString();
        }

        /// <summary>
        /// The same path without a text filter, selecting every fName under a NewFeld child of the
        /// root.
        /// </summary>
        string BuildPathForAllFields()
        {
            StringBuilder path = new StringBuilder();
            path.Append(SaperionNamespace);
            path.Append(":");
            path.Append("NewFeld");
            path.Append("/");
            path.Append(SaperionNamespace);
            path.Append(":");
            path.Append("fName");

            return path.ToString();
        }

        /// <summary>
        /// Created once over the document's name table, so the prefix binding added by either
        /// reader stays in place for later queries.
        /// </summary>
        private XmlNamespaceManager NamespaceManager => _namespaceManager ?? (_namespaceManager = new XmlNamespaceManager(XmlDocument.NameTable));
        /// <summary>
        /// Falls back to a new empty document when none was given; its DocumentElement is null,
        /// which both readers treat as nothing to read.
        /// </summary>
        private XmlDocument XmlDocument => _xmlDocument ?? (_xmlDocument = new XmlDocument());
        #endregion Private
    }
}

/*
 * Checks which fields the mask definition handler keeps from a namespaced Maske document, and what
 * preset each field gets from the UFeldDefault element that follows its NewFeld.
 */
using System.Linq;
using System.Xml;
using Torderel.PeldeRel.Shared.Saperion.Presentation;
using Xunit;

namespace SaperionPresentation.Tests
{
    public class SaperionMaskDefinitionHandlerTests
    {
        private static PeldeRelMaskModel Read(string fields)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<Maske xmlns=\"urn:dms:mask-definition\">" + fields + "</Maske>");
            return new SaperionMaskDefinitionHandler(document).ReadMaskInformation();
        }

        [Fact]
        public void KeepsTheWhitelistedFieldWithItsPresetOnly()
        {
            PeldeRelMaskModel model = Read(
                "<NewFeld><fName>DOKU_DATUM</fName></NewFeld><UFeldDefault>@HEUTE</UFeldDefault>" +
                "<NewFeld><fName>ERLEDIGUNG_BEZ</fName></NewFeld><UFeldDefault>Zur Ablage &amp;quot;K&amp;quot;</UFeldDefault>" +
                "<NewFeld><fName>ERLEDIGUNG_BEZ</fName></NewFeld>");

            // Only one ERLEDIGUNG_BEZ field results: DOKU_DATUM is dropped and the repeated name
            // adds nothing. The escaped &quot; in the XML text is decoded to plain quotes.
            Field field = Assert.Single(model.FieldCollection);
            Assert.Equal("ERLEDIGUNG_BEZ", field.FieldName);
            Assert.Equal("Zur Ablage \"K\"", field.DefaultPreset);
        }

        [Fact]
        public void BlanksAStandardPresetWrittenWithSpacesAndOtherCase()
        {
            PeldeRelMaskModel model = Read(
                "<NewFeld><fName>ERLEDIGUNG_BEZ</fName></NewFeld>" +
                "<UFeldDefault>if exist AUFTRAG_BEZ ? @AUFTRAG_BEZ @AUFTRAG_VERANTW : @MANDANT_NR @MANDANT_VERANTW</UFeldDefault>");

            // This preset text is blanked to an empty string instead of being kept.
            Assert.Equal("", model.FieldCollection.Single().DefaultPreset);
        }
    }
}

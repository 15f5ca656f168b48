/*
 * Checks reading and deleting a serialized context stored under "DvApplicationContext" in a mask's
 * document values. A serialized container reads back, and a deleted one reads as null. Unreadable
 * XML or a non-mask object throws DmsPresentationException, while delete ignores a non-mask. Each
 * test resolves the service anew through the registry.
 */
using System.Collections.Generic;
using System.Xml;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Saperion.LowLevel.Api;
using Torderel.PeldeRel.Shared.Saperion.Presentation;
using Xunit;

namespace SaperionPresentation.Tests
{
    public class DmsContextContainerServiceTests
    {
        private static IDmsContextContainerService Service()
        {
            DmsServiceProvider.Register(typeof(DmsContextContainerService).Assembly, typeof(DmsServiceProvider).Assembly);
            return DmsServiceProvider.GetService<IDmsContextContainerService>();
        }

        private static Mask MaskWithContext(string storedText)
        {
            return new Mask(new Dictionary<string, string> { { "DvApplicationContext", storedText } });
        }

        [Fact]
        public void ReadsTheContextStoredOnTheMasksDocument()
        {
            ContextContainer stored = new ContextContainer();
            stored.Values["MANDANT_NR"] = "1000";
            IDmsContextContainerService service = Service();

            // Storing the serializer's own output shows that reading parses what serializing
            // writes.
            IContextContainer read = service.GetContextContainerBasedOnMask(MaskWithContext(new ContextContainerSerializer().Serialize(stored)));

            Assert.Equal("1000", read.Values["MANDANT_NR"]);
        }

        [Fact]
        public void ADeletedContextReadsAsNone()
        {
            IDmsContextContainerService service = Service();
            Mask mask = MaskWithContext("<ContextContainer />");

            // Even a well-formed empty container reads as null once deleted, not as an empty
            // container.
            service.DeleteContextContainerBasedOnMask(mask);

            Assert.Null(service.GetContextContainerBasedOnMask(mask));
        }

        [Fact]
        public void AnUnreadableContextIsWrappedWithItsCause()
        {
            // The root element is never closed, so parsing fails; the XmlException is kept as the
            // inner exception.
            DmsPresentationException exception = Assert.Throws<DmsPresentationException>(() => Service().GetContextContainerBasedOnMask(MaskWithContext("<ContextContainer>")));

            Assert.IsType<XmlException>(exception.InnerException);
        }

        [Fact]
        public void AnObjectThatIsNoMaskFailsToReadButIsIgnoredOnDelete()
        {
            IDmsContextContainerService service = Service();

            Assert.Throws<DmsPresentationException>(() => service.GetContextContainerBasedOnMask("no mask"));
            // Passes as long as this call does not throw.
            service.DeleteContextContainerBasedOnMask("no mask");
        }

        [Fact]
        public void AMaskWithoutDocumentFailsToRead()
        {
            // A null dictionary makes a mask without a document.
            Assert.Throws<DmsPresentationException>(() => Service().GetContextContainerBasedOnMask(new Mask(null)));
        }
    }
}

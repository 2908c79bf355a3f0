/*
 * Exercises PDF signing, encryption and update options, and custom metadata built from properties,
 * nested property lists and containers. Each test instance gets its own temporary folder, which
 * Dispose deletes together with its contents. NewSignature builds the signature whose appended
 * fields the Fields constant spells out. NewProperty and NewList create the metadata items that
 * the tests nest and remove.
 */
using System.Text;
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class PdfSecurityTests : IDisposable
    {
        /// <summary>
        /// Fields expects these bytes to appear after CertificateIssuer and CertificateSerialNumber
        /// as hex digits, two per byte.
        /// </summary>
        private static readonly byte[] s_issuer = { 0x30, 0x0A, 0x31 };
        private static readonly byte[] s_serial = { 0x01, 0xAB, 0xFF };

        // A small document to sign in place and through streams.
        private const string Document = "page 1\nhello world\n";

        // What signing appends for the signature of NewSignature.
        private const string Fields = "\nSignature\nPageIndex: 2\nCertificateIssuer: 300A31\nCertificateSerialNumber: 01ABFF\n";

        /// <summary>
        /// xUnit constructs the class once for each test, so each test writes into a folder of its
        /// own.
        /// </summary>
        private readonly string m_folder = Directory.CreateTempSubdirectory("pdfsecurity").FullName;

        public void Dispose()
        {
            // The recursive delete removes every file the test wrote.
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Page index 2 matches the PageIndex line in Fields; when withCertificate is false the
        /// signature gets no certificate, which signing refuses.
        /// </summary>
        private static CDigitalSignature NewSignature(bool withCertificate = true)
        {
            CDigitalSignature signature = new CDigitalSignature(IntPtr.Zero);
            signature.m_wgInstance.Create();
            signature.m_wgInstance.SetPageIndex(2);
            if (!withCertificate)
                return signature;
            using CDigitalCertificate certificate = new CDigitalCertificate(IntPtr.Zero);
            certificate.m_wgInstance.Create();
            certificate.m_wgInstance.SetIssuerData(s_issuer);
            certificate.m_wgInstance.SetSerialNumberData(s_serial);
            Assert.Equal(s_serial, certificate.m_wgInstance.GetSerialNumberData());
            signature.m_wgInstance.SetDigitalCertificate(certificate);
            return signature;
        }

        private static CPdfCustomMetadataProperty NewProperty(string name, string value)
        {
            CPdfCustomMetadataProperty property = new CPdfCustomMetadataProperty(IntPtr.Zero);
            property.m_wgInstance.Create(name, value);
            return property;
        }

        private static CPdfCustomMetadataPropertyList NewList()
        {
            CPdfCustomMetadataPropertyList list = new CPdfCustomMetadataPropertyList(IntPtr.Zero);
            list.m_wgInstance.Create();
            return list;
        }

        [Fact]
        public void SignatureFieldsAreAppendedAndCustomMetadataNests()
        {
            using CEncryptionOptions encryption = new CEncryptionOptions(IntPtr.Zero);
            encryption.m_wgInstance.Create(EncryptionAlgorithm.Aes256);
            Assert.Equal(EncryptionAlgorithm.Aes256, encryption.m_wgInstance.GetEncryptionLevel());
            using CPdfCompressionOptions compression = new CPdfCompressionOptions(new WGPdfCompressionOptions().Create(), true);
            using WGPdfUpdateParams update = new WGPdfUpdateParams();
            // The true argument reads back through GetEmbedSignatureFonts, and the compression
            // options come back as the same native object, compared by pointer; kept may be null,
            // hence the ?. operator.
            update.Create(true, compression);
            Assert.True(update.GetEmbedSignatureFonts());
            using (CPdfCompressionOptions kept = update.GetSignatureCompressionOptions())
                Assert.Equal(compression.GetPointer(), kept?.GetPointer());

            using CDigitalSignature signature = NewSignature();
            string input = Path.Combine(m_folder, "document.pdf"), output = Path.Combine(m_folder, "signed.pdf");
            using (CIDRS idrs = Engine.NewIdrs())
            using (CPage written = Pages.New(idrs, "hello world"))
            using (WGDocumentWriter writer = new WGDocumentWriter(IntPtr.Zero))
            {
                writer.Create(idrs);
                writer.Save(input, new[] { written });
            }
            // The output is expected to hold the saved page's text "hello world" and a newline,
            // followed by Fields.
            WGPdfOperation.ApplySignature(input, output, "", signature, null);
            Assert.Equal("hello world\n" + Fields, File.ReadAllText(output));
            // A missing input file raises CIDRSException.
            Assert.Throws<CIDRSException>(() => WGPdfOperation.ApplySignature(Path.Combine(m_folder, "none.txt"), output, "", signature, null));

            using CPdfCustomMetadataProperty title = NewProperty("title", "Report");
            using CPdfCustomMetadataProperty page = NewProperty("page", "1");
            using CPdfCustomMetadataPropertyList pages = NewList();
            using CPdfCustomMetadataPropertyList outer = NewList();
            pages.m_wgInstance.AddProperty(page);
            outer.m_wgInstance.AddProperty(title);
            outer.m_wgInstance.AddPropertyList(pages);
            // The namespace is set through a resource view over outer's pointer; the container
            // later reports it as that resource's namespace name.
            new WGPdfCustomMetadataResource(outer.GetPointer()).SetNamespace("ex", "http://example.com/ns/");
            using WGPdfCustomMetadataContainer container = new WGPdfCustomMetadataContainer();
            container.Create("Bag");
            container.Add(new CPdfCustomMetadataResource(outer.GetPointer()));

            // Only outer is added to the container; its nested list is reached through outer and
            // is not counted separately.
            Assert.Equal(1u, container.GetCount());
            CPdfCustomMetadataResource resource = container.GetAt(0);
            Assert.Equal(PdfCustomMetadataResourceType.PropertyList, resource.m_wgInstance.GetPdfCustomMetadataType());
            Assert.Equal("http://example.com/ns/", resource.m_wgInstance.GetNamespaceName());
            // The resource is read as a property list over the same pointer; its two items are
            // title and the pages list.
            WGPdfCustomMetadataPropertyList list = new WGPdfCustomMetadataPropertyList(resource.GetPointer());
            Assert.Equal(2u, list.GetCount());
            using CPdfCustomMetadataProperty first = list.GetAt(0);
            Assert.Equal("Report", first.m_wgInstance.GetPropertyValue());
            using CPdfCustomMetadataProperty second = list.GetAt(1);
            // The second item is fetched as a property but is the nested list, and a list view
            // over its pointer yields the "page" property.
            Assert.Equal(PdfCustomMetadataResourceType.PropertyList, new WGPdfCustomMetadataResource(second.GetPointer()).GetPdfCustomMetadataType());
            using CPdfCustomMetadataProperty nested = new WGPdfCustomMetadataPropertyList(second.GetPointer()).GetAt(0);
            Assert.Equal("page", nested.m_wgInstance.GetPropertyName());
        }

        [Fact]
        public void SigningInPlaceAndThroughStreamsAppendsTheFields()
        {
            using CDigitalSignature signature = NewSignature();
            string path = Path.Combine(m_folder, "document.txt");
            File.WriteAllText(path, Document);
            // Signing in place rewrites the file so that Fields follows the original text.
            WGPdfOperation.ApplySignature(path, "", signature, null);
            Assert.Equal(Document + Fields, File.ReadAllText(path));

            using MemoryStream input = new MemoryStream();
            input.Write(Encoding.UTF8.GetBytes(Document));
            using MemoryStream output = new MemoryStream();
            // The input's Position is at its end after Write, yet the output holds the whole
            // document followed by Fields.
            WGPdfOperation.ApplySignature(input, output, "", signature, null);
            Assert.Equal(Document + Fields, Encoding.UTF8.GetString(output.ToArray()));

            // The stream-to-stream call left the input unchanged; Position is reset before signing
            // in place, after which the input holds the document plus Fields once.
            input.Position = 0;
            WGPdfOperation.ApplySignature(input, "", signature, null);
            Assert.Equal(Document + Fields, Encoding.UTF8.GetString(input.ToArray()));

            using CDigitalSignature noCertificate = NewSignature(false);
            // Signing with a signature that has no certificate throws.
            Assert.Throws<CIDRSException>(() => WGPdfOperation.ApplySignature(path, "", noCertificate, null));
        }

        [Fact]
        public void MetadataListsRemoveItemsAndRefuseWrongOnes()
        {
            using CPdfCustomMetadataProperty a = NewProperty("a", "1");
            using CPdfCustomMetadataProperty b = NewProperty("b", "2");
            using CPdfCustomMetadataPropertyList list = NewList();
            list.m_wgInstance.AddProperty(a);
            list.m_wgInstance.AddProperty(b);
            // Removing index 0 shifts b to index 0 and leaves one item, so index 1 throws.
            list.m_wgInstance.RemoveAt(0);
            using (CPdfCustomMetadataProperty left = list.m_wgInstance.GetAt(0))
                Assert.Equal("b", left.m_wgInstance.GetPropertyName());
            Assert.Throws<CIDRSException>(() => list.m_wgInstance.GetAt(1));
            // A property's pointer viewed as a list is refused by AddPropertyList.
            Assert.Throws<CIDRSException>(() => list.m_wgInstance.AddPropertyList(new CPdfCustomMetadataPropertyList(a.GetPointer())));

            using WGPdfCustomMetadataContainer container = new WGPdfCustomMetadataContainer();
            container.Create("Seq");
            // The array overload adds both resources, a property and a list, in one call.
            container.Add(new[] { new CPdfCustomMetadataResource(a.GetPointer()), new CPdfCustomMetadataResource(list.GetPointer()) });
            Assert.Equal(2u, container.GetCount());
            container.RemoveAll();
            Assert.Equal(0u, container.GetCount());
            // RemoveAt on an emptied container throws.
            Assert.Throws<CIDRSException>(() => container.RemoveAt(0));
        }
    }
}

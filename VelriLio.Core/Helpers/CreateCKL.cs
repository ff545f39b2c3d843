using System.Xml.Linq;
using System.Xml.Xsl;

namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Produces CKL checklists from STIG XCCDF benchmarks in the STIG library, through the XSLT
    /// that VelriLio.Core ships as an embedded resource.
    /// </summary>
    public class CreateCKL
    {
        private const string XsltResourceName = "VelriLio.Core.Resources.Xslt.STIGtoCKL.xslt";

        /// <summary>
        /// Loads and compiles the XCCDF-to-CKL transform.
        /// </summary>
        public static XslCompiledTransform cklXSLT()
        {
            using var stream = typeof(CreateCKL).Assembly.GetManifestResourceStream(XsltResourceName)
                ?? throw new FileNotFoundException($"The resource '{XsltResourceName}' could not be found.");
            using var reader = SafeXml.CreateReader(stream);
            var xslt = new XslCompiledTransform();
            xslt.Load(reader);
            return xslt;
        }

        /// <summary>
        /// A CKL holding one iSTIG for the named library file, or null when the file is missing
        /// or holds no benchmark rules.
        /// </summary>
        public XDocument? TransformCKLXDOC(string stigFileName, XslCompiledTransform xslt, string classification)
        {
            var path = Path.Combine(filePathFunctions.stiglibPath(), stigFileName);
            if (!File.Exists(path)) return null;

            var args = new XsltArgumentList();
            args.AddParam("classification", "", classification ?? "");
            args.AddParam("filename", "", Path.GetFileName(stigFileName));
            args.AddParam("uuid", "", Guid.NewGuid().ToString());

            var doc = new XDocument();
            using (var stream = File.OpenRead(path))
            using (var input = SafeXml.CreateReader(stream))
            using (var output = doc.CreateWriter())
            {
                xslt.Transform(input, args, output);
            }

            return doc.Root?.Element("STIGS")?.Element("iSTIG")?.Element("VULN") == null ? null : doc;
        }

        /// <summary>
        /// A CKL holding one iSTIG per named library file, in the order given; the ASSET comes
        /// from the first. Null when any of the files cannot be transformed.
        /// </summary>
        public XDocument? TransformMultipleCKLXDOC(List<string> stigFileNames, XslCompiledTransform xslt, string classification = "UNCLASSIFIED")
        {
            XDocument? result = null;
            foreach (var stigFileName in stigFileNames)
            {
                var doc = TransformCKLXDOC(stigFileName, xslt, classification);
                if (doc == null) return null;

                if (result == null)
                    result = doc;
                else
                    result.Root!.Element("STIGS")!.Add(doc.Root!.Element("STIGS")!.Elements("iSTIG"));
            }
            return result;
        }
    }
}

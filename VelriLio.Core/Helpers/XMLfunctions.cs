/*
 * Loads XML from embedded resources or from disk through reader settings from SafeXml, and saves
 * XML as tab-indented UTF-8 without a BOM. loadXDOC sends .ckl files through a byte-level path
 * that strips a leading UTF-8 BOM and repairs misdecoded punctuation before parsing. Other files
 * go straight to SafeXml.LoadXDocument. In both cases the listed I/O and XML errors come back
 * inside the result instead of being thrown.
 */
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace VelriLio.Core.Helpers
{
    public class XMLfunctions
    {
        public static async Task<XDocument> GetEmbeddedXMLDocument(string docName)
        {
            // Both assemblies are searched in order, and in each the prefixed resource name is
            // tried before the bare docName; the first stream found is used.
            var asm = new[] { typeof(XMLfunctions).Assembly, typeof(SafeXml).Assembly };
            Stream? stream = null;
            XmlReader? r = null;

            try
            {
                string resourceName = "VelriLio.Core.Resources.DataFiles." + docName;
                foreach (var a in asm)
                {
                    stream = a.GetManifestResourceStream(resourceName) ?? a.GetManifestResourceStream(docName);
                    if (stream != null) break;
                }
                if (stream == null)
                    throw new FileNotFoundException($"The resource '{docName}' could not be found.");

                var settings = SafeXml.CreateSafeReaderSettings();
                r = XmlReader.Create(stream, settings);

                // The load is awaited inside try, so the finally block disposes the stream and
                // reader only after parsing has finished.
                return await Task.Run(() => XDocument.Load(r));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                stream?.Dispose();
                r?.Dispose();
            }
        }

        public class XDocumentResult
        {
            public XDocument XDocument { get; set; }
            public Exception? Exception { get; set; }
        }
        public static async Task<XDocumentResult> loadXDOC(string fitem)
        {
            // A null or empty path returns a result whose XDocument and Exception are both null.
            if (string.IsNullOrEmpty(fitem))
                return new XDocumentResult() { XDocument = null, Exception = null };

            // Lower-casing sends ".CKL" down the same branch as ".ckl".
            string extension = Path.GetExtension(fitem).ToLower();
            XDocument xdoc = null;

            // Only .ckl files get BOM detection and text repair; any other extension, or none, is
            // loaded by path through SafeXml.LoadXDocument.
            if (extension == ".ckl")
            {
                try
                {
                    byte[] fileBytes = File.ReadAllBytes(fitem);
                    string content;
                    if (detectBOM(fileBytes))
                    {
                        // Decoding skips the three BOM bytes. The repaired text is parsed from memory;
                        // the file on disk is left as it is.
                        content = new UTF8Encoding(true).GetString(fileBytes, 3, fileBytes.Length - 3);
                        // correctBOM runs only when the file began with a BOM; files without one
                        // are decoded as they are, with no punctuation repair.
                        content = correctBOM(content);
                    }
                    else
                    {
                        content = new UTF8Encoding(false).GetString(fileBytes);
                    }

                    xdoc = SafeXml.ParseXDocument(content);
                    return new XDocumentResult() { XDocument = xdoc, Exception = null };
                }
                catch (Exception ex) when (ex is XmlException
                            || ex is ArgumentNullException
                            || ex is SecurityException
                            || ex is FileNotFoundException
                            || ex is IOException)
                {
                    // Only the listed exception types become a result; any other exception escapes
                    // to the caller.
                    return new XDocumentResult() { XDocument = null, Exception = ex };
                }
            }
            else
            {
                try
                {
                    xdoc = SafeXml.LoadXDocument(fitem);
                    return new XDocumentResult() { XDocument = xdoc, Exception = null };
                }
                catch (Exception ex) when (ex is XmlException
                            || ex is ArgumentNullException
                            || ex is SecurityException
                            || ex is FileNotFoundException
                            || ex is IOException)
                {
                    return new XDocumentResult() { XDocument = null, Exception = ex };
                }
            }
        }

        /// <summary>
        /// XmlWriter.Create with a path creates or overwrites the file, and disposing the writer at
        /// the end of the method flushes it.
        /// </summary>
        public static void SaveUtf8NoBom(XDocument doc, string path)
        {
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "\t",
                Encoding = new UTF8Encoding(false), // no BOM
                NewLineChars = "\r\n",              // CRLF everywhere
                NewLineHandling = NewLineHandling.Replace
            };

            using var xw = XmlWriter.Create(path, settings);
            doc.Save(xw);
        }

        /// <summary>
        /// Trims U+FEFF and U+200B only at the start of the text, then removes C0 control
        /// characters other than tab, LF and CR, then replaces fixed misdecoded sequences with
        /// single characters.
        /// </summary>
        static string correctBOM(string content)
        {
            // Remove all BOM characters, including multiple BOMs
            content = content.TrimStart('\uFEFF', '\u200B');

            // Remove control characters 0x00–0x1F except tab(0x09), LF(0x0A), CR(0x0D)
            content = System.Text.RegularExpressions.Regex.Replace(content, @"[\x00-\x08\x0B\x0C\x0E-\x1F]", "");

            // STEP 1: Fix the right double quote mojibake pattern
            content = content.Replace("â€\u009D", "”");

            // STEP 2: Fix common UTF-8 mojibake patterns
            content = content.Replace("â€œ", "“"); // Left double quote
            content = content.Replace("â€“", "–");  // En dash
            content = content.Replace("â€”", "—");  // Em dash
            content = content.Replace("â€˜", "‘"); // Left single quote
            content = content.Replace("â€™", "’"); // Right single quote
            content = content.Replace("â€¦", "…"); // Ellipsis
            content = content.Replace("Â\u00A0", " "); // Non-breaking space

            return content;
        }

        static bool detectBOM(byte[] fileBytes)
        {
            // Check for BOM bytes: EF BB BF
            byte[] utf8BOM = new byte[] { 0xEF, 0xBB, 0xBF };
            // Take(3) yields fewer elements for files under three bytes, so SequenceEqual is false
            // and such files count as having no BOM.
            return fileBytes.Take(3).SequenceEqual(utf8BOM);
        }
    }
}

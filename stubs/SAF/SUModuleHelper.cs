// Stand-in for Siemens' SAF module helper (Siemens.SAF.Utilities): reads a module's
// Authenticode signature from its PE certificate table and checks its certificates.
using System;
using System.IO;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Siemens.SAF.Utilities
{
    public class SUModuleHelper
    {
        /// <summary>
        /// WIN_CERTIFICATE type of a PKCS#7 SignedData (Authenticode) entry.
        /// </summary>
        private const ushort WinCertTypePkcsSignedData = 2;

        /// <summary>
        /// True only when the module carries a signature whose certificates hold one of the accepted subject key identifiers.
        /// </summary>
        public bool CheckModuleHasValidAndAcceptedSignature(string modulePath, string[] acceptedSubjectKeyIdentifiers)
        {
            byte[] signature = ReadAuthenticodeSignature(modulePath);
            if (signature == null || acceptedSubjectKeyIdentifiers == null)
            {
                return false;
            }

            try
            {
                var signedCms = new SignedCms();
                signedCms.Decode(signature);
                signedCms.CheckSignature(true);
                return signedCms.Certificates.Cast<X509Certificate2>()
                    .SelectMany(certificate => certificate.Extensions.OfType<X509SubjectKeyIdentifierExtension>())
                    .Any(extension => acceptedSubjectKeyIdentifiers.Contains(extension.SubjectKeyIdentifier, StringComparer.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The PKCS#7 data of the module's certificate table, or null where it has none.
        /// </summary>
        private static byte[] ReadAuthenticodeSignature(string modulePath)
        {
            try
            {
                byte[] module = File.ReadAllBytes(modulePath);
                using (var peReader = new PEReader(new MemoryStream(module)))
                {
                    // The certificate table's address is a file offset to a WIN_CERTIFICATE: length, revision, type, data.
                    DirectoryEntry table = peReader.PEHeaders.PEHeader.CertificateTableDirectory;
                    int offset = table.RelativeVirtualAddress;
                    if (table.Size < 8 || offset <= 0 || offset + table.Size > module.Length)
                    {
                        return null;
                    }
                    int length = BitConverter.ToInt32(module, offset);
                    if (BitConverter.ToUInt16(module, offset + 6) != WinCertTypePkcsSignedData || length <= 8 || length > table.Size)
                    {
                        return null;
                    }
                    return module.AsSpan(offset + 8, length - 8).ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

// Stand-in for the maker's certificate validator, which can't be had here. It checks the file's
// enveloped XML signature against the key in its own KeyInfo; the maker's certificate chain can't
// be checked here, so any key that signed the file passes.
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Evritra.CertificateValidation
{
    public enum TrustStatus
    {
        Pass = 0,
        FileNotFound,
        NotSigned,
        Fail
    }

    public class XMLFileValidator
    {
        public TrustStatus GetTrustStatus(string path)
        {
            if (!File.Exists(path))
                return TrustStatus.FileNotFound;
            try
            {
                XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
                using (FileStream stream = File.OpenRead(path))
                {
                    doc.Load(stream);
                }
                XmlNodeList signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
                if (signatures.Count != 1)
                    return TrustStatus.NotSigned;
                SignedXml signedXml = new SignedXml(doc);
                signedXml.LoadXml((XmlElement)signatures[0]);
                // Only a signature over the whole document vouches for all of it.
                foreach (Reference reference in signedXml.SignedInfo.References)
                {
                    if (reference.Uri != string.Empty)
                        return TrustStatus.Fail;
                }
                return signedXml.CheckSignature() ? TrustStatus.Pass : TrustStatus.Fail;
            }
            catch (System.Exception)
            {
                return TrustStatus.Fail;
            }
        }
    }
}

/*
 * Merges PDF byte arrays: each input is opened with PdfSharp, its pages are copied into one new
 * document in list order, and that document is saved to a byte array.
 */
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace RENRAVO.Infra.Pdf
{
    /// <summary>
    /// Joins several PDF documents into one, the pages of each in the order given.
    /// </summary>
    public class PdfMerger
    {
        public byte[] Merge(List<byte[]> pdfs)
        {
            using (var resultado = new PdfDocument())
            {
                foreach (var pdf in pdfs)
                {
                    // Import mode is what lets AddPage copy this document's pages into resultado.
                    using (var documento = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import))
                    {
                        foreach (PdfPage pagina in documento.Pages)
                        {
                            resultado.AddPage(pagina);
                        }
                    }
                }
                using (var stream = new MemoryStream())
                {
                    // Pages can only be saved before resultado is disposed.
                    resultado.Save(stream);
                    return stream.ToArray();
                }
            }
        }
    }
}

// Replacement for the unserved SelectPdf package: HtmlToPdf / PdfDocument, converting through iTextSharp.LGPLv2.Core's HTML parser.
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

namespace SelectPdf;

public class HtmlToPdf
{
    /// <summary>
    /// Lays the HTML out on A4 pages and returns the finished PDF.
    /// </summary>
    public PdfDocument ConvertHtmlString(string htmlString)
    {
        var output = new MemoryStream();
        var document = new Document(PageSize.A4);
        PdfWriter.GetInstance(document, output);
        document.Open();
        var worker = new HtmlWorker(document);
        worker.Parse(new StringReader(htmlString));
        document.Close();
        return new PdfDocument(output.ToArray());
    }
}

public class PdfDocument
{
    private byte[] content;

    public PdfDocument(byte[] content)
    {
        this.content = content;
    }

    public void Save(string fileName)
    {
        File.WriteAllBytes(fileName, content);
    }

    public void Close()
    {
        content = null;
    }
}

// Stand-in for the WebView2 control, which needs the Windows-only browser runtime; built off Windows,
// CalnoZo compiles it in place of the real one. It paints the current document's text, tags stripped,
// so a person sees which page is shown, scaled by the zoom factor.
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms;

public class WebView2 : Control
{
    private double zoom = 1.0;

    public WebView2()
    {
        DoubleBuffered = true;
        ResizeRedraw = true;
        ForeColor = Color.Gainsboro;
    }

    public Color DefaultBackgroundColor { get => BackColor; set => BackColor = value; }
    public double ZoomFactor { get => zoom; set { zoom = value; Invalidate(); } }
    public CoreWebView2? CoreWebView2 { get; private set; }

    public Task EnsureCoreWebView2Async(CoreWebView2Environment environment)
    {
        CoreWebView2 ??= new CoreWebView2(Invalidate);
        return Task.CompletedTask;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (CoreWebView2 == null) return;
        var text = Regex.Replace(CoreWebView2.Document, "<title>.*?</title>|<[^>]*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        text = WebUtility.HtmlDecode(Regex.Replace(text, @"\s+", " ").Trim());
        using var font = new Font(Font.FontFamily, (float)(11 * zoom));
        TextRenderer.DrawText(e.Graphics, text, font, ClientRectangle, ForeColor,
            TextFormatFlags.WordBreak | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
}

/*
 * Draws a borderless startup window entirely in OnPaint, with one 16 ms WinForms timer driving the
 * animation. The constructor loads an embedded logo, clips the window to a rounded rectangle and
 * starts the timer. Each timer tick advances the animation clock, rotates the tip, eases the
 * displayed progress toward its target and then repaints. Callers change the text and the progress
 * through SetStatus, and a null progress switches the bar to a sweeping indicator.
 */
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CalnoZo;

internal class SplashForm : Form
{
    /// <summary>
    /// One tip is picked at random on construction and again every 300 timer ticks.
    /// </summary>
    private static readonly string[] tips =
    {
        "Tipp: Mit Strg+K wechselst du blitzschnell zwischen Servern und Kanälen.",
        "Tipp: Rechtsklick auf Kanäle, Nachrichten und Mitglieder öffnet ein Menü.",
        "Tipp: Mit @ erwähnst du Personen in einer Nachricht.",
        "Tipp: Im Sprachkanal kannst du deinen Bildschirm teilen.",
        "Tipp: Mit Zenmedex Plus bekommst du GIF-Profilbilder und ein Banner."
    };

    private static readonly Font fStatus = new("Segoe UI Semibold", 12.5f);
    private static readonly Font fSub = new("Segoe UI", 9.5f);
    private static readonly Font fTip = new("Segoe UI", 9f);
    private static readonly Font fVer = new("Segoe UI", 8f);

    [DllImport("user32.dll")] private static extern bool ReleaseCapture();
    [DllImport("user32.dll")] private static extern nint SendMessage(nint h, int msg, nint w, nint l);

    private string status = "";
    private string sub = "";
    /// <summary>
    /// Null means indeterminate, so the bar sweeps instead of filling; otherwise the value lies
    /// between 0 and 100 because SetStatus clamps it.
    /// </summary>
    private float? target;
    /// <summary>
    /// The percentage actually drawn, which trails target by easing toward it.
    /// </summary>
    private float shown;
    private readonly System.Windows.Forms.Timer anim = new() { Interval = 16 };
    /// <summary>
    /// Animation clock in seconds, which assumes each tick takes 16 ms; it drives the logo pulse
    /// and the sweep.
    /// </summary>
    private float t;
    private string tip;
    private int tipTick;
    private Bitmap? logo;

    public SplashForm()
    {
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(340, 420);
        BackColor = Color.FromArgb(10, 10, 10);
        DoubleBuffered = true;
        Text = "CalnoZo";
        try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

        try
        {
            using var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("logo-full.png");
            // If the resource is missing or fails to load, logo stays null and OnPaint skips
            // drawing it.
            if (s != null) logo = new Bitmap(s);
        }
        catch { }

        // The rounded-corner region is built once from the size set above, and each corner arc
        // sits in a 36 px square.
        using var path = new GraphicsPath();
        int r = 36;
        var b = new Rectangle(0, 0, Width, Height);
        path.AddArc(b.X, b.Y, r, r, 180, 90);
        path.AddArc(b.Right - r, b.Y, r, r, 270, 90);
        path.AddArc(b.Right - r, b.Bottom - r, r, r, 0, 90);
        path.AddArc(b.X, b.Bottom - r, r, r, 90, 90);
        path.CloseFigure();
        Region = new Region(path);

        tip = tips[Random.Shared.Next(tips.Length)];
        // A left press is handed to Windows through ReleaseCapture and SendMessage, so the
        // borderless window can be dragged from any point.
        MouseDown += (_, e) => { if (e.Button == MouseButtons.Left) { ReleaseCapture(); SendMessage(Handle, 0xA1, 2, 0); } };
        anim.Tick += (_, _) =>
        {
            t += 0.016f;
            tipTick++;
            // At 16 ms per tick, 300 ticks is roughly 4.8 s between tips, and the new pick may
            // repeat the old one.
            if (tipTick % 300 == 0) tip = tips[Random.Shared.Next(tips.Length)];
            if (target is float tg)
            {
                float diff = tg - shown;
                // Each tick moves 15% of the remaining gap and snaps once the gap is within 0.2;
                // for example, going from 0 toward 50 shows 7.5, then about 13.9.
                shown = Math.Abs(diff) < 0.2f ? tg : shown + diff * 0.15f;
            }
            Invalidate();
        };
        anim.Start();
    }

    public void SetStatus(string text, string? subText = null, float? progress = null)
    {
        status = text;
        sub = subText ?? "";
        // Resetting shown makes the next determinate value animate up from zero.
        if (progress == null) { target = null; shown = 0; }
        else target = Math.Clamp(progress.Value, 0, 100);
        Invalidate();
    }

    /// <summary>
    /// Fills a pill with semicircular ends whose diameter is the rectangle's height, so the width
    /// must be at least that height.
    /// </summary>
    internal static void FillRound(Graphics g, Brush b, Rectangle r)
    {
        using var p = new GraphicsPath();
        int d = r.Height;
        p.AddArc(r.X, r.Y, d, d, 90, 180);
        p.AddArc(r.Right - d, r.Y, d, d, 270, 180);
        p.CloseFigure();
        g.FillPath(b, p);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;

        using (var bg = new LinearGradientBrush(ClientRectangle, Color.FromArgb(26, 26, 26), Color.FromArgb(6, 6, 6), 90f))
            g.FillRectangle(bg, ClientRectangle);

        if (logo != null)
        {
            // Scales the logo by up to 3.5% either way, so its width swings between about 193 and
            // 207 px while it stays centred at y=118.
            float pulse = 1f + 0.035f * (float)Math.Sin(t * 2.6);
            float w = 200f * pulse;
            float h = w * logo.Height / logo.Width;
            g.DrawImage(logo, (Width - w) / 2f, 118f - h / 2f, w, h);
        }

        using var cf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        g.DrawString(status, fStatus, Brushes.White, new RectangleF(16, 224, Width - 32, 30), cf);
        using var subBrush = new SolidBrush(Color.FromArgb(150, 150, 150));
        g.DrawString(sub, fSub, subBrush, new RectangleF(16, 254, Width - 32, 22), cf);

        var bar = new Rectangle((Width - 230) / 2, 294, 230, 6);
        using (var barBg = new SolidBrush(Color.FromArgb(46, 46, 46))) FillRound(g, barBg, bar);
        using (var fill = new SolidBrush(Color.White))
        {
            if (target != null)
            {
                int fw = (int)(bar.Width * shown / 100f);
                // For example, 40% of 230 px gives 92 px; any width from 1 to 5 is raised to the 6
                // px bar height so the rounded ends still fit.
                if (fw > 0) FillRound(g, fill, new Rectangle(bar.X, bar.Y, Math.Max(bar.Height, fw), bar.Height));
            }
            else
            {
                // One cycle lasts about 1.1 s. The quadratic ease-in-out maps phase 0.25 to 0.125
                // and 0.75 to 0.875 across the 154 px of travel, and the indicator then restarts
                // at the left.
                float ph = (t * 0.9f) % 1f;
                float eased = ph < 0.5f ? 2 * ph * ph : 1 - (float)Math.Pow(-2 * ph + 2, 2) / 2;
                int iw = 76;
                int ix = bar.X + (int)((bar.Width - iw) * eased);
                var old = g.Clip;
                // Drawing is limited to the bar, and the old clip is restored afterwards so the
                // text below is not cut off.
                g.SetClip(bar);
                FillRound(g, fill, new Rectangle(ix, bar.Y, iw, bar.Height));
                g.Clip = old;
            }
        }

        g.DrawString(tip, fTip, subBrush, new RectangleF(36, 338, Width - 72, 44), cf);
        using var verB = new SolidBrush(Color.FromArgb(90, 90, 90));
        g.DrawString("Version " + Updater.Current, fVer, verB, new RectangleF(0, 390, Width, 20), cf);

        using var border = new Pen(Color.FromArgb(48, 48, 48), 1.5f);
        // Drawing at Width-1 and Height-1 keeps the right and bottom border lines inside the
        // window.
        g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
    }
}

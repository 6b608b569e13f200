namespace CalnoZo;

/// The "Update x.y.z" pill in the title bar: hidden until MainForm shows it; a click raises Activated
/// unless it is busy, when it is dimmed.
internal class UpdatePill : Control
{
    public event EventHandler? Activated;
    private bool busy;

    public UpdatePill()
    {
        Dock = DockStyle.Right;
        Visible = false;
        DoubleBuffered = true;
        Font = new Font("Segoe UI Semibold", 9f);
        Cursor = Cursors.Hand;
    }

    public void SetText(string text, bool busy)
    {
        Text = text;
        this.busy = busy;
        Width = TextRenderer.MeasureText(text, Font).Width + 36;
        Invalidate();
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
        if (!busy) Activated?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.Clear(Parent?.BackColor ?? Color.Black);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        var r = new Rectangle(6, 7, Width - 12, Height - 14);
        using var fill = new SolidBrush(busy ? Color.FromArgb(60, 60, 60) : Color.FromArgb(36, 120, 70));
        SplashForm.FillRound(g, fill, r);
        TextRenderer.DrawText(g, Text, Font, r, busy ? Color.FromArgb(150, 150, 150) : Color.White,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
}

namespace CalnoZo;

/// A caption button of the custom title bar: draws its glyph, with a hover background (red for Close).
internal class CaptionButton : Control
{
    public enum Kind { Min, Max, Restore, Close }

    public Kind ButtonKind { get; set; }
    private bool hover;

    public CaptionButton(Kind kind)
    {
        ButtonKind = kind;
        Dock = DockStyle.Right;
        Width = 46;
        DoubleBuffered = true;
        SetStyle(ControlStyles.Selectable, false);
    }

    protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.Clear(!hover ? Parent?.BackColor ?? Color.Black : ButtonKind == Kind.Close ? Color.FromArgb(232, 17, 35) : Color.FromArgb(45, 45, 45));
        using var pen = new Pen(hover ? Color.White : Color.FromArgb(190, 190, 190), 1f);
        int x = Width / 2 - 5, y = Height / 2 - 5;
        switch (ButtonKind)
        {
            case Kind.Min: g.DrawLine(pen, x, y + 5, x + 10, y + 5); break;
            case Kind.Max: g.DrawRectangle(pen, x, y, 10, 10); break;
            case Kind.Restore:
                g.DrawRectangle(pen, x, y + 2, 8, 8);
                g.DrawLines(pen, new[] { new Point(x + 2, y + 2), new Point(x + 2, y), new Point(x + 10, y), new Point(x + 10, y + 8), new Point(x + 8, y + 8) });
                break;
            case Kind.Close:
                g.DrawLine(pen, x, y, x + 10, y + 10);
                g.DrawLine(pen, x, y + 10, x + 10, y);
                break;
        }
    }
}

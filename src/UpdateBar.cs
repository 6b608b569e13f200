namespace CalnoZo;

/// The bar under the title bar that tells of an update or a download: text, sub line, optional progress
/// and an optional button; hidden until Set shows it.
internal class UpdateBar : Control
{
    private readonly Label head = new() { Location = new Point(14, 8), AutoSize = true, Font = new Font("Segoe UI Semibold", 10f) };
    private readonly Label sub = new() { Location = new Point(14, 30), AutoSize = true, ForeColor = Color.FromArgb(170, 170, 170) };
    private readonly ProgressBar progress = new() { Dock = DockStyle.Bottom, Height = 4 };
    private readonly Button button = new() { Dock = DockStyle.Right, Width = 150, FlatStyle = FlatStyle.Flat, ForeColor = Color.White };
    private Action? action;

    public UpdateBar()
    {
        Dock = DockStyle.Top;
        Height = 56;
        Visible = false;
        ForeColor = Color.White;
        button.Click += (_, _) => action?.Invoke();
        Controls.AddRange(new Control[] { head, sub, button, progress });
    }

    public void Set(string text, string? sub, string? buttonText, Action? action, int? progress, bool ready, bool error)
    {
        head.Text = text;
        this.sub.Text = sub ?? "";
        this.action = action;
        button.Text = buttonText ?? "";
        button.Visible = buttonText != null && action != null;
        this.progress.Visible = progress != null;
        if (progress != null) this.progress.Value = Math.Clamp(progress.Value, 0, 100);
        BackColor = error ? Color.FromArgb(110, 24, 28) : ready ? Color.FromArgb(24, 90, 52) : Color.FromArgb(28, 28, 28);
        Visible = true;
    }
}

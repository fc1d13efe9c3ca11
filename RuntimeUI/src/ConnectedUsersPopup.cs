/*
 * Shows a borderless, always-on-top popup that lists the supervisors connected to a runtime
 * session, with a button on each row to drop that connection. Session events can arrive on any
 * thread and are passed to the thread that built the form, where RefreshSupervisors keeps the
 * connected users and queues a redraw of the table. The popup is activated by an access
 * authorization request and hides itself when deactivated or when the list comes back empty. A
 * press and release on the form or logo toggles the supervisor panel, and dragging moves the popup
 * vertically. RefreshForCulture rebuilds every control for a new UI culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BrandingResources;
using LocalizationResources;
using Serilog;
using Serilog.Core;
using Serilog.Exceptions;

internal sealed class ConnectedUsersPopup : Form, IPopupHost
{
    /// <summary>
    /// Drag flag
    /// </summary>
    private bool _dragging;

    /// <summary>
    /// Drag flag
    /// </summary>
    private bool _titleMouseDown;

    /// <summary>
    /// Form last location
    /// </summary>
    private int _formX;

    /// <summary>
    /// Form last location
    /// </summary>
    private int _formY;

    /// <summary>
    /// Last cursor position
    /// </summary>
    private Point _offset;
    

    /// <summary>
    /// Last CultureInfo set for the UI
    /// </summary>
    private CultureInfo _culture;

    /// <summary>
    /// Flag to display the UI on the screen
    /// </summary>
    private bool _displayActive;

    /// <summary>
    /// Flag to display the control bar on the screen
    /// </summary>
    private bool _displayControlBar;

    /// <summary>
    /// List of supervisors connected to the runtime
    /// </summary>
    private IList<ConnectedUser> _supervisors;

    /// <summary>
    /// Runtime
    /// </summary>
    private readonly RuntimeSession _runtime;

    /// <summary>
    /// Reference to main thread (on which events are triggered)
    /// </summary>
    private readonly Thread _mainThread;

    /// <summary>
    /// Invoker to get back to main thread
    /// </summary>
    private readonly UserEventHandler _invoker;

    public ConnectedUsersPopup(RuntimeSession runtime, CultureInfo culture)
    {
        _runtime = runtime;
        SetCulture(culture);
        // RuntimeEvent treats this thread as the UI thread and passes events raised on any other
        // thread to it with BeginInvoke.
        _mainThread = Thread.CurrentThread;

        // Session Panel
        InitializeComponent();
        BrandUI();

        // BeginInvoke needs a window handle, so the handle is forced here and events can be
        // marshalled before the form is first shown.
        this.CreateHandle();
        // Manual placement lets the Location computed in ConnectedUsersPopup_Load take effect
        // instead of the designer's CenterScreen.
        this.StartPosition = FormStartPosition.Manual;

        // Register events
        _runtime.EventAccessor += RuntimeEvent;

        _invoker = RefreshSupervisors;
    }
    
    /// <summary>
    /// Method to trigger a UI retranslation if culture changes
    /// </summary>
    /// <param name="culture">The culture</param>
    public void RefreshForCulture(CultureInfo culture)
    {
        SetCulture(culture);
        // SetDisplayActive(false) clears _displayActive, so the visibility is captured first to
        // restore it after the rebuild.
        bool mustShow = _displayActive;
        SetDisplayActive(false);
        
        Controls.Clear();
        // InitializeComponent subscribes the handlers again, so the old subscriptions are removed
        // first; otherwise each mouse or paint event would run its handler twice.
        UnregisterEvents();
        // Retranslate events
        InitializeComponent();
        BrandUI();

        if(mustShow)
        {
            SetDisplayActive(true);
            ClearSupervisorPanel();
            // The redraw reuses the last stored _supervisors list; no new session data is
            // requested.
            RedrawSupervisorPanel();
        }
    }

    /// <summary>
    /// Configure the UI for the current culture
    /// </summary>
    /// <param name="culture">The culture used for the UI</param>
    private void SetCulture(CultureInfo culture)
    {
        _culture = culture;
        // Only the calling thread's UI culture changes, so InitializeComponent must run on this
        // same thread to pick up the localized resource strings.
        Thread.CurrentThread.CurrentUICulture = _culture;
    }

    protected override void OnResize(EventArgs eventArgs)
    {
        base.OnResize(eventArgs);
        // Forcing Normal on every resize keeps the popup from staying minimized or maximized.
        WindowState = FormWindowState.Normal;
    }

    private void BrandUI()
    {
        Icon = new System.Drawing.Icon(new MemoryStream(AppResources.UbiquityIcon));
        Text = AppResources.CompanyAndRuntimeDisplayName;
        _imgLogo.Image = System.Drawing.Image.FromStream(new MemoryStream(AppResources.UbiquityIcon));
    }


    private void RuntimeEvent(SessionEventKind eventType, object eventObject)
    {
        try
        {
            if (_mainThread != Thread.CurrentThread)
            {
                // The call is queued and returns at once; RefreshSupervisors later runs on the UI
                // thread with the same two arguments.
                BeginInvoke(_invoker, eventType, eventObject);
                return;
            }

            _invoker(eventType, eventObject);
        }
        catch
        {
            // Means form has not been initialized yet!
        }
    }

    private void RefreshSupervisors(SessionEventKind eventType, object eventObject)
    {
        switch (eventType)
        {
            case SessionEventKind.SupervisorsList:
                // Ignore session data if session panel already closed
                if (!_displayActive)
                {
                    // A list that arrives while inactive also collapses the control bar, so a
                    // stale panel is not left open.
                    SetControlBarDisplay(false);
                    return;
                }
                ClearSupervisorPanel();
                var sl = (List<ConnectedUser>)eventObject;
                // Only entries whose StopInvolontarily equals UserStatus.Connected are kept. For
                // example, a list of three with one other status gives two rows.
                _supervisors = sl.FindAll((s) => s.StopInvolontarily == UserStatus.Connected);
                RedrawSupervisorPanel();
                break;

            case SessionEventKind.RuntimeAccessAuthorizationRequest:
                // Activation alone does not show the form; DrawSupervisorRows calls Show once a
                // non-empty list is drawn.
                SetDisplayActive(true);
                break;
        }
    }

    private void RedrawSupervisorPanel()
    {
        // Posting the draw defers it until the current message is handled, so it runs after
        // RefreshSupervisors returns.
        BeginInvoke(new Action(DrawSupervisorRows));
    }

    private void DrawSupervisorRows()
    {
        ConnectedUser lastSupervisor = null;

        // The list stays null until the first SupervisorsList event, so an earlier redraw from
        // RefreshForCulture draws nothing.
        if (_supervisors == null)
        {
            return;
        }
        // Each queued draw clears the table again, so two draws in a row do not duplicate the
        // rows.
        ClearSupervisorPanel();

        if (_supervisors.Count > 0)
        {
            Show();
            foreach (ConnectedUser supervisor in _supervisors)
            {
                lastSupervisor = supervisor;
                AddSupervisorRow(lastSupervisor);
            }
        }
        else
        {
            // An empty list deactivates the popup, so later lists are ignored until another
            // authorization request arrives.
            SetDisplayActive(false);
        }
    }

    private void AddSupervisorRow(ConnectedUser supervisor)
    {
        Label lblName = new();
        Label lblAccessLevel = new();
        Panel pnlCloseConnection = new();
        PictureBox picCloseConnection = new();

        if (!string.IsNullOrEmpty(supervisor.UserAlias) || supervisor.UserName == "Controller Service")
        {
            // Names longer than 26 characters are cut to 23 and given "...". For example, a
            // 30-character name shows as 26 characters.
            lblName.Text = supervisor.UserName.Length > 26 ? string.Concat(supervisor.UserName.Substring(0, 23), "...") : supervisor.UserName;
            // This branch is also reached by the service account with no alias, which is labelled
            // "(Service)".
            lblAccessLevel.Text = string.IsNullOrEmpty(supervisor.UserAlias) ? "(Service)" : supervisor.UserAlias;
        }
        else
        {
            // Without an alias, the name column shows a placeholder and the user name moves to the
            // second column.
            lblName.Text = "(no alias)";
            lblAccessLevel.Text = supervisor.UserName;
        }

        lblName.TextAlign = ContentAlignment.MiddleLeft;
        lblName.Padding = new Padding(0, 8, 0, 0);
        lblName.AutoSize = true;

        lblAccessLevel.TextAlign = ContentAlignment.MiddleLeft;
        lblAccessLevel.Padding = new Padding(0, 8, 0, 0);
        lblAccessLevel.AutoSize = true;

        picCloseConnection.Image = (System.Drawing.Image)_resources.GetObject("picDisconnect");
        picCloseConnection.Size = new System.Drawing.Size(20, 20);
        picCloseConnection.SizeMode = PictureBoxSizeMode.CenterImage;
        picCloseConnection.Cursor = System.Windows.Forms.Cursors.Hand;
        // The Tag carries the supervisor so the shared click handler knows which connection to
        // close.
        picCloseConnection.Tag = supervisor;
        picCloseConnection.Click += new EventHandler(picCloseConnection_Click);
        picCloseConnection.MouseHover += (on, by) => this._toolTip.Show(LocalizationResources_RuntimeUI.DropConnection, on as PictureBox);

        pnlCloseConnection.Controls.Add(picCloseConnection);

        // The row count is raised first so that RowCount - 1 is the new row's index; after
        // ClearSupervisorPanel the first row gets index 0.
        _tableSupervisors.RowCount += 1;
        _tableSupervisors.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
        _tableSupervisors.Controls.Add(lblName, 0, _tableSupervisors.RowCount - 1);
        _tableSupervisors.Controls.Add(lblAccessLevel, 1, _tableSupervisors.RowCount - 1);
        _tableSupervisors.Controls.Add(pnlCloseConnection, 2, _tableSupervisors.RowCount - 1);
    }
    
    /// <summary>
    /// Method to reposition the UI on the screen on load
    /// </summary>
    /// <param name="sender">An unused object</param>
    /// <param name="args">An unused EventArgs</param>
    private void ConnectedUsersPopup_Load(object sender, EventArgs args)
    {
        // Get primary monitor resolution
        int wt = Screen.PrimaryScreen.WorkingArea.Width;
        // The popup is placed flush with the right edge of the working area and 300 pixels above
        // its bottom. For example, a 1920x1040 area and a 346-wide form give (1574, 740).
        int ht = Screen.PrimaryScreen.WorkingArea.Height;

        // Change form location
        Location = new Point(wt - Width, ht - 300);
    }

    /// <summary>
    /// Handler to round corner of the UI
    /// </summary>
    /// <param name="sender">An unused object</param>
    /// <param name="args">An unused PaintEventArgs</param>
    private void ConnectedUsersPopup_Paint(object sender, PaintEventArgs args)
    {
        int radius = 10;
        int diam = 40;
        Rectangle bounds = new Rectangle(0, 0, Width, Height);
        System.Drawing.Drawing2D.GraphicsPath path = new();
        path.AddLine(bounds.X + bounds.Width, bounds.Y, bounds.X + radius, bounds.Y);
        path.AddArc(bounds.X, bounds.Y, radius, radius, 270, -90);
        path.AddArc(bounds.X, bounds.Y + diam - radius - 1, radius, radius, 180, -90);
        path.AddArc(bounds.X + diam - radius - 1, bounds.Y + diam, radius, radius, 270, 90);
        path.AddLine(bounds.X + diam, bounds.Y + bounds.Height, bounds.X + bounds.Width, bounds.Y + bounds.Height);
        path.CloseAllFigures();
        // The region clips both drawing and hit-testing to the path, and it is rebuilt on every
        // paint from the current Width and Height.
        Region = new Region(path);
    }
    
    /// <summary>
    /// The cursor is read in screen coordinates, so drags behave the same whether the event came
    /// from the form or from the logo.
    /// </summary>
    [DllImport("User32.dll")]
    private static extern bool GetCursorPos(ref Point ptr);

    private void ConnectedUsersPopup_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            _titleMouseDown = true;
            _offset = new Point();
            GetCursorPos(ref _offset);
            _formX = Left;
            // The start cursor and form position are the reference that each MouseMove offsets
            // from.
            _formY = Top;
        }
    }

    private void ConnectedUsersPopup_MouseMove(object sender, MouseEventArgs e)
    {
        if (!_titleMouseDown)
        {
            return;
        }

        if (!_dragging)
        {
            _dragging = true;
            // Capturing the mouse keeps move events arriving even when the cursor leaves the form
            // during the drag.
            Capture = true;
        }

        // Move our form by the amount the mouse has been moved since the
        // mouse button was pressed
        Point mCurrent = new();
        GetCursorPos(ref mCurrent);
        // Only the vertical position follows the cursor. For example, with a press at Y=500 and
        // Top=740, moving to Y=450 gives Top = 450 - (500 - 740) = 690.
        Top = mCurrent.Y - (_offset.Y - _formY);
    }

    private void ConnectedUsersPopup_MouseUp(object sender, MouseEventArgs e)
    {
        // A release with no drag in progress counts as a click and toggles the panel instead.
        if (_dragging && _titleMouseDown)
        {
            _dragging = false;
            Capture = false;
        }
        else
        {
            // Change UI visibility
            SetControlBarDisplay(!_displayControlBar);
        }
        // Resetting the flag stops MouseMove from dragging until the next left press.
        _titleMouseDown = false;
    }

    private void picCloseConnection_Click(object sender, EventArgs e)
    {
        // Close selected connection
        if (sender is not PictureBox picture)
        {
            return;
        }

        if (picture.Tag is ConnectedUser supervisor)
        {
            // Only a close request is sent to the runtime; the table itself is not changed here.
            _runtime.CloseRuntimeUIConnection(supervisor.ConnectionID);
        }
    }

    private void ClearSupervisorPanel()
    {
        _tableSupervisors.Controls.Clear();
        _tableSupervisors.RowStyles.Clear();
        // RowCount is reset to 0 because AddSupervisorRow derives each new row's index from it.
        _tableSupervisors.RowCount = 0;
    }

    private void ResizeControlBar()
    {
        int prevLeft = Left;
        int prevWidth = Width;

        _pnlSupervisors.Visible = _displayControlBar;
        _lblSupervisor.Visible = _displayControlBar;

        // Adjust form location and size
        Left = prevLeft - (Width - prevWidth);

        // The repaint runs ConnectedUsersPopup_Paint, which rebuilds the clipping region for the
        // new size.
        Refresh();
    }

    private void SetControlBarDisplay(bool displayed)
    {
        _displayControlBar = displayed;
        ResizeControlBar();
    }

    private void SetDisplayActive(bool displayed)
    {
        _displayActive = displayed;
        // Activating only sets the flag, while deactivating also collapses the control bar and
        // hides the form.
        if (!_displayActive)
        {
            SetControlBarDisplay(false);
            Hide();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows form

    private IContainer _components;
    /// <summary>
    /// This separate resource manager supplies the disconnect image for every row that
    /// AddSupervisorRow builds.
    /// </summary>
    private ComponentResourceManager _resources = new ComponentResourceManager(typeof(ConnectedUsersPopup));
    private PictureBox _imgLogo;
    private Label _lblSupervisor;
    private Panel _pnlSupervisors;
    private TableLayoutPanel _tableSupervisors;
    private ToolTip _toolTip;

    /// <summary>
    /// Mirrors the form and logo subscriptions made in InitializeComponent, so it must be called
    /// before that method runs again.
    /// </summary>
    private void UnregisterEvents()
    {
        Load -= ConnectedUsersPopup_Load;
        Paint -= ConnectedUsersPopup_Paint;
        MouseDown -= ConnectedUsersPopup_MouseDown;
        MouseMove -= ConnectedUsersPopup_MouseMove;
        MouseUp -= ConnectedUsersPopup_MouseUp;
        if (_imgLogo != null)
        {
            _imgLogo.MouseDown -= ConnectedUsersPopup_MouseDown;
            _imgLogo.MouseMove -= ConnectedUsersPopup_MouseMove;
            _imgLogo.MouseUp -= ConnectedUsersPopup_MouseUp;
        }
    }

    /// <summary>
    /// Initialize components from the Windows Form designer
    /// </summary>
    private void InitializeComponent()
    {
        this._components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectedUsersPopup));
        this._imgLogo = new System.Windows.Forms.PictureBox();
        this._lblSupervisor = new System.Windows.Forms.Label();
        this._pnlSupervisors = new System.Windows.Forms.Panel();
        this._tableSupervisors = new System.Windows.Forms.TableLayoutPanel();
        this._toolTip = new System.Windows.Forms.ToolTip(this._components);
        ((System.ComponentModel.ISupportInitialize)(this._imgLogo)).BeginInit();
        this._pnlSupervisors.SuspendLayout();
        this.SuspendLayout();

        this._imgLogo.BackColor = System.Drawing.Color.Black;
        this._imgLogo.Cursor = System.Windows.Forms.Cursors.Hand;
        this._imgLogo.Location = new System.Drawing.Point(8, 8);
        this._imgLogo.Margin = new System.Windows.Forms.Padding(8);
        this._imgLogo.Name = "_imgLogo";
        this._imgLogo.Size = new System.Drawing.Size(24, 24);
        this._imgLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this._imgLogo.TabIndex = 0;
        this._imgLogo.TabStop = false;
        this._imgLogo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ConnectedUsersPopup_MouseDown);
        this._imgLogo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ConnectedUsersPopup_MouseMove);
        this._imgLogo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ConnectedUsersPopup_MouseUp);

        this._lblSupervisor.ForeColor = System.Drawing.Color.White;
        this._lblSupervisor.Location = new System.Drawing.Point(40, 3);
        this._lblSupervisor.Name = "_lblSupervisor";
        this._lblSupervisor.Size = new System.Drawing.Size(281, 17);
        this._lblSupervisor.TabIndex = 36;
        this._lblSupervisor.Text = LocalizationResources.LocalizationResources_RuntimeUI.ConnectedUsers;
        this._lblSupervisor.Visible = false;
        this._pnlSupervisors.AutoScroll = true;
        this._pnlSupervisors.BackColor = System.Drawing.Color.White;
        this._pnlSupervisors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._pnlSupervisors.Controls.Add(this._tableSupervisors);
        this._pnlSupervisors.ForeColor = System.Drawing.SystemColors.WindowText;
        this._pnlSupervisors.Location = new System.Drawing.Point(43, 23);
        this._pnlSupervisors.Name = "_pnlSupervisors";
        this._pnlSupervisors.Size = new System.Drawing.Size(298, 85);
        this._pnlSupervisors.TabIndex = 37;
        this._pnlSupervisors.Visible = false;

        this._tableSupervisors.AutoSize = true;
        this._tableSupervisors.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tableSupervisors.ColumnCount = 3;
        this._tableSupervisors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 165F));
        this._tableSupervisors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
        this._tableSupervisors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        this._tableSupervisors.Location = new System.Drawing.Point(3, 3);
        this._tableSupervisors.Name = "_tableSupervisors";
        this._tableSupervisors.RowCount = 1;
        this._tableSupervisors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        this._tableSupervisors.Size = new System.Drawing.Size(290, 25);
        this._tableSupervisors.TabIndex = 0;

        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.AutoScroll = true;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.BackColor = System.Drawing.Color.Black;
        this.ClientSize = new System.Drawing.Size(346, 110);
        this.ControlBox = false;
        this.Controls.Add(this._pnlSupervisors);
        this.Controls.Add(this._lblSupervisor);
        this.Controls.Add(this._imgLogo);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "RuntimeUI";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Runtime";
        this.TopMost = true;
        this.Load += new System.EventHandler(this.ConnectedUsersPopup_Load);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.ConnectedUsersPopup_Paint);
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ConnectedUsersPopup_MouseDown);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ConnectedUsersPopup_MouseMove);
        this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ConnectedUsersPopup_MouseUp);
        ((System.ComponentModel.ISupportInitialize)(this._imgLogo)).EndInit();
        this._pnlSupervisors.ResumeLayout(false);
        this._pnlSupervisors.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion
}

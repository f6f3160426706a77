/*
 * Builds the program's main window: a horizontal split with a checkbox list of blogs on top and a
 * one-column message list below, plus a menu bar, a toolbar and two context menus. Most handlers
 * take the blog id string from each checked or selected row's Tag and pass it to static services:
 * SqliteStore for deletes and clears, ConversionQueue for conversion, WorkQueue and ImportQueue
 * for imports, DocumentGenerator, or the entry editor dialog. Reloading the blog list runs on a
 * new thread, and that thread starts two more, one for the detail columns and one for the status
 * bar. Showing the form runs a fixed startup sequence. The static Instance field gives other code
 * access to the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DotBits.Configuration;


public sealed class ApplicationHost : Form
{
    /// <summary>
    /// Owns the components created with it (the two context menus and the image list); Dispose
    /// releases them through this container.
    /// </summary>
    private IContainer components;
    private MenuStrip mnuMain;
    /// <summary>
    /// Status bar holding listStatus and toolStripStatusLabel1, both filled by updateStatusBar.
    /// </summary>
    private StatusStrip tStatus;
    private ToolStrip mnuTool2;
    private ToolStripMenuItem btnFile;
    private ToolStripMenuItem mnuAddBlog;
    private ToolStripSeparator toolStripMenuItem13;
    private ToolStripMenuItem mnuOpt;
    private ToolStripSeparator toolStripMenuItem17;
    private ToolStripMenuItem mnuLoadOpml;
    private ToolStripSeparator toolStripMenuItem7;
    private ToolStripMenuItem mnuExit;
    private ToolStripMenuItem mnuTool;
    private ToolStripMenuItem mnuHighLighter;
    private ToolStripMenuItem mnuHighLighter2;
    private ToolStripSeparator toolStripMenuItem4;
    private ToolStripMenuItem toolStripMenuItem5;
    private ToolStripMenuItem btnView;
    private ToolStripMenuItem mnuText;
    private ToolStripMenuItem mnuModel;
    private ToolStripSeparator toolStripMenuItem9;
    private ToolStripMenuItem mnuWaitModel;
    private ToolStripSeparator toolStripMenuItem10;
    private ToolStripMenuItem mnuMaintenance;
    private ToolStripMenuItem mnuImportChecked;
    private ToolStripSeparator toolStripMenuItem11;
    private ToolStripMenuItem mnuInitDatabase;
    private ToolStripMenuItem mnuHide;
    private ToolStripMenuItem btnHelp;
    private ToolStripMenuItem btbAbout;
    private ToolStripSeparator toolStripSeparator9;
    private ToolStripSeparator toolStripSeparator10;
    /// <summary>
    /// Left status label; updateStatusBar sets its text to ImportJob.BuildRequestUrl().
    /// </summary>
    private ToolStripStatusLabel listStatus;
    private ToolStripButton toolStripButton4;
    private ToolStripButton toolStripButton3;
    private ToolStripButton toolStripButton1;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripButton toolStripButton5;
    private ToolStripButton toolStripButton6;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton toolStripButton7;
    private ToolStripButton toolStripButton10;
    private ToolStripButton toolStripButton12;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton toolStripButton13;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripButton toolStripButton15;
    private ToolStripButton toolStripButton14;
    private ToolStripButton toolStripButton16;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripButton toolStripButton17;
    /// <summary>
    /// Context menu of the blog list (tRegTreeView); its items act on the first selected row.
    /// </summary>
    private ContextMenuStrip mnuRegTree;
    private ToolStripMenuItem mnuAddItem;
    private ToolStripMenuItem toolPlus;
    private ToolStripMenuItem toolMinus;
    private ToolStripSeparator mnuRegTreeSep1;
    private ToolStripMenuItem mnuSelectAll;
    private ToolStripMenuItem mnuResetSel;
    private ToolStripSeparator mnuRegTreeSep2;
    private ToolStripMenuItem mnuQueueSelected;
    private ToolStripMenuItem mnuImportSelected;
    private ToolStripSeparator mnuRegTreeSep3;
    private ToolStripMenuItem mnuConfig;
    /// <summary>
    /// Small images for the message list, keyed by file name at indexes 0 to 9.
    /// </summary>
    private ImageList tlmgList;
    /// <summary>
    /// Splits the client area horizontally: Panel1 holds the blog list, Panel2 the message list,
    /// with the splitter starting 243 pixels down.
    /// </summary>
    private SplitContainer mnuSplitter;
    /// <summary>
    /// Context menu of the message list, with copy and clear entries.
    /// </summary>
    private ContextMenuStrip mnuList;
    private ToolStripMenuItem context3;
    private ToolStripMenuItem mnuDelSelected;
    /// <summary>
    /// Save dialog reused by mnuLoadOpml_Click; exportOpml later reads its FileName from a worker
    /// thread.
    /// </summary>
    private SaveFileDialog exportDialog;
    /// <summary>
    /// Right status label; updateStatusBar writes the pending conversion count here.
    /// </summary>
    private ToolStripStatusLabel toolStripStatusLabel1;
    /// <summary>
    /// Top pane. Rows have checkboxes, and each row's Tag holds a blog id that handlers turn into a
    /// string and, where needed, parse as an int.
    /// </summary>
    private BufferedListView tRegTreeView;
    /// <summary>
    /// Bottom pane in Details view with the single Message column; GetLogList exposes it.
    /// </summary>
    private BufferedListView tListView;
    /// <summary>
    /// The only column of tListView; ApplicationHost_Resize keeps it 25 pixels narrower than the
    /// list.
    /// </summary>
    private ColumnHeader tListViewKeyColumn;

    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed window;
    /// ApplicationHost_FormClosed disposes it.
    /// </summary>
    static public ApplicationHost  Instance;

    /// <summary>
    /// Publishes the instance before building the controls, so Instance is already set while
    /// InitializeComponent runs.
    /// </summary>
    public ApplicationHost()
    {
        Instance = this;
        InitializeComponent();
    }

    ///	<summary>
    ///	Clean up any resources being used.
    ///	</summary>
    protected override void Dispose(bool disposing)
    {
        // Only a managed dispose releases the container; the base class handles the rest in both
        // cases.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ApplicationHost));
        mnuMain = new System.Windows.Forms.MenuStrip();
        btnFile = new System.Windows.Forms.ToolStripMenuItem();
        mnuAddBlog = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem13 = new System.Windows.Forms.ToolStripSeparator();
        mnuOpt = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem17 = new System.Windows.Forms.ToolStripSeparator();
        mnuLoadOpml = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
        mnuExit = new System.Windows.Forms.ToolStripMenuItem();
        mnuTool = new System.Windows.Forms.ToolStripMenuItem();
        mnuHighLighter = new System.Windows.Forms.ToolStripMenuItem();
        mnuHighLighter2 = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
        toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
        btnView = new System.Windows.Forms.ToolStripMenuItem();
        mnuText = new System.Windows.Forms.ToolStripMenuItem();
        mnuModel = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
        mnuWaitModel = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
        mnuMaintenance = new System.Windows.Forms.ToolStripMenuItem();
        mnuImportChecked = new System.Windows.Forms.ToolStripMenuItem();
        toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
        mnuInitDatabase = new System.Windows.Forms.ToolStripMenuItem();
        mnuHide = new System.Windows.Forms.ToolStripMenuItem();
        btnHelp = new System.Windows.Forms.ToolStripMenuItem();
        btbAbout = new System.Windows.Forms.ToolStripMenuItem();
        toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
        toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
        tStatus = new System.Windows.Forms.StatusStrip();
        listStatus = new System.Windows.Forms.ToolStripStatusLabel();
        mnuTool2 = new System.Windows.Forms.ToolStrip();
        toolStripButton4 = new System.Windows.Forms.ToolStripButton();
        toolStripButton3 = new System.Windows.Forms.ToolStripButton();
        toolStripButton1 = new System.Windows.Forms.ToolStripButton();
        toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
        toolStripButton5 = new System.Windows.Forms.ToolStripButton();
        toolStripButton6 = new System.Windows.Forms.ToolStripButton();
        toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        toolStripButton7 = new System.Windows.Forms.ToolStripButton();
        toolStripButton10 = new System.Windows.Forms.ToolStripButton();
        toolStripButton12 = new System.Windows.Forms.ToolStripButton();
        toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        toolStripButton13 = new System.Windows.Forms.ToolStripButton();
        toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
        toolStripButton15 = new System.Windows.Forms.ToolStripButton();
        toolStripButton14 = new System.Windows.Forms.ToolStripButton();
        toolStripButton16 = new System.Windows.Forms.ToolStripButton();
        toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        toolStripButton17 = new System.Windows.Forms.ToolStripButton();
        mnuRegTree = new System.Windows.Forms.ContextMenuStrip(components);
        mnuAddItem = new System.Windows.Forms.ToolStripMenuItem();
        toolPlus = new System.Windows.Forms.ToolStripMenuItem();
        toolMinus = new System.Windows.Forms.ToolStripMenuItem();
        mnuRegTreeSep1 = new System.Windows.Forms.ToolStripSeparator();
        mnuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
        mnuResetSel = new System.Windows.Forms.ToolStripMenuItem();
        mnuRegTreeSep2 = new System.Windows.Forms.ToolStripSeparator();
        mnuQueueSelected = new System.Windows.Forms.ToolStripMenuItem();
        mnuImportSelected = new System.Windows.Forms.ToolStripMenuItem();
        mnuRegTreeSep3 = new System.Windows.Forms.ToolStripSeparator();
        mnuConfig = new System.Windows.Forms.ToolStripMenuItem();
        tlmgList = new ImageList(components);
        mnuSplitter = new System.Windows.Forms.SplitContainer();
        mnuList = new System.Windows.Forms.ContextMenuStrip(components);
        context3 = new System.Windows.Forms.ToolStripMenuItem();
        mnuDelSelected = new System.Windows.Forms.ToolStripMenuItem();
        exportDialog = new System.Windows.Forms.SaveFileDialog();
        toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
        tRegTreeView = new BufferedListView();
        tListView = new BufferedListView();
        tListViewKeyColumn = new System.Windows.Forms.ColumnHeader();
        mnuMain.SuspendLayout();
        tStatus.SuspendLayout();
        mnuTool2.SuspendLayout();
        mnuRegTree.SuspendLayout();
        mnuSplitter.Panel1.SuspendLayout();
        mnuSplitter.Panel2.SuspendLayout();
        mnuSplitter.SuspendLayout();
        mnuList.SuspendLayout();
        SuspendLayout();
        // 
        // mnuMain
        // 
        mnuMain.Items.AddRange(new ToolStripItem[] {
        btnFile,
        mnuTool,
        btnView,
        btnHelp});
        mnuMain.Location = new System.Drawing.Point(0, 0);
        mnuMain.Name = "mnuMain";
        mnuMain.Padding = new System.Windows.Forms.Padding(5, 2, 0, 2);
        mnuMain.Size = new System.Drawing.Size(773, 24);
        mnuMain.TabIndex = 0;
        mnuMain.Text = "mnuMain";
        // 
        // btnFile
        // 
        btnFile.DropDownItems.AddRange(new ToolStripItem[] {
        mnuAddBlog,
        toolStripMenuItem13,
        mnuOpt,
        toolStripMenuItem17,
        mnuLoadOpml,
        toolStripMenuItem7,
        mnuExit});
        btnFile.Name = "btnFile";
        btnFile.Size = new System.Drawing.Size(35, 20);
        btnFile.Text = "&File";
        // 
        // mnuAddBlog
        // 
        mnuAddBlog.Image = (System.Drawing.Image)resources.GetObject("mnuAddBlog.Image");
        mnuAddBlog.Name = "mnuAddBlog";
        mnuAddBlog.Size = new System.Drawing.Size(136, 22);
        mnuAddBlog.Text = "Add &Blog";
        mnuAddBlog.Click += new System.EventHandler(this.mnuAddBlog_Click);
        // 
        // toolStripMenuItem13
        // 
        toolStripMenuItem13.Name = "toolStripMenuItem13";
        toolStripMenuItem13.Size = new System.Drawing.Size(133, 6);
        // 
        // mnuOpt
        // 
        mnuOpt.BackColor = System.Drawing.Color.Transparent;
        mnuOpt.Image = (System.Drawing.Image)resources.GetObject("mnuOpt.Image");
        mnuOpt.Name = "mnuOpt";
        mnuOpt.Size = new System.Drawing.Size(136, 22);
        mnuOpt.Text = "&Options";
        mnuOpt.Click += new System.EventHandler(this.mnuOpt_Click);
        // 
        // toolStripMenuItem17
        // 
        toolStripMenuItem17.Name = "toolStripMenuItem17";
        toolStripMenuItem17.Size = new System.Drawing.Size(133, 6);
        // 
        // mnuLoadOpml
        // 
        mnuLoadOpml.Image = (System.Drawing.Image)resources.GetObject("mnuLoadOpml.Image");
        mnuLoadOpml.Name = "mnuLoadOpml";
        mnuLoadOpml.Size = new System.Drawing.Size(136, 22);
        mnuLoadOpml.Text = "Load &Opml";
        mnuLoadOpml.Click += new System.EventHandler(this.mnuLoadOpml_Click);
        // 
        // toolStripMenuItem7
        // 
        toolStripMenuItem7.Name = "toolStripMenuItem7";
        toolStripMenuItem7.Size = new System.Drawing.Size(133, 6);
        // 
        // mnuExit
        // 
        mnuExit.Name = "mnuExit";
        mnuExit.Size = new System.Drawing.Size(136, 22);
        mnuExit.Text = "E&xit";
        mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
        // 
        // mnuTool
        // 
        mnuTool.DropDownItems.AddRange(new ToolStripItem[] {
        mnuHighLighter,
        mnuHighLighter2,
        toolStripMenuItem4,
        toolStripMenuItem5});
        mnuTool.Name = "mnuTool";
        mnuTool.Size = new System.Drawing.Size(37, 20);
        mnuTool.Text = ResourceStrings.LookupString(-811611070);
        // 
        // mnuHighLighter
        // 
        mnuHighLighter.Image = (System.Drawing.Image)resources.GetObject("mnuHighLighter.Image");
        mnuHighLighter.Name = "mnuHighLighter";
        mnuHighLighter.Size = new System.Drawing.Size(128, 22);
        mnuHighLighter.Text = "&Rich Text";
        mnuHighLighter.Click += new System.EventHandler(this.mnuHighLighter_Click);
        // 
        // mnuHighLighter2
        // 
        mnuHighLighter2.Image = (System.Drawing.Image)resources.GetObject("mnuHighLighter2.Image");
        mnuHighLighter2.Name = "mnuHighLighter2";
        mnuHighLighter2.Size = new System.Drawing.Size(128, 22);
        mnuHighLighter2.Text = "&Word Wrap";
        mnuHighLighter2.Click += new System.EventHandler(this.deleteCheckedBlogs_Click);
        // 
        // toolStripMenuItem4
        // 
        toolStripMenuItem4.Name = "toolStripMenuItem4";
        toolStripMenuItem4.Size = new System.Drawing.Size(125, 6);
        // 
        // toolStripMenuItem5
        // 
        toolStripMenuItem5.Name = "toolStripMenuItem5";
        toolStripMenuItem5.Size = new System.Drawing.Size(128, 22);
        toolStripMenuItem5.Text = "Stop Action";
        toolStripMenuItem5.Click += new System.EventHandler(this.mnuCheckAll_Click);
        // 
        // btnView
        // 
        btnView.DropDownItems.AddRange(new ToolStripItem[] {
        mnuText,
        mnuModel,
        toolStripMenuItem9,
        mnuWaitModel,
        toolStripMenuItem10,
        mnuMaintenance,
        mnuImportChecked,
        toolStripMenuItem11,
        mnuInitDatabase,
        mnuHide});
        btnView.Name = "btnView";
        btnView.Size = new System.Drawing.Size(56, 20);
        btnView.Text = "&View";
        // 
        // mnuText
        // 
        mnuText.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811610360));
        mnuText.Name = "mnuText";
        mnuText.Size = new System.Drawing.Size(189, 22);
        mnuText.Text = "&Text";
        mnuText.Click += new System.EventHandler(this.convertCheckedBlogs_Click);
        // 
        // mnuModel
        // 
        mnuModel.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811610149));
        mnuModel.Name = "mnuModel";
        mnuModel.Size = new System.Drawing.Size(189, 22);
        mnuModel.Text = "&Model";
        mnuModel.Click += new System.EventHandler(this.mnuStopAction_Click);
        // 
        // toolStripMenuItem9
        // 
        toolStripMenuItem9.Name = "toolStripMenuItem9";
        toolStripMenuItem9.Size = new System.Drawing.Size(186, 6);
        // 
        // mnuWaitModel
        // 
        mnuWaitModel.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811610184));
        mnuWaitModel.Name = "mnuWaitModel";
        mnuWaitModel.Size = new System.Drawing.Size(189, 22);
        mnuWaitModel.Text = "&Waiting List";
        mnuWaitModel.Click += new System.EventHandler(this.mnuWaitModel_Click);
        // 
        // toolStripMenuItem10
        // 
        toolStripMenuItem10.Name = ResourceStrings.LookupString(-811610621);
        toolStripMenuItem10.Size = new System.Drawing.Size(186, 6);
        // 
        // mnuMaintenance
        // 
        mnuMaintenance.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811610582));
        mnuMaintenance.Name = ResourceStrings.LookupString(-811610403);
        mnuMaintenance.Size = new System.Drawing.Size(189, 22);
        mnuMaintenance.Text = ResourceStrings.LookupString(-811610482);
        mnuMaintenance.Click += new System.EventHandler(this.mnuMaintenance_Click);
        // 
        // mnuImportChecked
        // 
        mnuImportChecked.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811610450));
        mnuImportChecked.Name = ResourceStrings.LookupString(-811611813);
        mnuImportChecked.Size = new System.Drawing.Size(189, 22);
        mnuImportChecked.Text = ResourceStrings.LookupString(-811611778);
        mnuImportChecked.Click += new System.EventHandler(this.mnuImportChecked_Click);
        // 
        // toolStripMenuItem11
        // 
        toolStripMenuItem11.Name = ResourceStrings.LookupString(-811611903);
        toolStripMenuItem11.Size = new System.Drawing.Size(186, 6);
        // 
        // mnuInitDatabase
        // 
        mnuInitDatabase.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811611857));
        mnuInitDatabase.Name = ResourceStrings.LookupString(-811611712);
        mnuInitDatabase.Size = new System.Drawing.Size(189, 22);
        mnuInitDatabase.Text = ResourceStrings.LookupString(-811611673);
        mnuInitDatabase.Click += new System.EventHandler(this.mnuInitDatabase_Click);
        // 
        // mnuHide
        // 
        mnuHide.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811611659));
        mnuHide.Name = "mnuHide";
        mnuHide.Size = new System.Drawing.Size(189, 22);
        mnuHide.Text = ResourceStrings.LookupString(-811612075);
        mnuHide.Click += new System.EventHandler(this.clearCheckedEntries_Click);
        // 
        // btnHelp
        // 
        btnHelp.DropDownItems.AddRange(new ToolStripItem[] {
        btbAbout});
        btnHelp.Name = "btnHelp";
        btnHelp.Size = new System.Drawing.Size(40, 20);
        btnHelp.Text = "&Help";
        // 
        // btbAbout
        // 
        btbAbout.Image = (System.Drawing.Image)resources.GetObject("btbAbout.Image");
        btbAbout.Name = "btbAbout";
        btbAbout.Size = new System.Drawing.Size(115, 22);
        btbAbout.Text = "&About...";
        btbAbout.Click += new System.EventHandler(this.mnuAbout_Click);
        // 
        // toolStripSeparator9
        // 
        toolStripSeparator9.Name = "toolStripSeparator9";
        toolStripSeparator9.Size = new System.Drawing.Size(174, 6);
        // 
        // toolStripSeparator10
        // 
        toolStripSeparator10.Name = ResourceStrings.LookupString(-811612026);
        toolStripSeparator10.Size = new System.Drawing.Size(174, 6);
        // 
        // tStatus
        // 
        tStatus.Items.AddRange(new ToolStripItem[] {
        listStatus,
        toolStripStatusLabel1});
        tStatus.Location = new System.Drawing.Point(0, 536);
        tStatus.Name = "tStatus";
        tStatus.Padding = new System.Windows.Forms.Padding(1, 0, 12, 0);
        tStatus.Size = new System.Drawing.Size(773, 22);
        tStatus.TabIndex = 1;
        tStatus.Text = "tStatus";
        // 
        // listStatus
        // 
        listStatus.Name = "listStatus";
        listStatus.Size = new System.Drawing.Size(0, 17);
        // 
        // mnuTool2
        // 
        mnuTool2.Items.AddRange(new ToolStripItem[] {
        toolStripButton4,
        toolStripButton3,
        toolStripButton1,
        toolStripSeparator5,
        toolStripButton5,
        toolStripButton6,
        toolStripSeparator2,
        toolStripButton7,
        toolStripButton10,
        toolStripButton12,
        toolStripSeparator3,
        toolStripButton13,
        toolStripSeparator6,
        toolStripButton15,
        toolStripButton14,
        toolStripButton16,
        toolStripSeparator4,
        toolStripButton17});
        mnuTool2.Location = new System.Drawing.Point(0, 24);
        mnuTool2.Name = "mnuTool2";
        mnuTool2.Size = new System.Drawing.Size(773, 25);
        mnuTool2.TabIndex = 2;
        mnuTool2.Text = "mnuTool2";
        // 
        // toolStripButton4
        // 
        toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton4.Image = (System.Drawing.Image)resources.GetObject("toolStripButton4.Image");
        toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton4.Name = "toolStripButton4";
        toolStripButton4.Size = new System.Drawing.Size(23, 22);
        toolStripButton4.Text = "Options";
        toolStripButton4.Click += new System.EventHandler(this.btnAdd_Click);
        // 
        // toolStripButton3
        // 
        toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton3.Image = (System.Drawing.Image)resources.GetObject("toolStripButton3.Image");
        toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton3.Name = "toolStripButton3";
        toolStripButton3.Size = new System.Drawing.Size(23, 22);
        toolStripButton3.Text = "Add Blog";
        toolStripButton3.Click += new System.EventHandler(this.btnEditBlog_Click);
        // 
        // toolStripButton1
        // 
        toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton1.Image = (System.Drawing.Image)resources.GetObject("toolStripButton1.Image");
        toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton1.Name = "toolStripButton1";
        toolStripButton1.Size = new System.Drawing.Size(23, 22);
        toolStripButton1.Text = "Load Opml";
        toolStripButton1.Click += new System.EventHandler(this.btnDeleteCheckedBlogs_Click);
        // 
        // toolStripSeparator5
        // 
        toolStripSeparator5.Name = "toolStripSeparator5";
        toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
        // 
        // toolStripButton5
        // 
        toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton5.Image = (System.Drawing.Image)resources.GetObject("toolStripButton5.Image");
        toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton5.Name = "toolStripButton5";
        toolStripButton5.Size = new System.Drawing.Size(23, 22);
        toolStripButton5.Text = "Word Wrap";
        toolStripButton5.Click += new System.EventHandler(this.btnConvertChecked_Click);
        // 
        // toolStripButton6
        // 
        toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton6.Image = (System.Drawing.Image)resources.GetObject("toolStripButton6.Image");
        toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton6.Name = "toolStripButton6";
        toolStripButton6.Size = new System.Drawing.Size(23, 22);
        toolStripButton6.Text = "Rich Text";
        toolStripButton6.Click += new System.EventHandler(this.btnStopAct_Click);
        // 
        // toolStripSeparator2
        // 
        toolStripSeparator2.Name = "toolStripSeparator2";
        toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
        // 
        // toolStripButton7
        // 
        toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton7.Image = (System.Drawing.Image)resources.GetObject("toolStripButton7.Image");
        toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton7.Name = "toolStripButton7";
        toolStripButton7.Size = new System.Drawing.Size(23, 22);
        toolStripButton7.Text = "Waiting List";
        toolStripButton7.Click += new System.EventHandler(this.btnWaitModel_Click);
        // 
        // toolStripButton10
        // 
        toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton10.Image = (System.Drawing.Image)resources.GetObject("toolStripButton10.Image");
        toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton10.Name = "toolStripButton10";
        toolStripButton10.Size = new System.Drawing.Size(23, 22);
        toolStripButton10.Text = "Model";
        toolStripButton10.Click += new System.EventHandler(this.btnClearCheckedEntries_Click);
        // 
        // toolStripButton12
        // 
        toolStripButton12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton12.Image = (System.Drawing.Image)resources.GetObject("toolStripButton12.Image");
        toolStripButton12.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton12.Name = "toolStripButton12";
        toolStripButton12.Size = new System.Drawing.Size(23, 22);
        toolStripButton12.Text = "Text";
        toolStripButton12.Click += new System.EventHandler(this.btnInitDatabase_Click);
        // 
        // toolStripSeparator3
        // 
        toolStripSeparator3.Name = "toolStripSeparator3";
        toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
        // 
        // toolStripButton13
        // 
        toolStripButton13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton13.Image = (System.Drawing.Image)resources.GetObject("toolStripButton13.Image");
        toolStripButton13.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton13.Name = "toolStripButton13";
        toolStripButton13.Size = new System.Drawing.Size(23, 22);
        toolStripButton13.Text = "Word Wrap";
        toolStripButton13.Click += new System.EventHandler(this.btnImportChecked_Click);
        // 
        // toolStripSeparator6
        // 
        toolStripSeparator6.Name = "toolStripSeparator6";
        toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
        // 
        // toolStripButton15
        // 
        toolStripButton15.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton15.Image = (System.Drawing.Image)resources.GetObject("toolStripButton15.Image");
        toolStripButton15.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton15.Name = "toolStripButton15";
        toolStripButton15.Size = new System.Drawing.Size(23, 22);
        toolStripButton15.Text = "Stop";
        toolStripButton15.Click += new System.EventHandler(this.btnRefresh_Click);
        // 
        // toolStripButton14
        // 
        toolStripButton14.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton14.Image = (System.Drawing.Image)resources.GetObject("toolStripButton14.Image");
        toolStripButton14.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton14.Name = "toolStripButton14";
        toolStripButton14.Size = new System.Drawing.Size(23, 22);
        toolStripButton14.Text = "Clear List";
        toolStripButton14.Click += new System.EventHandler(this.mnuCleanListView_Click);
        // 
        // toolStripButton16
        // 
        toolStripButton16.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton16.Image = (System.Drawing.Image)resources.GetObject("toolStripButton16.Image");
        toolStripButton16.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton16.Name = "toolStripButton16";
        toolStripButton16.Size = new System.Drawing.Size(23, 22);
        toolStripButton16.Text = "Result";
        toolStripButton16.Click += new System.EventHandler(this.mnuCleanLockedList_Click);
        // 
        // toolStripSeparator4
        // 
        toolStripSeparator4.Name = "toolStripSeparator4";
        toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
        // 
        // toolStripButton17
        // 
        toolStripButton17.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        toolStripButton17.Image = (System.Drawing.Image)resources.GetObject("toolStripButton17.Image");
        toolStripButton17.ImageTransparentColor = System.Drawing.Color.Magenta;
        toolStripButton17.Name = "toolStripButton17";
        toolStripButton17.Size = new System.Drawing.Size(23, 22);
        toolStripButton17.Text = "User Guide";
        toolStripButton17.Click += new System.EventHandler(this.btnAbout_Click);
        // 
        // mnuRegTree
        // 
        mnuRegTree.Items.AddRange(new ToolStripItem[] {
        mnuAddItem,
        toolPlus,
        toolMinus,
        mnuRegTreeSep1,
        mnuSelectAll,
        mnuResetSel,
        mnuRegTreeSep2,
        mnuQueueSelected,
        mnuImportSelected,
        mnuRegTreeSep3,
        mnuConfig});
        mnuRegTree.Name = "mnuRegTree";
        mnuRegTree.Size = new System.Drawing.Size(178, 198);
        // 
        // mnuAddItem
        // 
        mnuAddItem.Image = (System.Drawing.Image)resources.GetObject("mnuAddItem.Image");
        mnuAddItem.Name = "mnuAddItem";
        mnuAddItem.Size = new System.Drawing.Size(177, 22);
        mnuAddItem.Text = "Add Blog";
        mnuAddItem.Click += new System.EventHandler(this.convertSelectedBlog_Click);
        // 
        // toolPlus
        // 
        toolPlus.Image = (System.Drawing.Image)resources.GetObject("toolPlus.Image");
        toolPlus.Name = "toolPlus";
        toolPlus.Size = new System.Drawing.Size(177, 22);
        toolPlus.Text = "Check All";
        toolPlus.Click += new System.EventHandler(this.toolPlus_Click);
        // 
        // toolMinus
        // 
        toolMinus.BackColor = System.Drawing.Color.Transparent;
        toolMinus.Image = (System.Drawing.Image)resources.GetObject("toolMinus.Image");
        toolMinus.Name = "toolMinus";
        toolMinus.Size = new System.Drawing.Size(177, 22);
        toolMinus.Text = "Remove Blog";
        toolMinus.Click += new System.EventHandler(this.toolMinus_Click);
        // 
        // mnuRegTreeSep1
        // 
        mnuRegTreeSep1.Name = "mnuRegTreeSep1";
        mnuRegTreeSep1.Size = new System.Drawing.Size(174, 6);
        // 
        // mnuSelectAll
        // 
        mnuSelectAll.Image = (System.Drawing.Image)resources.GetObject("mnuSelectAll.Image");
        mnuSelectAll.Name = "mnuSelectAll";
        mnuSelectAll.Size = new System.Drawing.Size(177, 22);
        mnuSelectAll.Text = ResourceStrings.LookupString(-811611070);
        mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
        // 
        // mnuResetSel
        // 
        mnuResetSel.Image = (System.Drawing.Image)resources.GetObject("mnuResetSel.Image");
        mnuResetSel.Name = "mnuResetSel";
        mnuResetSel.Size = new System.Drawing.Size(177, 22);
        mnuResetSel.Text = "Delete Blog";
        mnuResetSel.Click += new System.EventHandler(this.deleteCurrentBlog_Click);
        // 
        // mnuRegTreeSep2
        // 
        mnuRegTreeSep2.Name = "mnuRegTreeSep2";
        mnuRegTreeSep2.Size = new System.Drawing.Size(174, 6);
        // 
        // mnuQueueSelected
        // 
        mnuQueueSelected.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811612493));
        mnuQueueSelected.Name = ResourceStrings.LookupString(-811613842);
        mnuQueueSelected.Size = new System.Drawing.Size(177, 22);
        mnuQueueSelected.Text = ResourceStrings.LookupString(-811613945);
        mnuQueueSelected.Click += new System.EventHandler(this.mnuQueueSelected_Click);
        // 
        // mnuImportSelected
        // 
        mnuImportSelected.Image = (System.Drawing.Image)resources.GetObject(ResourceStrings.LookupString(-811613912));
        mnuImportSelected.Name = ResourceStrings.LookupString(-811613899);
        mnuImportSelected.Size = new System.Drawing.Size(177, 22);
        mnuImportSelected.Text = ResourceStrings.LookupString(-811611778);
        mnuImportSelected.Click += new System.EventHandler(this.mnuImportSelected_Click);
        // 
        // mnuRegTreeSep3
        // 
        mnuRegTreeSep3.Name = ResourceStrings.LookupString(-811613736);
        mnuRegTreeSep3.Size = new System.Drawing.Size(174, 6);
        // 
        // mnuConfig
        // 
        mnuConfig.Image = (System.Drawing.Image)resources.GetObject("mnuConfig.Image");
        mnuConfig.Name = "mnuConfig";
        mnuConfig.Size = new System.Drawing.Size(177, 22);
        mnuConfig.Text = ResourceStrings.LookupString(-811612075);
        mnuConfig.Click += new System.EventHandler(this.clearCurrentEntries_Click);
        // 
        // tlmgList
        // 
        tlmgList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("tlmgList.ImageStream");
        tlmgList.TransparentColor = System.Drawing.Color.Transparent;
        tlmgList.Images.SetKeyName(0, "Check_Ready.GIF");
        tlmgList.Images.SetKeyName(1, "Check_Run.GIF");
        tlmgList.Images.SetKeyName(2, "Check_NG.GIF");
        tlmgList.Images.SetKeyName(3, "Check_OK.GIF");
        tlmgList.Images.SetKeyName(4, "modelid.BMP");
        tlmgList.Images.SetKeyName(5, "modelname.BMP");
        tlmgList.Images.SetKeyName(6, "status.BMP");
        tlmgList.Images.SetKeyName(7, "User-Group-Male-icon.png");
        tlmgList.Images.SetKeyName(8, "תstock-illu-model-bride1.png");
        tlmgList.Images.SetKeyName(9, "male-reservation-edit2.png");
        // 
        // mnuSplitter
        // 
        mnuSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
        mnuSplitter.Location = new System.Drawing.Point(0, 49);
        mnuSplitter.Margin = new System.Windows.Forms.Padding(50);
        mnuSplitter.Name = "mnuSplitter";
        mnuSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // mnuSplitter.Panel1
        // 
        mnuSplitter.Panel1.Controls.Add(tRegTreeView);
        mnuSplitter.Panel1.Padding = new System.Windows.Forms.Padding(10);
        // 
        // mnuSplitter.Panel2
        // 
        mnuSplitter.Panel2.Controls.Add(tListView);
        mnuSplitter.Panel2.Padding = new System.Windows.Forms.Padding(10);
        mnuSplitter.Size = new System.Drawing.Size(773, 487);
        mnuSplitter.SplitterDistance = 243;
        mnuSplitter.TabIndex = 4;
        // 
        // mnuList
        // 
        mnuList.Items.AddRange(new ToolStripItem[] {
        context3,
        mnuDelSelected});
        mnuList.Name = "mnuList";
        mnuList.Size = new System.Drawing.Size(159, 48);
        // 
        // context3
        // 
        context3.Image = (System.Drawing.Image)resources.GetObject("context3.Image");
        context3.Name = "context3";
        context3.Size = new System.Drawing.Size(158, 22);
        context3.Text = "Copy Select";
        context3.Click += new System.EventHandler(this.context3_Click);
        // 
        // mnuDelSelected
        // 
        mnuDelSelected.Image = (System.Drawing.Image)resources.GetObject("mnuDelSelected.Image");
        mnuDelSelected.Name = "mnuDelSelected";
        mnuDelSelected.Size = new System.Drawing.Size(158, 22);
        mnuDelSelected.Text = "Remove Select";
        mnuDelSelected.Click += new System.EventHandler(this.mnuDelSelected_Click);
        // 
        // toolStripStatusLabel1
        // 
        toolStripStatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
        toolStripStatusLabel1.BorderStyle = Border3DStyle.Etched;
        toolStripStatusLabel1.Name = "toolStripStatusLabel1";
        toolStripStatusLabel1.Size = new System.Drawing.Size(56, 17);
        toolStripStatusLabel1.Text = "WaitList: ";
        // 
        // tRegTreeView
        // 
        tRegTreeView.CheckBoxes = true;
        tRegTreeView.ContextMenuStrip = mnuRegTree;
        tRegTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
        tRegTreeView.Location = new System.Drawing.Point(10, 10);
        tRegTreeView.Name = "tRegTreeView";
        tRegTreeView.Size = new System.Drawing.Size(753, 223);
        tRegTreeView.TabIndex = 1;
        tRegTreeView.UseCompatibleStateImageBehavior = false;
        // 
        // tListView
        // 
        tListView.Columns.AddRange(new ColumnHeader[] {
        tListViewKeyColumn});
        tListView.ContextMenuStrip = mnuList;
        tListView.Dock = System.Windows.Forms.DockStyle.Fill;
        tListView.Location = new System.Drawing.Point(10, 10);
        tListView.Name = "tListView";
        tListView.Size = new System.Drawing.Size(753, 220);
        tListView.SmallImageList = tlmgList;
        tListView.TabIndex = 1;
        tListView.UseCompatibleStateImageBehavior = false;
        tListView.View = System.Windows.Forms.View.Details;
        // 
        // tListViewKeyColumn
        // 
        tListViewKeyColumn.Text = "Message";
        tListViewKeyColumn.Width = 600;
        // 
        // ApplicationHost
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(773, 558);
        Controls.Add(mnuSplitter);
        Controls.Add(mnuTool2);
        Controls.Add(tStatus);
        Controls.Add(mnuMain);
        Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
        MainMenuStrip = mnuMain;
        Name = "ApplicationHost";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "Blogger-To-CHM Converter";
        Load += new System.EventHandler(this.ApplicationHost_Load);
        Shown += new System.EventHandler(this.ApplicationHost_Shown);
        Activated += new System.EventHandler(this.ApplicationHost_Activated);
        FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ApplicationHost_FormClosed);
        Resize += new System.EventHandler(this.ApplicationHost_Resize);
        mnuMain.ResumeLayout(false);
        mnuMain.PerformLayout();
        tStatus.ResumeLayout(false);
        tStatus.PerformLayout();
        mnuTool2.ResumeLayout(false);
        mnuTool2.PerformLayout();
        mnuRegTree.ResumeLayout(false);
        mnuSplitter.Panel1.ResumeLayout(false);
        mnuSplitter.Panel2.ResumeLayout(false);
        mnuSplitter.ResumeLayout(false);
        mnuList.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
    
    #endregion


    #region public

    /// <summary>
    /// Returns the blog list pane. mnuCleanListView_Click and mnuCleanLockedList_Click also reach
    /// the rows through it.
    /// </summary>
    public BufferedListView GetItemList()
    {
        return tRegTreeView;
    }


    /// <summary>
    /// Returns the message list pane so other code can add log rows to it.
    /// </summary>
    public BufferedListView GetLogList()
    {
        return tListView;
    }


    public void AddToConversionQueue(int blogId)
    {
        // The id becomes a string to match the string ids the handlers take from row Tags, for
        // example 42 becomes "42".
        ConversionQueue.Add(blogId.ToString());
    }


    /// <summary>
    /// An imported post is already stored and the setting says stop: the running import stops
    /// at this post.
    /// </summary>
    public void ReportExisting(int position)
    {
        // The position goes unchanged to WorkQueue, which queueBlogImport fills and starts.
        WorkQueue.StopAt(position);
    }


    /// <summary>
    /// Called when InitializeDatabase is done: the blog list is loaded anew.
    /// </summary>
    public void OnDatabaseReady()
    {
        StartRefreshThread();
    }

    #endregion


    #region [ Thread Start ]

    /// <summary>
    /// Each call starts a new foreground thread running refreshBlogList. Nothing tracks or joins
    /// these threads, so calls made close together can run refreshes at the same time.
    /// </summary>
    public void StartRefreshThread( )
    {
        new Thread(new ThreadStart(refreshBlogList)).Start( );
    }
    /// <summary>
    /// Starts a new thread that runs updateStatusBar once; refreshBlogList calls it after each
    /// reload.
    /// </summary>
    public void StartStatusBarThread( )
    {
        new Thread(new ThreadStart(updateStatusBar)).Start( );
    }

    #endregion


    #region [ Menu handler ]
    private void mnuAbout_Click(object sender, EventArgs e)
    {
        // The using block disposes the modal About dialog once it closes.
        using(var dlg = new AboutDialog())
        {
            dlg.ShowDialog();
        }
    }

    /// <summary>
    /// The toolbar wrappers below ignore their sender and forward to a menu handler with this and
    /// EventArgs.Empty; the handler each one reaches is the wiring that counts, not the wrapper's
    /// name.
    /// </summary>
    private void btnAbout_Click(object sender, EventArgs e)
    {
        this.mnuAbout_Click(this, EventArgs.Empty);
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
        mnuAddBlog_Click(this, EventArgs.Empty);
    }

    private void btnInitDatabase_Click(object sender, EventArgs e)
    {
        mnuInitDatabase_Click(this, EventArgs.Empty);
    }

    private void btnWaitModel_Click(object sender, EventArgs e)
    {
        mnuWaitModel_Click(this, EventArgs.Empty);
    }

    private void btnDeleteCheckedBlogs_Click(object sender, EventArgs e)
    {
        deleteCheckedBlogs_Click(this, EventArgs.Empty);
    }

    /// <summary>
    /// Forwards to mnuHighLighter_Click, which opens the editor for the first selected blog.
    /// </summary>
    private void btnEditBlog_Click(object sender, EventArgs e)
    {
        mnuHighLighter_Click(this, EventArgs.Empty);
    }

    private void btnConvertChecked_Click(object sender, EventArgs e)
    {
        convertCheckedBlogs_Click(this, EventArgs.Empty);
    }

    /// <summary>
    /// Forwards to mnuStopAction_Click, which stops ConversionQueue.
    /// </summary>
    private void btnStopAct_Click(object sender, EventArgs e)
    {
        mnuStopAction_Click(this, EventArgs.Empty);
    }

    private void btnImportChecked_Click(object sender, EventArgs e)
    {
        mnuImportChecked_Click(this, EventArgs.Empty);
    }

    private void mnuDelSelected_Click(object sender, EventArgs e)
    {
        // Removes every row of the message list whatever the selection is, inside Begin/EndUpdate
        // so the list redraws once.
        tListView.BeginUpdate();
        tListView.Items.Clear();
        tListView.EndUpdate();
    }

    private void mnuInitDatabase_Click(object sender, EventArgs e)
    {
        // Starts the database initialization and returns without waiting for it.
        SqliteStore.InitializeDatabaseAsync();
    }

    private void context3_Click(object sender, EventArgs e)
    {
        // Does nothing when no row is selected; with several selected, only the first row's text
        // is copied.
        if (tListView.SelectedItems.Count > 0)
        {
            Clipboard.SetText(tListView.SelectedItems[0].Text);
        }
    }

    private void exportOpml()
    {
        // Runs on the thread started by mnuLoadOpml_Click and writes to the path the user picked
        // in exportDialog.
        OpmlExporter exporter = new OpmlExporter();
        exporter.OutputPath(exportDialog.FileName);
        exporter.ExportOpml();
    }

    private void mnuWaitModel_Click(object sender, EventArgs e)
    {
        // Creates a fresh DocumentGenerator for each checked blog and runs it with true; unchecked
        // rows are skipped.
        foreach (ListViewItem item in tRegTreeView.Items)
        {
            if (item.Checked)
            {
                string blogId = item.Tag.ToString();
                DocumentGenerator generator = new DocumentGenerator();
                generator.Key(blogId);
                generator.Run(true);
            }
        }
    }

    private void toolPlus_Click(object sender, EventArgs e)
    {
        // Same generator call as mnuWaitModel_Click, but only for the first selected row.
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            string blogId = tRegTreeView.SelectedItems[0].Tag.ToString();
            DocumentGenerator generator = new DocumentGenerator();
            generator.Key(blogId);
            generator.Run(true);
        }
    }

    private void deleteBlog(string id)
    {
        int blogId;
        // A non-numeric id ends the delete silently, for example "abc" does nothing, while "12"
        // gives blogId 12.
        if (!int.TryParse(id, out blogId))
        {
            return;
        }
        // The name is read before the rows are deleted so the log line at the end can still name
        // the blog.
        string blogName = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811613622) + blogId);
        // && short-circuits, so the second statement runs only when the first returns true, and
        // the reinitialize, refresh and log steps need both to succeed.
        if (SqliteStore.ExecuteSql(ResourceStrings.LookupString(-811613584) + blogId) && SqliteStore.ExecuteSql(ResourceStrings.LookupString(-811613653) + blogId))
        {
            SqliteStore.InitializeDatabaseAsync();
            StartRefreshThread();
            Logger.WriteLog(blogName + ResourceStrings.LookupString(-811613498), Logger.LogLevel.Info);
        }
    }

    private void deleteCheckedBlogs_Click(object sender, EventArgs e)
    {
        // An empty list returns before the confirmation box appears.
        if (tRegTreeView.Items.Count == 0)
        {
            return;
        }
        if (MessageBox.Show("Remove Selected Blog(s)?", "Confirm Remove!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return;
        }
        // Each checked row is deleted one at a time; every successful delete starts its own
        // reinitialize and refresh.
        foreach (ListViewItem item in tRegTreeView.Items)
        {
            if (item.Checked)
            {
                deleteBlog(item.Tag.ToString());
            }
        }
    }

    private void clearCurrentEntries_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.Items.Count == 0)
        {
            return;
        }
        if (MessageBox.Show(ResourceStrings.LookupString(-811613533), "Confirm Remove!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return;
        }
        // The confirmation comes first, so a user can confirm and then nothing happens if no row
        // is selected.
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            clearEntries(tRegTreeView.SelectedItems[0].Tag.ToString());
        }
    }

    private void clearCheckedEntries_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.Items.Count == 0)
        {
            return;
        }
        if (MessageBox.Show(ResourceStrings.LookupString(-811614879), "Confirm Remove!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return;
        }
        // Clears the entries of every checked blog in turn. Each success starts its own refresh
        // thread.
        foreach (ListViewItem item in tRegTreeView.Items)
        {
            if (item.Checked)
            {
                clearEntries(item.Tag.ToString());
            }
        }
    }

    private void deleteCurrentBlog_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.Items.Count == 0)
        {
            return;
        }
        if (MessageBox.Show("Remove Current Selected Blog?", "Confirm Remove!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return;
        }
        // Only the first selected row is deleted, even when several rows are selected.
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            deleteBlog(tRegTreeView.SelectedItems[0].Tag.ToString());
        }
    }

    private void mnuHighLighter_Click(object sender, EventArgs e)
    {
        editSelectedBlog();
    }

    private void editSelectedBlog()
    {
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            string blogId = tRegTreeView.SelectedItems[0].Tag.ToString();
            // int.Parse throws a FormatException on a non-numeric Tag, unlike the TryParse used by
            // deleteBlog and clearEntries.
            openEntryEditor(true, int.Parse(blogId));
        }
    }

    private void mnuSelectAll_Click(object sender, EventArgs e)
    {
        // Runs the same code as mnuHighLighter_Click: it opens the editor for the first selected
        // blog.
        editSelectedBlog();
    }

    private void clearEntries(string id)
    {
        int blogId;
        if (!int.TryParse(id, out blogId))
        {
            return;
        }
        // Runs the per-blog statement, which is also the second statement in deleteBlog, and then
        // a statement that takes no id; the refresh runs only if both return true.
        if (SqliteStore.ExecuteSql(ResourceStrings.LookupString(-811613653) + blogId) && SqliteStore.ExecuteSql(ResourceStrings.LookupString(-811614741)))
        {
            StartRefreshThread();
            // Lets the message loop process pending messages right after the refresh thread
            // starts.
            Application.DoEvents();
        }
    }

    private void mnuExit_Click(object sender, EventArgs e)
    {
        // Ends the process at once with exit code 1, without closing the form normally.
        System.Environment.Exit(1);
    }

    private void mnuLoadOpml_Click(object sender, EventArgs e)
    {
        // Despite the menu name, this shows a save dialog and exports OPML on a new thread, so the
        // window stays responsive during the export.
        exportDialog.Filter = "OPML files (*.opml)|*.opml";
        if (exportDialog.ShowDialog() == DialogResult.OK)
        {
            new Thread(exportOpml).Start();
        }
    }

    private void ApplicationHost_Activated(object sender, EventArgs e)
    {
        
    }

    private void ApplicationHost_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Stops conversion work before the form is disposed and the process ends with exit code 1.
        ConversionQueue.Stop();
        if (Instance != null) Instance.Dispose();
        System.Environment.Exit(1);
    }

    private void ApplicationHost_Load(object sender, EventArgs e)
    {
        // Load fires before Shown, so these settings are in place before doLoadAndInit starts the
        // startup sequence.
        EmptyHolder.LoadFromConfig();
    }

    private void ApplicationHost_Resize(object sender, EventArgs e)
    {
        try
        {
            // Keeps the Message column 25 pixels narrower than the list, for example a list 753
            // wide gives a column 728 wide. Any exception, such as one from a list with no
            // columns, is swallowed.
            tListView.Columns[0].Width = tListView.Width - 25;
        }
        catch { }
    }

    private void ApplicationHost_Shown(object sender, EventArgs e)
    {
        doLoadAndInit();
    }

    private void doLoadAndInit()
    {
        // Startup order: start the blog list refresh, size the log column, find the help compiler
        // folder, load StatusHolder, then run StartupTasks. The DoEvents calls between steps let
        // the window repaint and handle input.
        StartRefreshThread();
        Application.DoEvents();

        ApplicationHost_Resize(this, EventArgs.Empty);
        Application.DoEvents();

        ProjectRunner.FindHelpCompilerFolder();
        Application.DoEvents();

        StatusHolder.Load();
        Application.DoEvents();

        StartupTasks.Run();
        Application.DoEvents();
    }

    private void mnuAddBlog_Click(object sender, EventArgs e)
    {
        // false and 0 open the editor in add mode with no existing blog.
        openEntryEditor(false, 0);
    }

    private void mnuOpt_Click(object sender, EventArgs e)
    {
        using (var editor = new ConfigEditor())
        {
            // Fifteen pairs of resource strings are passed to the editor through Descriptions
            // before it opens.
            List<KeyValuePair<String, String>> optionList = new List<KeyValuePair<String, String>>();

            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811606319), ResourceStrings.LookupString(-811615111)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811606288), ResourceStrings.LookupString(-811615032)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811598403), ResourceStrings.LookupString(-811615095)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811615049), ResourceStrings.LookupString(-811614358)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811604148), ResourceStrings.LookupString(-811614451)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811604027), ResourceStrings.LookupString(-811614406)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811604164), ResourceStrings.LookupString(-811614254)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811600262), ResourceStrings.LookupString(-811614221)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811608346), ResourceStrings.LookupString(-811614313)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811614278), ResourceStrings.LookupString(-811614644)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811600222), ResourceStrings.LookupString(-811614610)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811601588), ResourceStrings.LookupString(-811614601)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811601557), ResourceStrings.LookupString(-811614704)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811601539), ResourceStrings.LookupString(-811614658)));
            optionList.Add(new KeyValuePair<String, String>(ResourceStrings.LookupString(-811601637), ResourceStrings.LookupString(-811614504)));

            editor.Descriptions = optionList;
            // Shown modally with this window as owner; the using block disposes the editor when it
            // closes.
            editor.ShowDialog(this);
        }
        // Makes later reads of appSettings fetch the values again from the config file, so changes
        // saved in the editor take effect without a restart.
        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
    }

    private void refreshBlogList()
    {
        // Runs on the thread started by StartRefreshThread. It loads the blog list into
        // tRegTreeView, so the column order here sets the SubItems indexes used elsewhere.
        BufferedListView listView = tRegTreeView;
        String propertyName = "listviewAutoSizeColumn";
        List<UiHelper.ColumnInfo> columns = new List<UiHelper.ColumnInfo>();
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811615821), Field = ResourceStrings.LookupString(-811616182) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616191), Field = ResourceStrings.LookupString(-811616162) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616149), Field = ResourceStrings.LookupString(-811616155) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616246), Field = ResourceStrings.LookupString(-811616246) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616230), Field = ResourceStrings.LookupString(-811616230) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616213), Field = ResourceStrings.LookupString(-811616213) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616218), Field = ResourceStrings.LookupString(-811616218) });
        columns.Add(new UiHelper.ColumnInfo { Header = ResourceStrings.LookupString(-811616201), Field = ResourceStrings.LookupString(-811616201) });

        // Fills the view from SqliteStore.LoadAllNames(), using the eight columns above and the
        // named key fields.
        UiHelper.Populate(listView, propertyName, columns, ResourceStrings.LookupString(-811616182), ResourceStrings.LookupString(-811616059), SqliteStore.LoadAllNames(), false);
        // Fixed widths for the eight columns: 20, 200, five of 70, and 90 pixels.
        tRegTreeView.SetColumnWidth(0, 20);
        tRegTreeView.SetColumnWidth(1, 200);
        tRegTreeView.SetColumnWidth(2, 70);
        tRegTreeView.SetColumnWidth(3, 70);
        tRegTreeView.SetColumnWidth(4, 70);
        tRegTreeView.SetColumnWidth(5, 70);
        tRegTreeView.SetColumnWidth(6, 70);
        tRegTreeView.SetColumnWidth(7, 90);
        Logger.WriteLog(ResourceStrings.LookupString(-811616043) + AppPaths.GetAppFileSizeText(), Logger.LogLevel.Info);

        // After the list is filled, the detail columns load on their own thread and the status bar
        // is refreshed on another.
        new Thread(loadDetailColumns).Start();
        StartStatusBarThread();
    }

    private void mnuCheckAll_Click(object sender, EventArgs e)
    {
        // Checks every row of the blog list; the menu item wired to this handler is labeled Stop
        // Action.
        foreach (ListViewItem item in tRegTreeView.Items)
        {
            item.Checked = true;
        }
    }

    /// <summary>
    /// Opens the entry editor as a modal dialog. Add Blog calls it with false and 0; edit calls it
    /// with true and the blog's numeric id.
    /// </summary>
    private static void openEntryEditor(bool editMode, int blogId)
    {
        using (var view = new EntryEditorForm())
        {
            view.SetEditMode(editMode);
            view.SetEntryId(blogId);
            view.ShowDialog();
        }
    }

    /// <summary>
    /// Queues the first selected blog as a one-item list and then starts the queue.
    /// </summary>
    private void convertSelectedBlog_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            string blogId = tRegTreeView.SelectedItems[0].Tag.ToString();
            List<string> blogIds = new List<string>();
            blogIds.Add(blogId);
            ConversionQueue.Add(blogIds);
            ConversionQueue.Start();
        }
    }

    private void convertCheckedBlogs_Click(object sender, EventArgs e)
    {
        // The list of checked ids may be empty; it is still added and the queue still started.
        List<String> blogIds = new List<String>();
        foreach (ListViewItem item in tRegTreeView.Items)
        {
            if (item.Checked)
            {
                blogIds.Add(item.Tag.ToString());
            }
        }

        ConversionQueue.Add(blogIds);
        ConversionQueue.Start();
    }

    private void mnuStopAction_Click(object sender, EventArgs e)
    {
        ConversionQueue.Stop();
    }

    private void btnClearCheckedEntries_Click(object sender, EventArgs e)
    {
        clearCheckedEntries_Click(this, EventArgs.Empty);
    }

    private static void loadDetailColumns()
    {
        // Static and run on its own thread from refreshBlogList; a new ImportJob shows its detail
        // columns and then starts its refresh.
        ImportJob job = new ImportJob();
        job.ShowDetailColumns(true);
        job.StartRefresh();
    }

    /// <summary>
    /// Sends one blog to two queues in turn: first WorkQueue, then ImportQueue with IsSelected
    /// false, and each queue is started right after its item is added.
    /// </summary>
    static void queueBlogImport(string blogId)
    {
        List<String> blogIds = new List<String>();
        blogIds.Add(blogId);
        WorkQueue.AddItems(blogIds);
        WorkQueue.Process();
        List<ImportQueue.QueuedItem> newItem = new List<ImportQueue.QueuedItem>();
        newItem.Add(new ImportQueue.QueuedItem { PageId = blogId, IsSelected = false });
        ImportQueue.AddItems(newItem);
        ImportQueue.Process();
    }

    private void updateStatusBar( )
    {
        // Runs once per call on the thread from StartStatusBarThread. The left label gets the
        // request URL and the right label a prefix plus ConversionQueue.PendingCount().
        UiHelper.SetStatus(tStatus, listStatus, ImportJob.BuildRequestUrl());
        UiHelper.SetStatus(tStatus, toolStripStatusLabel1, ResourceStrings.LookupString(-811616001) + ConversionQueue.PendingCount());
    }

    private void mnuImportSelected_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            string blogId = tRegTreeView.SelectedItems[0].Tag.ToString();
            queueBlogImport(blogId);
        }
    }

    private void mnuImportChecked_Click(object sender, EventArgs e)
    {
        // Calls queueBlogImport once per checked row, so both queues are started again for each
        // blog.
        foreach (ListViewItem item in tRegTreeView.Items)
        {
            if (item.Checked)
            {
                queueBlogImport(item.Tag.ToString());
            }
        }
    }

    private void toolMinus_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            string blogId = tRegTreeView.SelectedItems[0].Tag.ToString();
            // The appended part is a format string with blogId as argument 0, so it names the
            // file after the blog; the folder is added after formatting.
            string folder = Path.GetDirectoryName(Application.ExecutablePath) + ResourceStrings.LookupString(-811603015) + blogId;
            string outputFile = folder + string.Format(ResourceStrings.LookupString(-811606375), blogId);
            // A missing file is logged as a warning with its full path and nothing opens.
            if (!File.Exists(outputFile))
            {
                Logger.WriteLog(ResourceStrings.LookupString(-811606088) + outputFile, Logger.LogLevel.Warning);
                return;
            }
            if (File.Exists(outputFile))
            {
                // Opens the output file with the program the system associates with its type.
                Process.Start(outputFile);
            }
        }
    }

    private void mnuMaintenance_Click(object sender, EventArgs e)
    {
        // Runs the maintenance routine on a new thread so the window stays responsive.
        new Thread(ImportJob.RunMaintenance).Start();
    }

    private void btnRefresh_Click(object sender, EventArgs e)
    {
        StartRefreshThread();
    }

    /// <summary>
    /// Acts on the blog list through GetItemList; rows stay removed only until the next refresh
    /// reloads the list.
    /// </summary>
    private void mnuCleanListView_Click(object sender, EventArgs e)
    {
        GetItemList().BeginUpdate();
        foreach (ListViewItem x in GetItemList().Items)
        {
            // SubItems[6] is the seventh column added in refreshBlogList. Rows showing "-"
            // there are removed from the view only; the database is not touched.
            if (x.SubItems[6].Text == "-")
            {
                x.Remove();
            }
        }
        GetItemList().EndUpdate();
    }

    private void mnuCleanLockedList_Click(object sender, EventArgs e)
    {
        GetItemList().BeginUpdate();
        foreach (ListViewItem x in GetItemList().Items)
        {
            // SubItems[7] is the eighth column added in refreshBlogList. Rows showing "-" there
            // are removed from the view only.
            if (x.SubItems[7].Text == "-")
            {
                x.Remove();
            }
        }
        GetItemList().EndUpdate();
    }

    private void mnuQueueSelected_Click(object sender, EventArgs e)
    {
        if (tRegTreeView.SelectedItems.Count > 0)
        {
            string blogId = tRegTreeView.SelectedItems[0].Tag.ToString();
            List<ImportQueue.QueuedItem> newItem = new List<ImportQueue.QueuedItem>();
            // Unlike queueBlogImport, this queues only to ImportQueue and sets IsSelected to true.
            newItem.Add(new ImportQueue.QueuedItem { PageId = blogId, IsSelected = true });
            ImportQueue.AddItems(newItem);
            ImportQueue.Process();
        }
    }
    #endregion
}

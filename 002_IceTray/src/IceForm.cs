/*
 * The program's main window. It builds the layout and publishes itself and its key parts through
 * static members: MainForm, State, the current Freezer, the tray TabControl and one shared context
 * menu. Other classes reach the current tray and its view through these. The constructor runs in a
 * fixed order: InitializeComponent, then Initialize1 (statics, tabs, pallet), then the first tray
 * is created, load-processed and opened in a Freezer tab, then events are wired, button captions
 * are set and the parts are refreshed. Each tray tab holds one Freezer, and switching tabs
 * reassigns the current one. Tatch buttons run a mode or action on left click and fill the shared
 * menu on right click. The window layout is written to and read from a line-based settings stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using IceTray;
using IceTray.Raws;
using IceTray.Freeze;
using IceTray.Datas;
using IceTray.Files;
using IceTray.Files.IceLoad;
using IceTray.Files.Out;
using IceTray.Images;
using IceTray.OnView;
using IceTray.Act;
using IceTray.IceKey;

using GeneralO;
using IceTray.Raws.Joint;
using IceTray.Parts;
using IceTray.OnView.Rects;

//メインのフォーム
namespace IceTray
{
    /// <summary>
    /// Initialize1 assigns MainForm = this, so every static accessor below reads the controls of
    /// the most recently constructed form.
    /// </summary>
    public class IceForm : Form
    {
        #region define

        private IContainer components;
        private Label labelFPS;
        private Panel trayPanel;
        private Panel toolPanel;
        private Label lbState;
        private Panel panel1;
        private Splitter splitter1;
        private Splitter splitter2;
        private CheckBox cbOverSave;
        private GroupBox viewMenuGroup;
        private PictureBox mainview;
        private ListBox dataList;
        private Tatch tcPosMode;
        private Tatch tcRenew;
        private Tatch tcWatch;
        private Tatch tcRun;
        private Tatch tcOutput;
        private Tatch tcViewStarter;
        private Tatch tcViewPos;
        private Tatch tcSave;
        private TabControl tabTools;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Tatch tcLock;
        private Tatch tcMove;
        private ViewAlphaSelector viewAlphaSelector1;
        private Tatch tcCenter;
        private Tatch tcSerect;
        /// <summary>
        /// The Freezer on the selected tray tab, returned by Free. Freezer_Open sets it at startup
        /// and trTab_SelectedIndexChanged replaces it later. IcePartsRefresh, the handlers and the
        /// My* properties dereference it without a null check, so they rely on the constructor
        /// having set it.
        /// </summary>
        static Freezer free;//フリーザー
        /// <summary>
        /// Created in Initialize1 and docked into trayPanel; Freezer_Open adds one page per
        /// Freezer.
        /// </summary>
        static TabControl trTab;
        /// <summary>
        /// A single menu shared by every right-click handler; each handler clears it before adding
        /// items, so items never pile up across clicks.
        /// </summary>
        static ContextMenuStrip CMS;
        public static object Clip = null;

        public static IceForm MainForm;
        //ステータスラベル
        public static Label State;

        internal static Freezer Free
        {
            get { return free; }
        }

        static FileSystemWatcher _watch;
        /// <summary>
        /// 監視
        /// </summary>
        public static FileSystemWatcher Watch
        {
            set
            {
                // The previous watcher is disposed before being replaced, so at most one watcher
                // set through this property stays alive. Assigning null also disposes the current
                // one.
                if (_watch != null) { _watch.Dispose(); }
                _watch = value;
            }
            get
            {
                return _watch;
            }
        }

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="disposing">破棄</param>
        protected override void Dispose(bool disposing)
        {
            //破棄の際
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            //親の破棄
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitializeComponent()
        {
            this.mainview = new System.Windows.Forms.PictureBox();
            this.labelFPS = new System.Windows.Forms.Label();
            this.trayPanel = new System.Windows.Forms.Panel();
            this.tabTools = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tcSerect = new IceTray.Parts.Tatch();
            this.tcCenter = new IceTray.Parts.Tatch();
            this.tcMove = new IceTray.Parts.Tatch();
            this.tcLock = new IceTray.Parts.Tatch();
            this.tcPosMode = new IceTray.Parts.Tatch();
            this.tcWatch = new IceTray.Parts.Tatch();
            this.tcRenew = new IceTray.Parts.Tatch();
            this.tcRun = new IceTray.Parts.Tatch();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dataList = new System.Windows.Forms.ListBox();
            this.toolPanel = new System.Windows.Forms.Panel();
            this.lbState = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.viewMenuGroup = new System.Windows.Forms.GroupBox();
            this.viewAlphaSelector1 = new IceTray.Parts.ViewAlphaSelector();
            this.tcSave = new IceTray.Parts.Tatch();
            this.tcOutput = new IceTray.Parts.Tatch();
            this.tcViewPos = new IceTray.Parts.Tatch();
            this.tcViewStarter = new IceTray.Parts.Tatch();
            this.cbOverSave = new System.Windows.Forms.CheckBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.splitter2 = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.mainview)).BeginInit();
            this.tabTools.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.toolPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.viewMenuGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainview
            // 
            this.mainview.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.mainview.BackColor = System.Drawing.SystemColors.Info;
            this.mainview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mainview.Location = new System.Drawing.Point(10, 10);
            this.mainview.Name = "mainview";
            this.mainview.Size = new System.Drawing.Size(647, 363);
            this.mainview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.mainview.TabIndex = 0;
            this.mainview.TabStop = false;
            // 
            // labelFPS
            // 
            this.labelFPS.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.labelFPS.AutoSize = true;
            this.labelFPS.Location = new System.Drawing.Point(668, 23);
            this.labelFPS.Name = "labelFPS";
            this.labelFPS.Size = new System.Drawing.Size(42, 15);
            this.labelFPS.TabIndex = 3;
            this.labelFPS.Text = "24fps";
            this.labelFPS.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.labelFPS_MouseDoubleClick);
            this.labelFPS.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelFPS_MouseUp);
            // 
            // trayPanel
            // 
            this.trayPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.trayPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.trayPanel.Location = new System.Drawing.Point(0, 0);
            this.trayPanel.Name = "trayPanel";
            this.trayPanel.Size = new System.Drawing.Size(926, 174);
            this.trayPanel.TabIndex = 10;
            // 
            // tabTools
            // 
            this.tabTools.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabTools.Controls.Add(this.tabPage1);
            this.tabTools.Controls.Add(this.tabPage2);
            this.tabTools.Location = new System.Drawing.Point(5, 3);
            this.tabTools.Name = "tabTools";
            this.tabTools.SelectedIndex = 0;
            this.tabTools.Size = new System.Drawing.Size(161, 385);
            this.tabTools.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.tcSerect);
            this.tabPage1.Controls.Add(this.tcCenter);
            this.tabPage1.Controls.Add(this.tcMove);
            this.tabPage1.Controls.Add(this.tcLock);
            this.tabPage1.Controls.Add(this.tcPosMode);
            this.tabPage1.Controls.Add(this.tcWatch);
            this.tabPage1.Controls.Add(this.tcRenew);
            this.tabPage1.Controls.Add(this.tcRun);
            this.tabPage1.Location = new System.Drawing.Point(4, 4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(153, 356);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Tool";
            // 
            // tcSerect
            // 
            this.tcSerect.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcSerect.FontCenter = false;
            this.tcSerect.Location = new System.Drawing.Point(10, 240);
            this.tcSerect.Name = "tcSerect";
            this.tcSerect.On = false;
            this.tcSerect.Size = new System.Drawing.Size(69, 25);
            this.tcSerect.SwitchMode = true;
            this.tcSerect.TabIndex = 39;
            this.tcSerect.UnUse = false;
            this.tcSerect.SubTatchMode = true;
            this.tcSerect.MouseDown += new MouseEventHandler(this.tcSerect_MouseDown);
            // 
            // tcCenter
            // 
            this.tcCenter.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcCenter.FontCenter = false;
            this.tcCenter.Location = new System.Drawing.Point(84, 240);
            this.tcCenter.Name = "tcCenter";
            this.tcCenter.On = false;
            this.tcCenter.Size = new System.Drawing.Size(69, 25);
            this.tcCenter.SwitchMode = true;
            this.tcCenter.TabIndex = 36;
            this.tcCenter.UnUse = false;
            this.tcCenter.SubTatchMode = true;
            this.tcCenter.MouseDown += new MouseEventHandler(this.tcCenter_MouseDown);
            // 
            // tcMove
            // 
            this.tcMove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcMove.FontCenter = false;
            this.tcMove.Location = new System.Drawing.Point(84, 203);
            this.tcMove.Name = "tcMove";
            this.tcMove.On = false;
            this.tcMove.Size = new System.Drawing.Size(69, 31);
            this.tcMove.SwitchMode = true;
            this.tcMove.TabIndex = 0;
            this.tcMove.UnUse = false;
            this.tcMove.SubTatchMode = true;
            this.tcMove.MouseDown += new MouseEventHandler(this.tcMove_MouseDown);
            // 
            // tcLock
            // 
            this.tcLock.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcLock.FontCenter = false;
            this.tcLock.Location = new System.Drawing.Point(10, 203);
            this.tcLock.Name = "tcLock";
            this.tcLock.On = false;
            this.tcLock.Size = new System.Drawing.Size(69, 31);
            this.tcLock.SwitchMode = true;
            this.tcLock.TabIndex = 0;
            this.tcLock.UnUse = false;
            this.tcLock.SubTatchMode = true;
            // 
            // tcPosMode
            // 
            this.tcPosMode.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcPosMode.FontCenter = true;
            this.tcPosMode.Location = new System.Drawing.Point(82, 113);
            this.tcPosMode.Margin = new System.Windows.Forms.Padding(2);
            this.tcPosMode.Name = "tcPosMode";
            this.tcPosMode.On = false;
            this.tcPosMode.Size = new System.Drawing.Size(69, 33);
            this.tcPosMode.SwitchMode = true;
            this.tcPosMode.TabIndex = 30;
            this.tcPosMode.UnUse = false;
            this.tcPosMode.SubTatchMode = false;
            this.tcPosMode.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tcPosMode_MouseDown);
            // 
            // tcWatch
            // 
            this.tcWatch.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcWatch.Enabled = false;
            this.tcWatch.FontCenter = false;
            this.tcWatch.Location = new System.Drawing.Point(8, 62);
            this.tcWatch.Margin = new System.Windows.Forms.Padding(2);
            this.tcWatch.Name = "tcWatch";
            this.tcWatch.On = false;
            this.tcWatch.Size = new System.Drawing.Size(70, 34);
            this.tcWatch.SwitchMode = true;
            this.tcWatch.TabIndex = 33;
            this.tcWatch.UnUse = false;
            this.tcWatch.SubTatchMode = false;
            this.tcWatch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tcWatch_MouseDown);
            // 
            // tcRenew
            // 
            this.tcRenew.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcRenew.FontCenter = false;
            this.tcRenew.Location = new System.Drawing.Point(81, 15);
            this.tcRenew.Margin = new System.Windows.Forms.Padding(2);
            this.tcRenew.Name = "tcRenew";
            this.tcRenew.On = false;
            this.tcRenew.Size = new System.Drawing.Size(70, 34);
            this.tcRenew.SwitchMode = false;
            this.tcRenew.TabIndex = 34;
            this.tcRenew.UnUse = false;
            this.tcRenew.SubTatchMode = false;
            this.tcRenew.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tcRenew_MouseDown);
            // 
            // tcRun
            // 
            this.tcRun.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.tcRun.Enabled = false;
            this.tcRun.FontCenter = false;
            this.tcRun.Location = new System.Drawing.Point(7, 24);
            this.tcRun.Margin = new System.Windows.Forms.Padding(2);
            this.tcRun.Name = "tcRun";
            this.tcRun.On = false;
            this.tcRun.Size = new System.Drawing.Size(70, 34);
            this.tcRun.SwitchMode = false;
            this.tcRun.TabIndex = 32;
            this.tcRun.UnUse = false;
            this.tcRun.SubTatchMode = false;
            this.tcRun.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tcRun_MouseDown);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.dataList);
            this.tabPage2.Location = new System.Drawing.Point(4, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(153, 356);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "List";
            // 
            // dataList
            // 
            this.dataList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataList.FormattingEnabled = true;
            this.dataList.ItemHeight = 15;
            this.dataList.Location = new System.Drawing.Point(3, 3);
            this.dataList.Margin = new System.Windows.Forms.Padding(2);
            this.dataList.Name = "dataList";
            this.dataList.Size = new System.Drawing.Size(147, 350);
            this.dataList.TabIndex = 29;
            // 
            // toolPanel
            // 
            this.toolPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolPanel.Controls.Add(this.tabTools);
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolPanel.Location = new System.Drawing.Point(0, 174);
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Size = new System.Drawing.Size(167, 401);
            this.toolPanel.TabIndex = 12;
            // 
            // lbState
            // 
            this.lbState.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lbState.AutoSize = true;
            this.lbState.Location = new System.Drawing.Point(16, 377);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(62, 15);
            this.lbState.TabIndex = 16;
            this.lbState.Text = "ステータス";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.viewMenuGroup);
            this.panel1.Controls.Add(this.lbState);
            this.panel1.Controls.Add(this.labelFPS);
            this.panel1.Controls.Add(this.mainview);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(167, 174);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(759, 401);
            this.panel1.TabIndex = 20;
            // 
            // viewMenuGroup
            // 
            this.viewMenuGroup.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Right))));
            this.viewMenuGroup.Controls.Add(this.viewAlphaSelector1);
            this.viewMenuGroup.Controls.Add(this.tcSave);
            this.viewMenuGroup.Controls.Add(this.tcOutput);
            this.viewMenuGroup.Controls.Add(this.tcViewPos);
            this.viewMenuGroup.Controls.Add(this.tcViewStarter);
            this.viewMenuGroup.Controls.Add(this.cbOverSave);
            this.viewMenuGroup.Location = new System.Drawing.Point(671, 41);
            this.viewMenuGroup.Name = "viewMenuGroup";
            this.viewMenuGroup.Size = new System.Drawing.Size(86, 348);
            this.viewMenuGroup.TabIndex = 24;
            this.viewMenuGroup.TabStop = false;
            // 
            // viewAlphaSelector1
            // 
            this.viewAlphaSelector1.BackColor = System.Drawing.SystemColors.Control;
            this.viewAlphaSelector1.Location = new System.Drawing.Point(6, 118);
            this.viewAlphaSelector1.Name = "viewAlphaSelector1";
            this.viewAlphaSelector1.Size = new System.Drawing.Size(69, 20);
            this.viewAlphaSelector1.TabIndex = 38;
            // 
            // tcSave
            // 
            this.tcSave.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tcSave.FontCenter = true;
            this.tcSave.Location = new System.Drawing.Point(6, 263);
            this.tcSave.Name = "tcSave";
            this.tcSave.On = true;
            this.tcSave.Size = new System.Drawing.Size(74, 30);
            this.tcSave.SwitchMode = false;
            this.tcSave.TabIndex = 37;
            this.tcSave.UnUse = false;
            this.tcSave.SubTatchMode = false;
            this.tcSave.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tcSave_MouseDown);
            // 
            // tcOutput
            // 
            this.tcOutput.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tcOutput.FontCenter = true;
            this.tcOutput.Location = new System.Drawing.Point(6, 310);
            this.tcOutput.Margin = new System.Windows.Forms.Padding(2);
            this.tcOutput.Name = "tcOutput";
            this.tcOutput.On = true;
            this.tcOutput.Size = new System.Drawing.Size(75, 32);
            this.tcOutput.SwitchMode = false;
            this.tcOutput.TabIndex = 35;
            this.tcOutput.UnUse = false;
            this.tcOutput.SubTatchMode = false;
            this.tcOutput.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tcOutput_MouseDown);
            // 
            // tcViewPos
            // 
            this.tcViewPos.FontCenter = true;
            this.tcViewPos.Location = new System.Drawing.Point(7, 79);
            this.tcViewPos.Margin = new System.Windows.Forms.Padding(2);
            this.tcViewPos.Name = "tcViewPos";
            this.tcViewPos.On = false;
            this.tcViewPos.Size = new System.Drawing.Size(69, 34);
            this.tcViewPos.SwitchMode = true;
            this.tcViewPos.TabIndex = 36;
            this.tcViewPos.UnUse = false;
            this.tcViewPos.SubTatchMode = false;
            this.tcViewPos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tcViewPos_MouseDown);
            // 
            // tcViewStarter
            // 
            this.tcViewStarter.FontCenter = true;
            this.tcViewStarter.Location = new System.Drawing.Point(3, 12);
            this.tcViewStarter.Margin = new System.Windows.Forms.Padding(2);
            this.tcViewStarter.Name = "tcViewStarter";
            this.tcViewStarter.On = true;
            this.tcViewStarter.Size = new System.Drawing.Size(74, 39);
            this.tcViewStarter.SwitchMode = false;
            this.tcViewStarter.TabIndex = 25;
            this.tcViewStarter.UnUse = false;
            this.tcViewStarter.SubTatchMode = false;
            this.tcViewStarter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tcStart_MouseDown);
            // 
            // cbOverSave
            // 
            this.cbOverSave.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cbOverSave.AutoSize = true;
            this.cbOverSave.Checked = true;
            this.cbOverSave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOverSave.Location = new System.Drawing.Point(7, 238);
            this.cbOverSave.Name = "cbOverSave";
            this.cbOverSave.Size = new System.Drawing.Size(70, 19);
            this.cbOverSave.TabIndex = 21;
            this.cbOverSave.Text = "上書き";
            this.cbOverSave.UseVisualStyleBackColor = true;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(167, 174);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(759, 10);
            this.splitter1.TabIndex = 21;
            this.splitter1.TabStop = false;
            // 
            // splitter2
            // 
            this.splitter2.Location = new System.Drawing.Point(167, 184);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(10, 391);
            this.splitter2.TabIndex = 22;
            this.splitter2.TabStop = false;
            // 
            // IceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(926, 575);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolPanel);
            this.Controls.Add(this.trayPanel);
            this.Name = "IceForm";
            this.Text = "IceTray";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IceForm_FormClosing);
            this.Load += new System.EventHandler(this.IceForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mainview)).EndInit();
            this.tabTools.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.toolPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.viewMenuGroup.ResumeLayout(false);
            this.viewMenuGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// コンテキストメニューのクリア
        /// </summary>
        public static ContextMenuStrip ClearMenu
        {
            // Reading this property clears the shared menu as a side effect. A caller must read it
            // once and keep the reference, as tcWatch_MouseDown does; reading it again would wipe
            // items added in between.
            get
            {
                CMS.Items.Clear();

                return CMS;
            }
        }

        #endregion

        /// <summary>
        /// フリーザーの再描画
        /// </summary>
        /// <param name="rf">再描画モード</param>
        public static void ReFree(ViewReflect rf = ViewReflect.Freeze)
        {
            //フリーのキャッシュ削除
            Free.Invalidate();

            //再描画
            ReView(rf);
        }

        /// <summary>
        /// ビュー再描画
        /// </summary>
        public static void ReView(ViewReflect rf = ViewReflect.Freeze)
        {
            // Through leaves CoreDraw.Reflect at whatever an earlier call set, so the repaint
            // keeps that mode; any other value overwrites it first.
            if (rf != ViewReflect.Through)
            {
                //再描画モード設定
                CoreDraw.Reflect = rf;
            }

            //再描画
            MyView.Invalidate();
        }

        ////////////////////////
        // フォームの初期化
        // プログラム起動の最初

        /// <summary>
        /// フォームの初期化
        /// </summary>
        public IceForm()
        {
            //定義の初期化
            InitializeComponent();

            // Must come before Freezer_Open and IcePartsRefresh. It creates trTab, which
            // Freezer_Open adds pages to, and it sets MainForm, which IcePartsRefresh
            // dereferences.
            Initialize1();

            //ルートとなるトラック
            RawBar raw = GetFirstTray();

            //読込後の処理
            Rawser.Control.RawAfter.LoadAfter(raw);
            // Freezer_Open selects the new page before Initialize_Event attaches the tab-change
            // handler, so free is taken from the return value here rather than from the event.
            free = Freezer_Open(raw);

            //イベント初期化
            Initialize_Event();
            // Runs after Initialize_Event. If selecting the last tray page here changes the
            // selection, trTab_SelectedIndexChanged reassigns free.
            Initialize_subButtons();
            //
            IcePartsRefresh();
        }

        /// <summary>
        /// 最初のトラックを取得
        /// </summary>
        RawBar GetFirstTray()
        {
            // The root tray shown on the first tab at startup.
            return new MainTray();
        }

        //その他の初期化
        void Initialize1()
        {
            //ダブルバッファリング設定
            DoubleBuffered = true;

            //メインフォームの設定
            MainForm = this;

            //ステータス
            State = lbState;

            //予備初期化
            trTab = new TabControl();//Tab
            // Created here, before any handler that shows it is attached.
            CMS = new ContextMenuStrip();//Context

            //ファイルパス
            IceConnect.PalletTop = ProjectPath.PalletFolder;

            //トレイパネル
            trTab.Parent = trayPanel;
            trTab.Dock = DockStyle.Fill;

            //ツールパネル
            tabTools.Parent = toolPanel;
            tabTools.Dock = DockStyle.Fill;

            // Fixed sizing makes every tray tab header 130 by 15 pixels whatever the tray name's
            // length.
            trTab.SizeMode = TabSizeMode.Fixed;
            trTab.ItemSize = new Size(130, 15);

            //パレット読み込み
            PalletUsing.Load();

            //最初の波形
            ViewParams.DefaultView_Load();
        }

        /// <summary>
        /// Wires every runtime event except the designer-bound ones. It runs after free exists, so
        /// handlers that use free can fire safely from here on.
        /// </summary>
        void Initialize_Event()
        {
            //タブ切り替え
            trTab.SelectedIndexChanged += new EventHandler(trTab_SelectedIndexChanged);

            //キャンバス描画
            mainview.Paint += new PaintEventHandler(View_Paint);

            //マウス
            mainview.MouseDown += new MouseEventHandler(View_MouseDown);

            //許可
            AllowDrop = true;

            //ドラッグ
            DragEnter += new DragEventHandler(IceForm_DragEnter);
            // DragEnter only allows Copy for file drops. The DragDrop handler reads the data as a
            // file-name array.
            DragDrop += new DragEventHandler(IceForm_DragDrop);

            //キー
            KeyPreview = true;
            // KeyPreview lets the form see keys before the focused child control, so KeyMain
            // receives them wherever the focus is.
            KeyDown += new KeyEventHandler(IceForm_KeyDown);
            KeyUp += new KeyEventHandler(IceForm_KeyUp);

            //プレビュー初期化
            Timer timer = new Timer();
            // The timer gets its tick handler before Preview takes it; Preview then starts and
            // stops it through TimerSwitch.
            timer.Tick += new EventHandler(Preview.timerShow_Tick);
            Preview.TimerSet(timer);

            //ダブルクリック起動
            dataList.DoubleClick += (object s, EventArgs e) =>
            {
                // Double-clicking an entry in the List tab hands the action to UserProjList.
                UserProjList.DataList_DoubleClick();
            };

            //初期化
            Shown += new EventHandler(IceForm_Shown);
        }

        /// <summary>
        /// Sets the button captions in code. It also sets the starting view alpha and selects the
        /// last tray page.
        /// </summary>
        void Initialize_subButtons()
        {
            tcViewStarter.Text = "Start";
            tcViewStarter.FontSize = 15;
            tcPosMode.Text = "Position";
            tcViewPos.Text =  "View  ";
            tcRun.Text = "run";
            tcWatch.Text =  "watch";
            tcRenew.Text =  "renew";
            tcOutput.Text = "Output";
            tcSave.Text =   "Save";
            tcLock.Text =   "lock";
            tcMove.Text =   "move";
            tcCenter.Text=   "center";
            tcSerect.Text = "rect";

            // The rect-select button starts hidden.
            tcSerect.Visible = false;

            // The view alpha starts at the default blank alpha before the selector reads its
            // settings.
            ViewState.ViewPos.Alpha = (float)ViewState.DefaultBlankAlpha;

            viewAlphaSelector1.RectsSetting();

            //サブ
            TabPage tp = (TabPage)(object)trTab.Controls[trTab.Controls.Count - 1];
            // At startup only the page added by Freezer_Open exists, so index Count - 1 is 0 and
            // that page is selected.
            trTab.SelectedTab = tp;
        }

        //トレイの起動
        void IceForm_Shown(object sender, EventArgs e)
        {
            // Forces an immediate full paint so the window is drawn before DropStarter begins its
            // start work.
            Refresh();

            //スタート判定
            if (!IceParam.IsLauncherStart)//ランチャースタートの場合はスタートしない
            {
                // The array includes the executable path as element 0 and is passed whole. It is
                // skipped when the launcher started the program.
                string[] cmds = Environment.GetCommandLineArgs();
                DropStarter.SetFromCommandLine(cmds);
            }

            // Runs for both launcher and normal starts; only the command-line step differs.
            DropStarter.StartOperate();
        }

        //デバッグのステータス表示初期化
        void Debug_Initialize()
        {
            // Hands the status label to TimeCheck for debug output.
            TimeCheck.DebugStateSet(lbState);
        }

        /// <summary>
        /// フリーザーを開く
        /// </summary>
        /// <param name="raw">フリーザーを開く元</param>
        internal static Freezer Freezer_Open(RawBar raw)
        {
            //フリーザーの生成
            Freezer f = new Freezer(raw);

            string sn = "raw";
            // The tab caption falls back to "raw" when the tray has no name.
            if (raw.Name != null) { sn = raw.Name; }

            TabPage tab = new TabPage(sn);
            tab.Controls.Add(f);
            // Callable after startup, when the tab-change handler is attached. Selecting the new
            // page then fires trTab_SelectedIndexChanged, which makes f the current Freezer even
            // if the caller drops the return value.
            trTab.Controls.Add(tab);

            //表示先を追加した先に変更
            trTab.SelectedTab = tab;

            return f;
        }

        /// <summary>
        /// 表示中のフリーザーを削除
        /// </summary>
        internal static void CurrentTabClose()
        {
            // The last remaining page is never removed, so free always refers to a Freezer that is
            // on screen.
            if (trTab.Controls.Count == 1)
            {
                return;
            }

            // Another page is selected first (the first one, where Windows goes after removing the
            // selected page), which reassigns free through trTab_SelectedIndexChanged; Mono
            // neither shows the next page nor raises the event when the selected page is removed.
            Control c = trTab.Controls[trTab.SelectedIndex];
            // Selected 0 moves to 1 and anything else moves to 0. For example, with three pages
            // and page 2 selected, page 0 becomes current and page 2 is then removed.
            trTab.SelectedIndex = trTab.SelectedIndex == 0 ? 1 : 0;
            trTab.Controls.Remove(c);
        }

        ////////////////////
        // イベント動作

        //　タブ切り替わり動作
        void trTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each page's first child is the Freezer, as Freezer_Open placed it; the cast depends
            // on that ordering.
            Control con = trTab.Controls[trTab.SelectedIndex];
            con = con.Controls[0];
            free = (Freezer)(object)con;

            //コントロールの調整
            IcePartsRefresh();

            //再描画
            ReView(ViewReflect.Freeze);
        }

        /// <summary>
        /// パーツの調整
        /// </summary>
        public static void IcePartsRefresh()
        {
            //アクティブなプロジェクトが無い場合は無効
            string sp = Rawser.GetData.ActiveSourcePath(free.Raw, Para.Work);
            // A null work source path means there is no active project, which turns the renew, run
            // and watch buttons off.
            bool master = sp != null;

            _TatchRefresh(master);

            //フレームレート
            ViewParams p = MyProj;
            // For example, 24 FPS at 75 percent speed shows "24fps×75%".
            MainForm.labelFPS.Text = p.FPS.ToString() + "fps×" + IceParam.ViewSpeed + "%";
            // Overwrite saving is offered only when the tray was loaded from a file.
            MainForm.cbOverSave.Enabled = free.Raw.LoadFile != null;

            //選択解除
            Freezer.ClickMode = CMode.None;
            // Clears any click mode and move target so a selection does not carry over to another
            // tray.
            Rawser.Remad.MoveMode.MoveItem = null;
        }

        /// <summary>
        /// タッチの有効化と無効化
        /// </summary>
        /// <param name="cat">切替のフラグ</param>
        static void _TatchRefresh(bool cat)
        {
            // One flag drives three buttons in different ways. Renew stays enabled but is marked
            // UnUse, run is enabled or disabled, and watch also needs a running watcher to show as
            // on.
            Tatch tc;

            //更新
            tc = MainForm.tcRenew;
            tc.On = cat;
            tc.UnUse = !cat;
            tc.Invalidate();

            //実行
            tc = MainForm.tcRun;
            tc.On = cat;
            tc.Enabled = cat;
            tc.Invalidate();

            //監視
            tc = MainForm.tcWatch;
            tc.Enabled = cat;
            // When enabled, watch is switched on only if the watcher is raising events; otherwise
            // its On state is left as it was. When disabled it is forced off.
            if (cat)
            {
                if (Watch != null && Watch.EnableRaisingEvents)
                {
                    tc.On = true;
                }
            }
            else
            {
                tc.On = false;
            }
            tc.Invalidate();
        }

        //////////////
        //イベント動作

        //ドラッグエンター
        void IceForm_DragEnter(object sender, DragEventArgs e)
        {
            //先頭に
            Activate();

            //ドラッグする情報の形式を確認
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                //ドラッグ中のファイルやディレクトリの取得
                e.Effect = DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(typeof(string)))
            {
                // Plain string data leaves the effect unchanged.
                ;
            }
            else
            {
                //ドラッグされたデータ形式が対応していない場合何も行わない。
                e.Effect = DragDropEffects.None;
            }
        }

        //ドラッグドロップ
        void IceForm_DragDrop(object sender, DragEventArgs e)
        {
            //ドロップされたすべてのファイル名を配列
            string[] fs = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            //開くか判定の実行
            foreach (var item in fs)
            {
                //開く
                IceDrop.DropStartJudg(item, false);
            }

            // Each dropped path is judged and opened one by one; the effect is then reset to None.
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// 実行とビューアの起動
        /// </summary>
        void tcRun_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                // The work path is what gets run and the active path is what gets viewed. Both are
                // null when no project is active, which is the same state that disables this
                // button.
                string ex =   Rawser.GetData.ActiveSourcePath(free.Raw, Para.Work);
                string view = Rawser.GetData.ActiveSourcePath(free.Raw, Para.Active);
                IceWatch.FileRunAndWatch(ex, view, true);
            }
        }

        /// <summary>
        /// リニュー
        /// </summary>
        void tcRenew_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                // Renew runs only when the tray has a source path. Its selection flag is the
                // negation of the DefaultRenewSelect setting.
                string path = free.Raw.SourcePath;
                if (path != null)
                {
                    RawBankRenew.RenewStart(free.Raw, path, !IceParam.DefaultRenewSelect);
                    ReView();
                }
            }
            //右クリック
            else if (e.Button == MouseButtons.Right)
            {
                CMS.Items.Clear();
                MenusC.tcRenew(CMS);
                // The menu appears under the clicked button.
                CMS.Show_ControlUnder(sender as Control);
            }
        }

        //ウォッチ機能
        void tcWatch_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                //オンの場合
                if (tcWatch.On)
                {
                    // SwitchMode toggles On before this handler runs on mouse up, so On here is
                    // the new state. Turning it on checks the current tray and starts watching;
                    // turning it off stops events but keeps the watcher.
                    IceWatch.CheckAndWatch(Free.Raw);
                }

                //オフの場合
                else
                {
                    if (_watch != null)
                    {
                        _watch.EnableRaisingEvents = false;
                    }
                }
            }

            //右クリック
            if (e.Button == MouseButtons.Right)
            {
                //新規ウォッチ追加
                {
                    if (_watch != null)
                    {
                        // Shows the path of the current watcher in the status label before the
                        // menu opens.
                        State.Text = _watch.Path;
                    }

                    string pass = Rawser.GetData.ActiveSourcePath(Free.Raw, Para.Active);
                    if (pass != null)
                    {
                        // ClearMenu is read only once, because each read clears the menu.
                        ContextMenuStrip cms = ClearMenu;
                        ToolStripMenuItem sp = new ToolStripMenuItem("新規ウォッチ");
                        sp.Click += (object a, EventArgs b) =>
                        {
                            FileSystemWatcher fsw;
                            // The new watcher starts raising events at once, and the button is set
                            // on to match.
                            fsw = IceWatch.WatchCreate(pass);
                            fsw.EnableRaisingEvents = true;
                            tcWatch.On = true;
                            tcWatch.Invalidate();
                        };
                        cms.Items.Add(sp);
                        cms.Show_ControlUnder(tcWatch);
                    }
                }
            }
        }

        /// <summary>
        /// プレビューのスタート
        /// </summary>
        void tcStart_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                ViewState.ViewModeChange(null);

                //プレビュースイッチ
                if (Preview.IsPreview)
                {
                    Preview.TimerSwitch(false);
                }
                else
                {
                    Preview.ViewPointReset(free, free.ViewPoint, true);
                    Preview.TimerSwitch(true);
                }
            }
        }

        void tcPosMode_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                // ViewState decides the mode from the button pressed; the view is then repainted
                // to show it.
                ViewState.ViewModeChange(tcPosMode);
                mainview.Invalidate();
            }
            //右クリック
            else if (e.Button == MouseButtons.Right)
            {
                CMS.Items.Clear();
                MenusC.RawPos1(CMS);
                CMS.Items.Add(new ToolStripSeparator());
                // The menu shows two groups of raw position items with a separator between them.
                MenusC.RawPos2(CMS);

                CMS.Show_ControlUnder(tcPosMode);
            }
        }

        //表示表示位置設定関連
        void tcViewPos_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                // Right click fills the menu with three groups of view position items; left click
                // switches the mode.
                ViewState.ViewModeChange(tcViewPos);
                mainview.Invalidate();
            }
            //右クリック
            else if (e.Button == MouseButtons.Right)
            {
                CMS.Items.Clear();
                MenusC.ViewPos1(CMS);
                MenusC.ViewPos2(CMS);
                MenusC.ViewPos3(CMS);
                CMS.Show_ControlUnder(tcViewPos);
            }
        }

        //センター
        void tcCenter_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                ViewState.ViewModeChange(tcCenter);
                mainview.Invalidate();

                // On is read after ViewModeChange, so the center state is shown only when this
                // mode has just turned on.
                if (tcCenter.On)
                {
                    ZoomCenter.CenterStateShow();
                }
            }
            //右クリック
            else if (e.Button == MouseButtons.Right)
            {
                CMS.Items.Clear();
                ToolStripMenuItem item;

                //初期化
                item = new ToolStripMenuItem("初期化");
                item.Click += (object o, EventArgs ea) =>
                {
                    // The reset only applies when the nearest operated data is a ViewParams;
                    // otherwise the menu item just repaints.
                    ViewParams tr = free.GetOperateData(RawsData.NearView) as ViewParams;
                    if (tr != null) { tr.UseCenter = false; }

                    // ReFree clears the Freezer cache before repainting, so the cleared center is
                    // drawn at once.
                    ReFree();
                    ZoomCenter.CenterStateShow();
                };

                CMS.Items.Add(item);
                CMS.Show_ControlUnder(tcCenter);
            }
        }

        //矩形選択
        void tcSerect_MouseDown(object sender, MouseEventArgs e)
        {
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                ViewState.ViewModeChange(tcSerect);
                mainview.Invalidate();
            }
            //右クリック
            else if (e.Button == MouseButtons.Right)
            {
                CMS.Items.Clear();
                ToolStripMenuItem item;

                //初期化
                item = new ToolStripMenuItem("初期化");
                item.Click += (object o, EventArgs ea) =>
                {
                    // Clears the rectangle selection and repaints only the Freezer, not the main
                    // view.
                    Serect.SerectReset();
                    free.Invalidate();
                };

                CMS.Items.Add(item);
                CMS.Show_ControlUnder(tcSerect);
            }
        }

        /// <summary>
        /// Double-clicking the FPS label opens the size and FPS settings.
        /// </summary>
        void labelFPS_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Trigger.SizeFpsConfig();
        }

        //FPS倍率のスイッチボタン
        void labelFPS_MouseUp(object sender, MouseEventArgs e)
        {
            //右以外は無効
            if (e.Button != MouseButtons.Right) { return; }

            //描画速度リスト
            CMS.Items.Clear();
            // The preview speed choices, in percent.
            int[] ss = {100, 75, 50, 25};
            int offspeed = IceParam.ViewSpeed;

            foreach (var fp in ss)
            {
                // Each menu lambda captures its own copy of the speed.
                int f = fp;
                ToolStripMenuItem tsm = new ToolStripMenuItem(f.ToString() + "%");

                // Only the entry equal to the current speed is checked; a speed outside this list
                // leaves none checked.
                if (f == offspeed) { tsm.Checked = true; }

                tsm.Click += (object E, EventArgs S) =>
                {
                    IceParam.ViewSpeed = f;
                    // Refreshing the parts rewrites the FPS label with the new percentage.
                    IcePartsRefresh();
                };

                CMS.Items.Add(tsm);
            }

            //コンテキストメニュー表示
            CMS.Show_MouseDif(-20, 18);
        }

        //移動比率リセットボタン
        void tcMove_MouseDown(object sender, MouseEventArgs e)
        {
            //DataのMove拡大率を戻す
            Free.OnPoint = new MapPoint(MapName.None);
            // Resets OnPoint to MapName.None, rebuilds the Freezer rectangles from it, then
            // repaints with the cache cleared.
            free.SetRects();
            ReFree(ViewReflect.Freeze);
        }

        /////////////////
        // メイングラフィック
        // view用描画

        //ビュー表示
        void View_Paint(object sender, PaintEventArgs e)
        {
            // All drawing is handed to CoreDraw with the current Freezer.
            Graphics gc = e.Graphics;

            /////////////
            // 描画開始
            CoreDraw.Start(gc, free);
        }

        ////////////////
        // マウスセット
        // ビュー動作

        //ビューがクリックされたとき
        void View_MouseDown(object sender, MouseEventArgs e)
        {
            //プレビュー中は停止
            if (Preview.IsPreview || ViewState.IsNoneMode)
            {
                // During preview, or when no mode is active, a click resets the view point with
                // false and toggles the timer without running any mode.
                Preview.ViewPointReset(free, free.ViewPoint, false);
                Preview.TimerSwitch();
                return;
            }
            //各モード
            else if (!ViewState.IsNoneMode)
            {
                // Reached only when no preview is running and a mode is active.
                ViewState.MouseDownStart(e, mainview);
            }
        }

        /// <summary>
        /// 選択開放をロック
        /// </summary>
        internal static bool SelectLock
        {
            // Reads the lock button's current state.
            get { return MainForm.tcLock.On; }
        }

        /// <summary>
        /// マップ移動を基準とする
        /// </summary>
        internal static bool MoveSystemOn
        {
            // Reads the move button's current state.
            get { return MainForm.tcMove.On; }
        }

        /// <summary>
        /// ソースモード
        /// </summary>
        internal static bool SourcerMode
        {
            // Always false.
            get { return false; }
        }

        /// <summary>
        /// ツールの表示インデックス
        /// </summary>
        internal static int ToolTabIndex
        {
            get { return MainForm.tabTools.SelectedIndex; }
            set
            {
                // Out-of-range values are ignored. For example, with two tool tabs, setting 2 or
                // -1 leaves the selection unchanged.
                int max = MainForm.tabTools.TabCount;

                if (0 <= value && value < max)
                {
                    MainForm.tabTools.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// 監視ボタン取得
        /// </summary>
        internal static Tatch TcWatch
        {
            get { return MainForm.tcWatch; }
        }

        /// <summary>
        /// モード列挙を取得
        /// </summary>
        internal static Dictionary<Tatch, OnViewMode> ModeChangeDic
        {
            get
            {
                // A new dictionary is built on every read. It maps the four mode buttons to their
                // modes; lock and move are not included.
                Dictionary<Tatch, OnViewMode> dic
                    = new Dictionary<Tatch, OnViewMode>
                    {
                        {MainForm.tcPosMode, OnViewMode.RawPos},
                        {MainForm.tcViewPos, OnViewMode.ViewPos},
                        {MainForm.tcCenter, OnViewMode.Center},
                        {MainForm.tcSerect, OnViewMode.Serect}
                    };

                return dic;
            }
        }

        /// <summary>
        /// トレイのTabControl取得
        /// </summary>
        public static TabControl TrTab
        {
            get { return trTab; }
        }

        /// <summary>
        /// リストの取得
        /// </summary>
        public static ListBox DataList
        {
            get { return MainForm.dataList; }
        }

        /// <summary>
        /// ビュー取得
        /// </summary>
        public static PictureBox MyView
        {
            get { return MainForm.mainview; }
        }

        /// <summary>
        /// 現在の開いているRawを取得
        /// </summary>
        internal static RawBar MyRaw
        {
            get { return Free.Raw; }
        }

        /// <summary>
        /// 現在の開いているTrayを取得
        /// </summary>
        internal static RawBar MyTray
        {
            // Null when the current raw is not a MainTray.
            get { return Free.Raw as MainTray; }
        }

        /// <summary>
        /// 現在のvp設定
        /// </summary>
        public static ViewParams MyProj
        {
            // The view parameters of the current tray, whose FPS IcePartsRefresh shows.
            get { return Free.Raw.ViewSet; }
        }

        /////////////////
        //キー動作

        // キーダウン
        void IceForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses are routed with the Freezer current at the moment of the key.
            KeyMain.Down_Start(e, Free);
        }

        // キー開放
        void IceForm_KeyUp(object sender, KeyEventArgs e)
        {
            KeyMain.Up(e);
        }

        //　セーブ
        void tcSave_MouseDown(object sender, MouseEventArgs e)
        {
            //ボタンロック中不可
            if (IceSub.BtLockOn()) { return; }

            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                // A locked button state makes the handler return before reaching BtLockOff.
                // Otherwise BtLockOff runs at the end whatever button was pressed. Left click
                // takes the overwrite choice from the checkbox.
                bool over = cbOverSave.Checked;
                SaveLoad.Raw_Save(Free.Raw, over);
            }
            //右クリック
            else if (e.Button == MouseButtons.Right)
            {
                ContextMenuStrip Cms = CMS;
                Cms.Items.Clear();

                // The right-click items ignore the checkbox: one always overwrites and the other
                // always saves under a new name.
                ToolStripMenuItem item = new ToolStripMenuItem("上書き保存");
                item.Click += (object s, EventArgs ea) =>
                {
                    SaveLoad.Raw_Save(Free.Raw, true);
                };

                ToolStripMenuItem item2 = new ToolStripMenuItem("別名で保存");
                item2.Click += (object s, EventArgs ea) =>
                {
                    SaveLoad.Raw_Save(Free.Raw, false);
                };

                Cms.Items.AddRange(new ToolStripMenuItem[] { item, item2 });
                Cms.Show_ControlUnder(sender as Control);
            }

            //ボタンロック解除
            IceSub.BtLockOff();
        }

        //アウトプット
        void tcOutput_MouseDown(object sender, MouseEventArgs e)
        {
            //ボタンロック中不可
            if (IceSub.BtLockOn()) { return; }
            
            //左クリック
            if (e.Button == MouseButtons.Left)
            {
                //出力フォーム
                RangeOut.OutPut_First(free.Raw);
            }

            //ボタンロック解除
            IceSub.BtLockOff();
        }

        //アプリケーション終了
        void IceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Project settings are saved before the main settings when the window closes.
            SettingSaveLoad.Projects_Save();
            SettingSaveLoad.MainSetting_Save();
        }

        //起動時
        void IceForm_Load(object sender, EventArgs e)
        {
            // Load fires before Shown, so settings and the project list are read before
            // IceForm_Shown starts any operation.
            SettingSaveLoad.Projects_Load();
            SettingSaveLoad.MainSetting_Load();

            UserProjList.FirstCheck();
        }

        #region wsz

        /// <summary>
        /// ウィンドウサイズの書き込み
        /// </summary>
        /// <param name="sw">書き込み先</param>
        public void WindowSizeWrite(StreamWriter sw)
        {
            // The format is a start marker, then key lines each followed by their values, then an
            // end marker; WindowSizeRead matches on the key lines.
            sw.WriteLine("WindowSize---");

            //トレイの大きさ
            sw.WriteLine("trayH");
            sw.WriteLine(trayPanel.Height);

            //ツールパネルの大きさ
            sw.WriteLine("toolW");
            sw.WriteLine(toolPanel.Width);

            //ウィンドウ大きさ(最小化以外)
            if (MainForm.WindowState != FormWindowState.Minimized)
            {
                // When maximized, RestoreBounds keeps the normal size so it can be restored later.
                // A minimized window writes no rectangle at all.
                Rectangle next = Bounds;
                if (MainForm.WindowState == FormWindowState.Maximized)
                {
                    next = RestoreBounds;
                }

                sw.WriteLine("windowRect");
                sw.WriteLine(next.Location.X);
                sw.WriteLine(next.Location.Y);
                sw.WriteLine(next.Width);
                sw.WriteLine(next.Height);
            }

            //最大化
            if (MainForm.WindowState == FormWindowState.Maximized)
            {
                // Written after the rectangle, so the reader applies the rectangle first and then
                // maximizes.
                sw.WriteLine("MaxSize");
            }

            sw.WriteLine("WindowSize---End");
        }

        /// <summary>
        /// ウィンドウサイズの読込
        /// </summary>
        /// <param name="sr">読込元</param>
        public void WindowSizeRead(StreamReader sr)
        {
            // Reads until the end marker or the end of the stream, and lines that match no key are
            // skipped. A value that fails to parse is ignored. In windowRect, values parsed before
            // the failure stay applied: for example, a bad width leaves the new Left and Top in
            // place.
            for (string s = sr.ReadLine(); s != null; s = sr.ReadLine())
            {
                //トレイの大きさ
                if (s == "trayH")
                {
                    try { trayPanel.Height = int.Parse(sr.ReadLine()); }
                    catch { }
                }

                //ツールパネルの大きさ
                else if (s == "toolW")
                {
                    try { toolPanel.Width = int.Parse(sr.ReadLine()); }
                    catch { }
                }

                //ウィンドウ大きさ
                else if (s == "windowRect")
                {
                    try
                    {
                        Left = int.Parse(sr.ReadLine());
                        Top = int.Parse(sr.ReadLine());
                        Width = int.Parse(sr.ReadLine());
                        Height = int.Parse(sr.ReadLine());
                    }
                    catch { }
                }

                //最大化
                else if (s == "MaxSize")
                {
                    // Maximizing after the rectangle is applied lets the restored size come from
                    // the saved rectangle.
                    MainForm.WindowState = FormWindowState.Maximized;
                }

                //ウィンドウサイズ取得の終了
                if (s == "WindowSize---End") { return; }
            }
        }

        #endregion

        /// <summary>
        /// Has an empty body; calls do nothing.
        /// </summary>
        public static void DebugState(string st)
        {
        }

        public static void ParallelState(string st)
        {
            // Invoke runs the label update on the UI thread and blocks the caller until it is
            // done, so worker threads can report status. It needs the form's handle to exist.
            MainForm.Invoke(new MethodInvoker(() => { State.Text = st; }));
        }
    }
}

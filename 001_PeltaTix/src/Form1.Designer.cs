namespace PeltaTix
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private readonly Branelor.Usb.CBranelorUsbListNet usbDeviceList = new Branelor.Usb.CBranelorUsbListNet(Branelor.Usb.DeviceEnumNet.INTXSYS_DEVICE_STG200X);
        private readonly Bulb.LedBulb[] triggerLed = new Bulb.LedBulb[8];
        private readonly Branelor.Usb.CStg200xDownloadNet stgDevice = new Branelor.Usb.CStg200xDownloadNet();
        private readonly Button btnVoltageRange = new Button();
        private readonly Button btnCurrentRange = new Button();
        private readonly Button btnConnectedDevice = new Button();
        private ComboBox cbDeviceList;
        private Button btnConnect;

        private TabControl tcOlvChannels;
        private SplitContainer splitContainer1;
        private BindingSource bindingSource1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem importASCIIToolStripMenuItem;
        private ToolStripMenuItem exportASCIIFileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparatorMru;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem triggerSettingsToolStripMenuItem;
        private ToolStripMenuItem autosyncToolStripMenuItem;
        private ToolStripMenuItem amplitudeToolStripMenuItem;
        private ToolStripMenuItem sTGToolStripMenuItem;
        private ToolStripMenuItem startToolStripMenuItem;
        private ToolStripMenuItem stopToolStripMenuItem;
        private ToolStripMenuItem downloadToolStripMenuItem;
        private ToolStripMenuItem downloadAndStartToolStripMenuItem;
        private GroupBox groupBox1;
        private RadioButton rbContinousOff;
        private RadioButton rbContinousOn;
        private GroupBox groupBox2;
        private RadioButton rbOutputModeCurrent;
        private RadioButton rbOutputModeVoltage;
        private Button btnDownload;
        private Button btnStart;
        private Button btnStop;
        private Bulb.LedBulb ledBulb1;
        private Bulb.LedBulb ledBulb2;
        private Bulb.LedBulb ledBulb3;
        private Bulb.LedBulb ledBulb4;
        private Bulb.LedBulb ledBulb5;
        private Bulb.LedBulb ledBulb6;
        private Bulb.LedBulb ledBulb7;
        private Bulb.LedBulb ledBulb8;
        private Label label1;
        private GroupBox groupBox3;
        private TextBox tbComment;
        private Bulb.LedBulb ledConnected;
        private Label label2;
        private Label label3;
        private ComboBox cbVoltageRange;
        private ComboBox cbCurrentRange;
        private GroupBox gbStgDevice;
        private ToolStripMenuItem deviceInformationToolStripMenuItem;
        private GroupBox groupBox4;
        private GroupBox groupBox5;
        private RadioButton rbFileModeStandard;
        private RadioButton rbFileModeMultiFile;
        private RadioButton rbFileModeExtendedMultiFile;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem resetDeviceSettingsToolStripMenuItem;
        private OlvPatternGridControl olvPatternGridControl;
        private Button btnDownloadAndStart;
        private ChartControl channelChartControl;
        private ChartControl syncoutChartControl;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem filterAmplifierControlToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem disableAutocalibrationToolStripMenuItem;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private SplitContainer splitContainer2;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem batchModeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem toolStripMenuItemDarkMode;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem cloneChannelsToolStripMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            cbDeviceList = new ComboBox();
            btnConnect = new Button();
            tcOlvChannels = new TabControl();
            splitContainer1 = new SplitContainer();
            channelChartControl = new ChartControl();
            syncoutChartControl = new ChartControl();
            bindingSource1 = new BindingSource(components);
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            newToolStripMenuItem = new ToolStripMenuItem();
            openToolStripMenuItem = new ToolStripMenuItem();
            saveToolStripMenuItem = new ToolStripMenuItem();
            saveAsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            importASCIIToolStripMenuItem = new ToolStripMenuItem();
            exportASCIIFileToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparatorMru = new ToolStripSeparator();
            toolStripSeparator3 = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            editToolStripMenuItem = new ToolStripMenuItem();
            cutToolStripMenuItem = new ToolStripMenuItem();
            copyToolStripMenuItem = new ToolStripMenuItem();
            pasteToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            settingsToolStripMenuItem = new ToolStripMenuItem();
            triggerSettingsToolStripMenuItem = new ToolStripMenuItem();
            autosyncToolStripMenuItem = new ToolStripMenuItem();
            cloneChannelsToolStripMenuItem = new ToolStripMenuItem();
            amplitudeToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            filterAmplifierControlToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            disableAutocalibrationToolStripMenuItem = new ToolStripMenuItem();
            sTGToolStripMenuItem = new ToolStripMenuItem();
            startToolStripMenuItem = new ToolStripMenuItem();
            stopToolStripMenuItem = new ToolStripMenuItem();
            downloadToolStripMenuItem = new ToolStripMenuItem();
            downloadAndStartToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator7 = new ToolStripSeparator();
            toolStripMenuItemDarkMode = new ToolStripMenuItem();
            toolStripSeparator8 = new ToolStripSeparator();
            batchModeToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            deviceInformationToolStripMenuItem = new ToolStripMenuItem();
            resetDeviceSettingsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator6 = new ToolStripSeparator();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            groupBox1 = new GroupBox();
            rbContinousOff = new RadioButton();
            rbContinousOn = new RadioButton();
            groupBox2 = new GroupBox();
            rbOutputModeCurrent = new RadioButton();
            rbOutputModeVoltage = new RadioButton();
            btnDownload = new Button();
            btnStart = new Button();
            btnStop = new Button();
            ledBulb1 = new Bulb.LedBulb();
            ledBulb2 = new Bulb.LedBulb();
            ledBulb3 = new Bulb.LedBulb();
            ledBulb4 = new Bulb.LedBulb();
            ledBulb5 = new Bulb.LedBulb();
            ledBulb6 = new Bulb.LedBulb();
            ledBulb7 = new Bulb.LedBulb();
            ledBulb8 = new Bulb.LedBulb();
            label1 = new Label();
            groupBox3 = new GroupBox();
            tbComment = new TextBox();
            ledConnected = new Bulb.LedBulb();
            label2 = new Label();
            label3 = new Label();
            cbVoltageRange = new ComboBox();
            cbCurrentRange = new ComboBox();
            gbStgDevice = new GroupBox();
            groupBox4 = new GroupBox();
            btnDownloadAndStart = new Button();
            groupBox5 = new GroupBox();
            rbFileModeExtendedMultiFile = new RadioButton();
            rbFileModeMultiFile = new RadioButton();
            rbFileModeStandard = new RadioButton();
            olvPatternGridControl = new OlvPatternGridControl();
            splitContainer2 = new SplitContainer();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)bindingSource1).BeginInit();
            menuStrip1.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            gbStgDevice.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            SuspendLayout();
            // 
            // cbDeviceList
            // 
            cbDeviceList.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDeviceList.FormattingEnabled = true;
            cbDeviceList.Location = new Point(7, 20);
            cbDeviceList.Margin = new Padding(4, 3, 4, 3);
            cbDeviceList.Name = "cbDeviceList";
            cbDeviceList.Size = new Size(140, 23);
            cbDeviceList.TabIndex = 1;
            cbDeviceList.SelectedIndexChanged += cbDeviceList_SelectedIndexChanged;
            // 
            // btnConnect
            // 
            btnConnect.Location = new Point(155, 17);
            btnConnect.Margin = new Padding(4, 3, 4, 3);
            btnConnect.Name = "btnConnect";
            btnConnect.Size = new Size(88, 27);
            btnConnect.TabIndex = 3;
            btnConnect.Text = "Connect";
            btnConnect.UseVisualStyleBackColor = true;
            btnConnect.Click += btnConnect_Click;
            // 
            // tcOlvChannels
            // 
            tcOlvChannels.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tcOlvChannels.DrawMode = TabDrawMode.OwnerDrawFixed;
            tcOlvChannels.ItemSize = new Size(0, 60);
            tcOlvChannels.Location = new Point(18, 193);
            tcOlvChannels.Margin = new Padding(4, 3, 4, 3);
            tcOlvChannels.Name = "tcOlvChannels";
            tcOlvChannels.SelectedIndex = 0;
            tcOlvChannels.Size = new Size(1179, 65);
            tcOlvChannels.TabIndex = 5;
            tcOlvChannels.DrawItem += tcOlvChannels_DrawItem;
            tcOlvChannels.SelectedIndexChanged += tcOlvChannels_SelectedIndexChanged;
            // 
            // splitContainer1
            // 
            splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer1.Location = new Point(4, 1);
            splitContainer1.Margin = new Padding(4, 3, 4, 3);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(channelChartControl);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(syncoutChartControl);
            splitContainer1.Size = new Size(1164, 316);
            splitContainer1.SplitterDistance = 172;
            splitContainer1.SplitterWidth = 5;
            splitContainer1.TabIndex = 7;
            // 
            // channelChartControl
            // 
            channelChartControl.Dock = DockStyle.Fill;
            channelChartControl.Location = new Point(0, 0);
            channelChartControl.Margin = new Padding(0);
            channelChartControl.Name = "channelChartControl";
            channelChartControl.Size = new Size(1164, 172);
            channelChartControl.TabIndex = 0;
            // 
            // syncoutChartControl
            // 
            syncoutChartControl.Dock = DockStyle.Fill;
            syncoutChartControl.Location = new Point(0, 0);
            syncoutChartControl.Margin = new Padding(0);
            syncoutChartControl.Name = "syncoutChartControl";
            syncoutChartControl.Size = new Size(1164, 139);
            syncoutChartControl.TabIndex = 0;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, editToolStripMenuItem, settingsToolStripMenuItem, sTGToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(1208, 24);
            menuStrip1.TabIndex = 8;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { newToolStripMenuItem, openToolStripMenuItem, saveToolStripMenuItem, saveAsToolStripMenuItem, toolStripSeparator1, importASCIIToolStripMenuItem, exportASCIIFileToolStripMenuItem, toolStripSeparatorMru, toolStripSeparator3, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(37, 20);
            fileToolStripMenuItem.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            newToolStripMenuItem.Name = "newToolStripMenuItem";
            newToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Control | Keys.N));
            newToolStripMenuItem.Size = new Size(168, 22);
            newToolStripMenuItem.Text = "New";
            newToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+N";
            newToolStripMenuItem.Click += newToolStripMenuItem_Click;
            // 
            // openToolStripMenuItem
            // 
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            openToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Control | Keys.O));
            openToolStripMenuItem.Size = new Size(168, 22);
            openToolStripMenuItem.Text = "Open";
            openToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+O";
            openToolStripMenuItem.Click += openToolStripMenuItem_Click;
            // 
            // saveToolStripMenuItem
            // 
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Control | Keys.S));
            saveToolStripMenuItem.Size = new Size(168, 22);
            saveToolStripMenuItem.Text = "Save";
            saveToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+S";
            saveToolStripMenuItem.Click += saveToolStripMenuItem_Click;
            // 
            // saveAsToolStripMenuItem
            // 
            saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            saveAsToolStripMenuItem.Size = new Size(168, 22);
            saveAsToolStripMenuItem.Text = "Save As..";
            saveAsToolStripMenuItem.Click += saveAsToolStripMenuItem_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(165, 6);
            // 
            // importASCIIToolStripMenuItem
            // 
            importASCIIToolStripMenuItem.Name = "importASCIIToolStripMenuItem";
            importASCIIToolStripMenuItem.Size = new Size(168, 22);
            importASCIIToolStripMenuItem.Text = "Import ASCII File..";
            importASCIIToolStripMenuItem.Click += importASCIIToolStripMenuItem_Click;
            // 
            // exportASCIIFileToolStripMenuItem
            // 
            exportASCIIFileToolStripMenuItem.Name = "exportASCIIFileToolStripMenuItem";
            exportASCIIFileToolStripMenuItem.Size = new Size(168, 22);
            exportASCIIFileToolStripMenuItem.Text = "Export ASCII File..";
            exportASCIIFileToolStripMenuItem.Click += exportASCIIFileToolStripMenuItem_Click;
            // 
            // toolStripSeparatorMru
            // 
            toolStripSeparatorMru.Name = "toolStripSeparatorMru";
            toolStripSeparatorMru.Size = new Size(165, 6);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(165, 6);
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new Size(168, 22);
            exitToolStripMenuItem.Text = "Exit";
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { cutToolStripMenuItem, copyToolStripMenuItem, pasteToolStripMenuItem, deleteToolStripMenuItem });
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new Size(39, 20);
            editToolStripMenuItem.Text = "Edit";
            // 
            // cutToolStripMenuItem
            // 
            cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            cutToolStripMenuItem.Size = new Size(141, 22);
            cutToolStripMenuItem.Text = "Cut";
            cutToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+X";
            cutToolStripMenuItem.Click += cutToolStripMenuItem_Click;
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.Size = new Size(141, 22);
            copyToolStripMenuItem.Text = "Copy";
            copyToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl-C";
            copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
            // 
            // pasteToolStripMenuItem
            // 
            pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            pasteToolStripMenuItem.Size = new Size(141, 22);
            pasteToolStripMenuItem.Text = "Paste";
            pasteToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl-V";
            pasteToolStripMenuItem.Click += pasteToolStripMenuItem_Click;
            // 
            // deleteToolStripMenuItem
            // 
            deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            deleteToolStripMenuItem.Size = new Size(141, 22);
            deleteToolStripMenuItem.Text = "Delete";
            deleteToolStripMenuItem.Click += deleteToolStripMenuItem_Click;
            // 
            // settingsToolStripMenuItem
            // 
            settingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { triggerSettingsToolStripMenuItem, autosyncToolStripMenuItem, cloneChannelsToolStripMenuItem, amplitudeToolStripMenuItem, toolStripSeparator4, filterAmplifierControlToolStripMenuItem, toolStripSeparator5, disableAutocalibrationToolStripMenuItem });
            settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            settingsToolStripMenuItem.Size = new Size(61, 20);
            settingsToolStripMenuItem.Text = "Settings";
            // 
            // triggerSettingsToolStripMenuItem
            // 
            triggerSettingsToolStripMenuItem.Name = "triggerSettingsToolStripMenuItem";
            triggerSettingsToolStripMenuItem.Size = new Size(197, 22);
            triggerSettingsToolStripMenuItem.Text = "Trigger Settings";
            triggerSettingsToolStripMenuItem.Click += triggerSettingsToolStripMenuItem_Click;
            // 
            // autosyncToolStripMenuItem
            // 
            autosyncToolStripMenuItem.Name = "autosyncToolStripMenuItem";
            autosyncToolStripMenuItem.Size = new Size(197, 22);
            autosyncToolStripMenuItem.Text = "Auto Sync Settings";
            autosyncToolStripMenuItem.Click += autosyncToolStripMenuItem_Click;
            // 
            // cloneChannelsToolStripMenuItem
            // 
            cloneChannelsToolStripMenuItem.Name = "cloneChannelsToolStripMenuItem";
            cloneChannelsToolStripMenuItem.Size = new Size(197, 22);
            cloneChannelsToolStripMenuItem.Text = "Clone Channels";
            cloneChannelsToolStripMenuItem.Click += cloneChannelsToolStripMenuItem_Click;
            // 
            // amplitudeToolStripMenuItem
            // 
            amplitudeToolStripMenuItem.Name = "amplitudeToolStripMenuItem";
            amplitudeToolStripMenuItem.Size = new Size(197, 22);
            amplitudeToolStripMenuItem.Text = "Amplitude";
            amplitudeToolStripMenuItem.Click += amplitudeToolStripMenuItem_Click;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(194, 6);
            // 
            // filterAmplifierControlToolStripMenuItem
            // 
            filterAmplifierControlToolStripMenuItem.Name = "filterAmplifierControlToolStripMenuItem";
            filterAmplifierControlToolStripMenuItem.Size = new Size(197, 22);
            filterAmplifierControlToolStripMenuItem.Text = "Filter Amplifier Control";
            filterAmplifierControlToolStripMenuItem.Click += filterAmplifierControlToolStripMenuItem_Click;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(194, 6);
            // 
            // disableAutocalibrationToolStripMenuItem
            // 
            disableAutocalibrationToolStripMenuItem.CheckOnClick = true;
            disableAutocalibrationToolStripMenuItem.Name = "disableAutocalibrationToolStripMenuItem";
            disableAutocalibrationToolStripMenuItem.Size = new Size(197, 22);
            disableAutocalibrationToolStripMenuItem.Text = "Disable Autocalibration";
            disableAutocalibrationToolStripMenuItem.Click += disableAutocalibrationToolStripMenuItem_Click;
            // 
            // sTGToolStripMenuItem
            // 
            sTGToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { startToolStripMenuItem, stopToolStripMenuItem, downloadToolStripMenuItem, downloadAndStartToolStripMenuItem, toolStripSeparator7, toolStripMenuItemDarkMode, toolStripSeparator8, batchModeToolStripMenuItem, toolStripSeparator2, deviceInformationToolStripMenuItem, resetDeviceSettingsToolStripMenuItem, toolStripSeparator6, aboutToolStripMenuItem });
            sTGToolStripMenuItem.Name = "sTGToolStripMenuItem";
            sTGToolStripMenuItem.Size = new Size(39, 20);
            sTGToolStripMenuItem.Text = "STG";
            // 
            // startToolStripMenuItem
            // 
            startToolStripMenuItem.Name = "startToolStripMenuItem";
            startToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Alt | Keys.R));
            startToolStripMenuItem.Size = new Size(226, 22);
            startToolStripMenuItem.Text = "Start";
            startToolStripMenuItem.ShortcutKeyDisplayString = "Alt+R";
            startToolStripMenuItem.Click += startToolStripMenuItem_Click;
            // 
            // stopToolStripMenuItem
            // 
            stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            stopToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Alt | Keys.T));
            stopToolStripMenuItem.Size = new Size(226, 22);
            stopToolStripMenuItem.Text = "Stop";
            stopToolStripMenuItem.ShortcutKeyDisplayString = "Alt+T";
            stopToolStripMenuItem.Click += stopToolStripMenuItem_Click;
            // 
            // downloadToolStripMenuItem
            // 
            downloadToolStripMenuItem.Name = "downloadToolStripMenuItem";
            downloadToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Alt | Keys.D));
            downloadToolStripMenuItem.Size = new Size(226, 22);
            downloadToolStripMenuItem.Text = "Download";
            downloadToolStripMenuItem.ShortcutKeyDisplayString = "Alt+D";
            downloadToolStripMenuItem.Click += downloadToolStripMenuItem_Click;
            // 
            // downloadAndStartToolStripMenuItem
            // 
            downloadAndStartToolStripMenuItem.Name = "downloadAndStartToolStripMenuItem";
            downloadAndStartToolStripMenuItem.ShortcutKeys = ((Keys)(Keys.Alt | Keys.A));
            downloadAndStartToolStripMenuItem.Size = new Size(226, 22);
            downloadAndStartToolStripMenuItem.Text = "Download and Start";
            downloadAndStartToolStripMenuItem.ShortcutKeyDisplayString = "Alt+A";
            downloadAndStartToolStripMenuItem.Click += downloadAndStartToolStripMenuItem_Click;
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new Size(223, 6);
            // 
            // toolStripMenuItemDarkMode
            // 
            toolStripMenuItemDarkMode.CheckOnClick = true;
            toolStripMenuItemDarkMode.Name = "toolStripMenuItemDarkMode";
            toolStripMenuItemDarkMode.Size = new Size(226, 22);
            toolStripMenuItemDarkMode.Text = "Device LEDs Off (Dark Mode)";
            toolStripMenuItemDarkMode.Click += toolStripMenuItemDarkMode_Click;
            // 
            // toolStripSeparator8
            // 
            toolStripSeparator8.Name = "toolStripSeparator8";
            toolStripSeparator8.Size = new Size(223, 6);
            // 
            // batchModeToolStripMenuItem
            // 
            batchModeToolStripMenuItem.Name = "batchModeToolStripMenuItem";
            batchModeToolStripMenuItem.Size = new Size(226, 22);
            batchModeToolStripMenuItem.Text = "Batch Mode";
            batchModeToolStripMenuItem.Click += batchModeToolStripMenuItem_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(223, 6);
            // 
            // deviceInformationToolStripMenuItem
            // 
            deviceInformationToolStripMenuItem.Name = "deviceInformationToolStripMenuItem";
            deviceInformationToolStripMenuItem.Size = new Size(226, 22);
            deviceInformationToolStripMenuItem.Text = "Device Information";
            deviceInformationToolStripMenuItem.Click += deviceInformationToolStripMenuItem_Click;
            // 
            // resetDeviceSettingsToolStripMenuItem
            // 
            resetDeviceSettingsToolStripMenuItem.Name = "resetDeviceSettingsToolStripMenuItem";
            resetDeviceSettingsToolStripMenuItem.Size = new Size(226, 22);
            resetDeviceSettingsToolStripMenuItem.Text = "Reset Device Settings";
            resetDeviceSettingsToolStripMenuItem.Click += resetDeviceSettingsToolStripMenuItem_Click;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(223, 6);
            // 
            // aboutToolStripMenuItem
            // 
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new Size(226, 22);
            aboutToolStripMenuItem.Text = "About";
            aboutToolStripMenuItem.Click += aboutToolStripMenuItem_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(rbContinousOff);
            groupBox1.Controls.Add(rbContinousOn);
            groupBox1.Location = new Point(619, 143);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(300, 44);
            groupBox1.TabIndex = 9;
            groupBox1.TabStop = false;
            groupBox1.Text = "Continuous Mode";
            // 
            // rbContinousOff
            // 
            rbContinousOff.AutoSize = true;
            rbContinousOff.Location = new Point(201, 17);
            rbContinousOff.Name = "rbContinousOff";
            rbContinousOff.Size = new Size(42, 19);
            rbContinousOff.TabIndex = 1;
            rbContinousOff.TabStop = true;
            rbContinousOff.Text = "Off";
            rbContinousOff.UseVisualStyleBackColor = true;
            rbContinousOff.CheckedChanged += rbContinous_CheckedChanged;
            // 
            // rbContinousOn
            // 
            rbContinousOn.AutoSize = true;
            rbContinousOn.Location = new Point(150, 17);
            rbContinousOn.Name = "rbContinousOn";
            rbContinousOn.Size = new Size(41, 19);
            rbContinousOn.TabIndex = 0;
            rbContinousOn.TabStop = true;
            rbContinousOn.Text = "On";
            rbContinousOn.UseVisualStyleBackColor = true;
            rbContinousOn.CheckedChanged += rbContinous_CheckedChanged;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(rbOutputModeCurrent);
            groupBox2.Controls.Add(rbOutputModeVoltage);
            groupBox2.Location = new Point(363, 37);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(101, 150);
            groupBox2.TabIndex = 10;
            groupBox2.TabStop = false;
            groupBox2.Text = "Output Mode";
            // 
            // rbOutputModeCurrent
            // 
            rbOutputModeCurrent.AutoSize = true;
            rbOutputModeCurrent.Location = new Point(19, 60);
            rbOutputModeCurrent.Name = "rbOutputModeCurrent";
            rbOutputModeCurrent.Size = new Size(65, 19);
            rbOutputModeCurrent.TabIndex = 12;
            rbOutputModeCurrent.TabStop = true;
            rbOutputModeCurrent.Text = "Current";
            rbOutputModeCurrent.UseVisualStyleBackColor = true;
            rbOutputModeCurrent.CheckedChanged += rbOutputMode_CheckedChanged;
            // 
            // rbOutputModeVoltage
            // 
            rbOutputModeVoltage.AutoSize = true;
            rbOutputModeVoltage.Location = new Point(19, 30);
            rbOutputModeVoltage.Name = "rbOutputModeVoltage";
            rbOutputModeVoltage.Size = new Size(64, 19);
            rbOutputModeVoltage.TabIndex = 11;
            rbOutputModeVoltage.TabStop = true;
            rbOutputModeVoltage.Text = "Voltage";
            rbOutputModeVoltage.UseVisualStyleBackColor = true;
            rbOutputModeVoltage.CheckedChanged += rbOutputMode_CheckedChanged;
            // 
            // btnDownload
            // 
            btnDownload.BackgroundImage = (Image)resources.GetObject("btnDownload.BackgroundImage");
            btnDownload.BackgroundImageLayout = ImageLayout.Stretch;
            btnDownload.Location = new Point(30, 22);
            btnDownload.Margin = new Padding(4, 3, 4, 3);
            btnDownload.Name = "btnDownload";
            btnDownload.Size = new Size(27, 27);
            btnDownload.TabIndex = 11;
            btnDownload.UseVisualStyleBackColor = true;
            btnDownload.Click += btnDownload_Click;
            // 
            // btnStart
            // 
            btnStart.BackgroundImage = (Image)resources.GetObject("btnStart.BackgroundImage");
            btnStart.BackgroundImageLayout = ImageLayout.Stretch;
            btnStart.Location = new Point(98, 22);
            btnStart.Margin = new Padding(4, 3, 4, 3);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(27, 27);
            btnStart.TabIndex = 12;
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // btnStop
            // 
            btnStop.BackgroundImage = (Image)resources.GetObject("btnStop.BackgroundImage");
            btnStop.BackgroundImageLayout = ImageLayout.Stretch;
            btnStop.Location = new Point(132, 22);
            btnStop.Margin = new Padding(4, 3, 4, 3);
            btnStop.Name = "btnStop";
            btnStop.Size = new Size(27, 27);
            btnStop.TabIndex = 13;
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += btnStop_Click;
            // 
            // ledBulb1
            // 
            ledBulb1.Location = new Point(72, 63);
            ledBulb1.Name = "ledBulb1";
            ledBulb1.On = false;
            ledBulb1.Size = new Size(20, 19);
            ledBulb1.TabIndex = 14;
            ledBulb1.Text = "ledBulb1";
            ledBulb1.Click += ledBulb_Click;
            // 
            // ledBulb2
            // 
            ledBulb2.Location = new Point(98, 63);
            ledBulb2.Name = "ledBulb2";
            ledBulb2.On = false;
            ledBulb2.Size = new Size(20, 19);
            ledBulb2.TabIndex = 15;
            ledBulb2.Text = "ledBulb2";
            ledBulb2.Click += ledBulb_Click;
            // 
            // ledBulb3
            // 
            ledBulb3.Location = new Point(124, 63);
            ledBulb3.Name = "ledBulb3";
            ledBulb3.On = false;
            ledBulb3.Size = new Size(20, 19);
            ledBulb3.TabIndex = 16;
            ledBulb3.Text = "ledBulb3";
            ledBulb3.Click += ledBulb_Click;
            // 
            // ledBulb4
            // 
            ledBulb4.Location = new Point(150, 63);
            ledBulb4.Name = "ledBulb4";
            ledBulb4.On = false;
            ledBulb4.Size = new Size(20, 19);
            ledBulb4.TabIndex = 17;
            ledBulb4.Text = "ledBulb4";
            ledBulb4.Click += ledBulb_Click;
            // 
            // ledBulb5
            // 
            ledBulb5.Location = new Point(176, 63);
            ledBulb5.Name = "ledBulb5";
            ledBulb5.On = false;
            ledBulb5.Size = new Size(20, 19);
            ledBulb5.TabIndex = 18;
            ledBulb5.Text = "ledBulb5";
            ledBulb5.Click += ledBulb_Click;
            // 
            // ledBulb6
            // 
            ledBulb6.Location = new Point(202, 63);
            ledBulb6.Name = "ledBulb6";
            ledBulb6.On = false;
            ledBulb6.Size = new Size(20, 19);
            ledBulb6.TabIndex = 19;
            ledBulb6.Text = "ledBulb6";
            ledBulb6.Click += ledBulb_Click;
            // 
            // ledBulb7
            // 
            ledBulb7.Location = new Point(228, 63);
            ledBulb7.Name = "ledBulb7";
            ledBulb7.On = false;
            ledBulb7.Size = new Size(20, 19);
            ledBulb7.TabIndex = 20;
            ledBulb7.Text = "ledBulb7";
            ledBulb7.Click += ledBulb_Click;
            // 
            // ledBulb8
            // 
            ledBulb8.Location = new Point(254, 63);
            ledBulb8.Name = "ledBulb8";
            ledBulb8.On = false;
            ledBulb8.Size = new Size(20, 19);
            ledBulb8.TabIndex = 21;
            ledBulb8.Text = "ledBulb8";
            ledBulb8.Click += ledBulb_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(22, 65);
            label1.Name = "label1";
            label1.Size = new Size(44, 15);
            label1.TabIndex = 22;
            label1.Text = "Sweep:";
            // 
            // groupBox3
            // 
            groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox3.Controls.Add(tbComment);
            groupBox3.Location = new Point(925, 37);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(271, 150);
            groupBox3.TabIndex = 23;
            groupBox3.TabStop = false;
            groupBox3.Text = "Comment";
            // 
            // tbComment
            // 
            tbComment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbComment.Location = new Point(6, 18);
            tbComment.Multiline = true;
            tbComment.Name = "tbComment";
            tbComment.ScrollBars = ScrollBars.Vertical;
            tbComment.Size = new Size(259, 124);
            tbComment.TabIndex = 0;
            tbComment.TextChanged += tbComment_TextChanged;
            // 
            // ledConnected
            // 
            ledConnected.Location = new Point(250, 21);
            ledConnected.Name = "ledConnected";
            ledConnected.On = false;
            ledConnected.Size = new Size(20, 19);
            ledConnected.TabIndex = 24;
            ledConnected.Text = "ledBulb9";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(6, 58);
            label2.Name = "label2";
            label2.Size = new Size(85, 15);
            label2.TabIndex = 25;
            label2.Text = "Voltage Range:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(6, 89);
            label3.Name = "label3";
            label3.Size = new Size(86, 15);
            label3.TabIndex = 26;
            label3.Text = "Current Range:";
            // 
            // cbVoltageRange
            // 
            cbVoltageRange.DropDownStyle = ComboBoxStyle.DropDownList;
            cbVoltageRange.FormattingEnabled = true;
            cbVoltageRange.Location = new Point(104, 55);
            cbVoltageRange.Margin = new Padding(4, 3, 4, 3);
            cbVoltageRange.Name = "cbVoltageRange";
            cbVoltageRange.Size = new Size(88, 23);
            cbVoltageRange.TabIndex = 27;
            cbVoltageRange.SelectedIndexChanged += cbVoltageRange_SelectedIndexChanged;
            // 
            // cbCurrentRange
            // 
            cbCurrentRange.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCurrentRange.FormattingEnabled = true;
            cbCurrentRange.Location = new Point(104, 86);
            cbCurrentRange.Margin = new Padding(4, 3, 4, 3);
            cbCurrentRange.Name = "cbCurrentRange";
            cbCurrentRange.Size = new Size(88, 23);
            cbCurrentRange.TabIndex = 28;
            cbCurrentRange.SelectedIndexChanged += cbCurrentRange_SelectedIndexChanged;
            // 
            // gbStgDevice
            // 
            gbStgDevice.Controls.Add(cbDeviceList);
            gbStgDevice.Controls.Add(cbCurrentRange);
            gbStgDevice.Controls.Add(cbVoltageRange);
            gbStgDevice.Controls.Add(btnConnect);
            gbStgDevice.Controls.Add(label3);
            gbStgDevice.Controls.Add(ledConnected);
            gbStgDevice.Controls.Add(label2);
            gbStgDevice.Location = new Point(25, 37);
            gbStgDevice.Name = "gbStgDevice";
            gbStgDevice.Size = new Size(332, 150);
            gbStgDevice.TabIndex = 29;
            gbStgDevice.TabStop = false;
            gbStgDevice.Text = "STG Device";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(btnDownloadAndStart);
            groupBox4.Controls.Add(btnDownload);
            groupBox4.Controls.Add(btnStart);
            groupBox4.Controls.Add(btnStop);
            groupBox4.Controls.Add(label1);
            groupBox4.Controls.Add(ledBulb1);
            groupBox4.Controls.Add(ledBulb8);
            groupBox4.Controls.Add(ledBulb2);
            groupBox4.Controls.Add(ledBulb7);
            groupBox4.Controls.Add(ledBulb3);
            groupBox4.Controls.Add(ledBulb6);
            groupBox4.Controls.Add(ledBulb4);
            groupBox4.Controls.Add(ledBulb5);
            groupBox4.Location = new Point(619, 37);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(300, 100);
            groupBox4.TabIndex = 30;
            groupBox4.TabStop = false;
            groupBox4.Text = "Download and Trigger";
            // 
            // btnDownloadAndStart
            // 
            btnDownloadAndStart.BackgroundImage = (Image)resources.GetObject("btnDownloadAndStart.BackgroundImage");
            btnDownloadAndStart.BackgroundImageLayout = ImageLayout.Stretch;
            btnDownloadAndStart.Location = new Point(64, 22);
            btnDownloadAndStart.Margin = new Padding(4, 3, 4, 3);
            btnDownloadAndStart.Name = "btnDownloadAndStart";
            btnDownloadAndStart.Size = new Size(27, 27);
            btnDownloadAndStart.TabIndex = 23;
            btnDownloadAndStart.UseVisualStyleBackColor = true;
            btnDownloadAndStart.Click += btnDownloadAndStart_Click;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(rbFileModeExtendedMultiFile);
            groupBox5.Controls.Add(rbFileModeMultiFile);
            groupBox5.Controls.Add(rbFileModeStandard);
            groupBox5.Location = new Point(470, 37);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new Size(143, 150);
            groupBox5.TabIndex = 31;
            groupBox5.TabStop = false;
            groupBox5.Text = "File Mode";
            // 
            // rbFileModeExtendedMultiFile
            // 
            rbFileModeExtendedMultiFile.AutoSize = true;
            rbFileModeExtendedMultiFile.Location = new Point(16, 90);
            rbFileModeExtendedMultiFile.Name = "rbFileModeExtendedMultiFile";
            rbFileModeExtendedMultiFile.Size = new Size(120, 19);
            rbFileModeExtendedMultiFile.TabIndex = 3;
            rbFileModeExtendedMultiFile.Text = "Extended Multifile";
            rbFileModeExtendedMultiFile.UseVisualStyleBackColor = true;
            rbFileModeExtendedMultiFile.CheckedChanged += rbFileMode_CheckedChanged;
            // 
            // rbFileModeMultiFile
            // 
            rbFileModeMultiFile.AutoSize = true;
            rbFileModeMultiFile.Location = new Point(16, 60);
            rbFileModeMultiFile.Name = "rbFileModeMultiFile";
            rbFileModeMultiFile.Size = new Size(69, 19);
            rbFileModeMultiFile.TabIndex = 2;
            rbFileModeMultiFile.Text = "Multifile";
            rbFileModeMultiFile.UseVisualStyleBackColor = true;
            rbFileModeMultiFile.CheckedChanged += rbFileMode_CheckedChanged;
            // 
            // rbFileModeStandard
            // 
            rbFileModeStandard.AutoSize = true;
            rbFileModeStandard.Location = new Point(16, 30);
            rbFileModeStandard.Name = "rbFileModeStandard";
            rbFileModeStandard.Size = new Size(72, 19);
            rbFileModeStandard.TabIndex = 1;
            rbFileModeStandard.Text = "Standard";
            rbFileModeStandard.UseVisualStyleBackColor = true;
            rbFileModeStandard.CheckedChanged += rbFileMode_CheckedChanged;
            // 
            // olvPatternGridControl
            // 
            olvPatternGridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            olvPatternGridControl.Location = new Point(3, 3);
            olvPatternGridControl.Name = "olvPatternGridControl";
            olvPatternGridControl.Size = new Size(1169, 150);
            olvPatternGridControl.TabIndex = 32;
            // 
            // splitContainer2
            // 
            splitContainer2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer2.Location = new Point(18, 260);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(olvPatternGridControl);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(splitContainer1);
            splitContainer2.Size = new Size(1178, 477);
            splitContainer2.SplitterDistance = 153;
            splitContainer2.TabIndex = 33;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1208, 741);
            Controls.Add(splitContainer2);
            Controls.Add(groupBox5);
            Controls.Add(groupBox4);
            Controls.Add(gbStgDevice);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(tcOlvChannels);
            Controls.Add(menuStrip1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            Margin = new Padding(4, 3, 4, 3);
            Name = "Form1";
            Text = "MC_Stimulus III";
            FormClosing += Form1_FormClosing;
            Load += Form1_Load;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)bindingSource1).EndInit();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            gbStgDevice.ResumeLayout(false);
            gbStgDevice.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}

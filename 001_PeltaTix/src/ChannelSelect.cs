/*
 * Builds a fixed dialog in which each of four stimulation channels gets a row of ten checkboxes,
 * one per labelled column, split across two group boxes holding two rows each. The constructor
 * runs InitializeComponent, which creates every control, places it by absolute pixel coordinates
 * and adds it to its group box or the form between SuspendLayout and ResumeLayout calls. The check
 * states live only in the checkbox controls. The Done button carries DialogResult.OK, so when the
 * form is shown with ShowDialog, clicking it closes the dialog and returns OK. Dispose releases
 * the components container before the base form tears down its controls.
 */
using System;
using System.Windows.Forms;

namespace PeltaTix {

    /// <summary>
    /// Declares no public member other than its constructor; all setup happens in
    /// InitializeComponent.
    /// </summary>
    public class ChannelSelect : Form {
        public ChannelSelect() {
            // Must run before any control field is touched, since every label, checkbox and group
            // box field stays null until InitializeComponent assigns it.
            InitializeComponent();
        }

        /// <summary>
        /// Attached to the Load event at the end of InitializeComponent; with an empty body the
        /// boxes open in their designer state, all unchecked.
        /// </summary>
        private void ChannelSelect_Load(object sender, EventArgs e) { }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // Managed resources are freed only on an explicit Dispose, when disposing is true; the
            // null check covers a form whose components container was never created.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Called whether or not disposing is true, so the base Form can still release its
            // window handle and child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbChannel29 = new System.Windows.Forms.CheckBox();
            this.cbChannel28 = new System.Windows.Forms.CheckBox();
            this.cbChannel27 = new System.Windows.Forms.CheckBox();
            this.cbChannel26 = new System.Windows.Forms.CheckBox();
            this.cbChannel25 = new System.Windows.Forms.CheckBox();
            this.cbChannel24 = new System.Windows.Forms.CheckBox();
            this.cbChannel23 = new System.Windows.Forms.CheckBox();
            this.cbChannel22 = new System.Windows.Forms.CheckBox();
            this.cbChannel21 = new System.Windows.Forms.CheckBox();
            this.cbChannel20 = new System.Windows.Forms.CheckBox();
            this.cbChannel19 = new System.Windows.Forms.CheckBox();
            this.cbChannel18 = new System.Windows.Forms.CheckBox();
            this.cbChannel17 = new System.Windows.Forms.CheckBox();
            this.cbChannel16 = new System.Windows.Forms.CheckBox();
            this.cbChannel15 = new System.Windows.Forms.CheckBox();
            this.cbChannel14 = new System.Windows.Forms.CheckBox();
            this.cbChannel13 = new System.Windows.Forms.CheckBox();
            this.cbChannel12 = new System.Windows.Forms.CheckBox();
            this.cbChannel11 = new System.Windows.Forms.CheckBox();
            this.cbChannel10 = new System.Windows.Forms.CheckBox();
            this.lblSwitch09 = new System.Windows.Forms.Label();
            this.lblSwitch08 = new System.Windows.Forms.Label();
            this.lblSwitch07 = new System.Windows.Forms.Label();
            this.lblSwitch06 = new System.Windows.Forms.Label();
            this.lblSwitch05 = new System.Windows.Forms.Label();
            this.lblSwitch04 = new System.Windows.Forms.Label();
            this.lblSwitch03 = new System.Windows.Forms.Label();
            this.lblSwitch02 = new System.Windows.Forms.Label();
            this.lblSwitch01 = new System.Windows.Forms.Label();
            this.lblSwitch00 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbChannel49 = new System.Windows.Forms.CheckBox();
            this.cbChannel48 = new System.Windows.Forms.CheckBox();
            this.cbChannel47 = new System.Windows.Forms.CheckBox();
            this.cbChannel46 = new System.Windows.Forms.CheckBox();
            this.cbChannel45 = new System.Windows.Forms.CheckBox();
            this.cbChannel44 = new System.Windows.Forms.CheckBox();
            this.cbChannel43 = new System.Windows.Forms.CheckBox();
            this.cbChannel42 = new System.Windows.Forms.CheckBox();
            this.cbChannel41 = new System.Windows.Forms.CheckBox();
            this.cbChannel40 = new System.Windows.Forms.CheckBox();
            this.cbChannel39 = new System.Windows.Forms.CheckBox();
            this.cbChannel38 = new System.Windows.Forms.CheckBox();
            this.cbChannel37 = new System.Windows.Forms.CheckBox();
            this.cbChannel36 = new System.Windows.Forms.CheckBox();
            this.cbChannel35 = new System.Windows.Forms.CheckBox();
            this.cbChannel34 = new System.Windows.Forms.CheckBox();
            this.cbChannel33 = new System.Windows.Forms.CheckBox();
            this.cbChannel32 = new System.Windows.Forms.CheckBox();
            this.cbChannel31 = new System.Windows.Forms.CheckBox();
            this.cbChannel30 = new System.Windows.Forms.CheckBox();
            this.lblSwitch19 = new System.Windows.Forms.Label();
            this.lblSwitch18 = new System.Windows.Forms.Label();
            this.lblSwitch17 = new System.Windows.Forms.Label();
            this.lblSwitch16 = new System.Windows.Forms.Label();
            this.lblSwitch15 = new System.Windows.Forms.Label();
            this.lblSwitch14 = new System.Windows.Forms.Label();
            this.lblSwitch13 = new System.Windows.Forms.Label();
            this.lblSwitch12 = new System.Windows.Forms.Label();
            this.lblSwitch11 = new System.Windows.Forms.Label();
            this.lblSwitch10 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.columnButtonRenderer1 = new BrightIdeasSoftware.ColumnButtonRenderer();
            this.btnDone = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(121, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(255, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Assign the 4 stimulation channels to electrodes";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Channel 1:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 15);
            this.label3.TabIndex = 2;
            this.label3.Text = "Channel 2:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbChannel29);
            this.groupBox1.Controls.Add(this.cbChannel28);
            this.groupBox1.Controls.Add(this.cbChannel27);
            this.groupBox1.Controls.Add(this.cbChannel26);
            this.groupBox1.Controls.Add(this.cbChannel25);
            this.groupBox1.Controls.Add(this.cbChannel24);
            this.groupBox1.Controls.Add(this.cbChannel23);
            this.groupBox1.Controls.Add(this.cbChannel22);
            this.groupBox1.Controls.Add(this.cbChannel21);
            this.groupBox1.Controls.Add(this.cbChannel20);
            this.groupBox1.Controls.Add(this.cbChannel19);
            this.groupBox1.Controls.Add(this.cbChannel18);
            this.groupBox1.Controls.Add(this.cbChannel17);
            this.groupBox1.Controls.Add(this.cbChannel16);
            this.groupBox1.Controls.Add(this.cbChannel15);
            this.groupBox1.Controls.Add(this.cbChannel14);
            this.groupBox1.Controls.Add(this.cbChannel13);
            this.groupBox1.Controls.Add(this.cbChannel12);
            this.groupBox1.Controls.Add(this.cbChannel11);
            this.groupBox1.Controls.Add(this.cbChannel10);
            this.groupBox1.Controls.Add(this.lblSwitch09);
            this.groupBox1.Controls.Add(this.lblSwitch08);
            this.groupBox1.Controls.Add(this.lblSwitch07);
            this.groupBox1.Controls.Add(this.lblSwitch06);
            this.groupBox1.Controls.Add(this.lblSwitch05);
            this.groupBox1.Controls.Add(this.lblSwitch04);
            this.groupBox1.Controls.Add(this.lblSwitch03);
            this.groupBox1.Controls.Add(this.lblSwitch02);
            this.groupBox1.Controls.Add(this.lblSwitch01);
            this.groupBox1.Controls.Add(this.lblSwitch00);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(27, 68);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(405, 93);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // cbChannel29
            // 
            this.cbChannel29.AutoSize = true;
            this.cbChannel29.Location = new System.Drawing.Point(368, 64);
            this.cbChannel29.Name = "cbChannel29";
            this.cbChannel29.Size = new System.Drawing.Size(15, 14);
            this.cbChannel29.TabIndex = 33;
            this.cbChannel29.UseVisualStyleBackColor = true;
            // 
            // cbChannel28
            // 
            this.cbChannel28.AutoSize = true;
            this.cbChannel28.Location = new System.Drawing.Point(340, 64);
            this.cbChannel28.Name = "cbChannel28";
            this.cbChannel28.Size = new System.Drawing.Size(15, 14);
            this.cbChannel28.TabIndex = 32;
            this.cbChannel28.UseVisualStyleBackColor = true;
            // 
            // cbChannel27
            // 
            this.cbChannel27.AutoSize = true;
            this.cbChannel27.Location = new System.Drawing.Point(312, 64);
            this.cbChannel27.Name = "cbChannel27";
            this.cbChannel27.Size = new System.Drawing.Size(15, 14);
            this.cbChannel27.TabIndex = 31;
            this.cbChannel27.UseVisualStyleBackColor = true;
            // 
            // cbChannel26
            // 
            this.cbChannel26.AutoSize = true;
            this.cbChannel26.Location = new System.Drawing.Point(284, 64);
            this.cbChannel26.Name = "cbChannel26";
            this.cbChannel26.Size = new System.Drawing.Size(15, 14);
            this.cbChannel26.TabIndex = 30;
            this.cbChannel26.UseVisualStyleBackColor = true;
            // 
            // cbChannel25
            // 
            this.cbChannel25.AutoSize = true;
            this.cbChannel25.Location = new System.Drawing.Point(256, 64);
            this.cbChannel25.Name = "cbChannel25";
            this.cbChannel25.Size = new System.Drawing.Size(15, 14);
            this.cbChannel25.TabIndex = 29;
            this.cbChannel25.UseVisualStyleBackColor = true;
            // 
            // cbChannel24
            // 
            this.cbChannel24.AutoSize = true;
            this.cbChannel24.Location = new System.Drawing.Point(228, 64);
            this.cbChannel24.Name = "cbChannel24";
            this.cbChannel24.Size = new System.Drawing.Size(15, 14);
            this.cbChannel24.TabIndex = 28;
            this.cbChannel24.UseVisualStyleBackColor = true;
            // 
            // cbChannel23
            // 
            this.cbChannel23.AutoSize = true;
            this.cbChannel23.Location = new System.Drawing.Point(200, 64);
            this.cbChannel23.Name = "cbChannel23";
            this.cbChannel23.Size = new System.Drawing.Size(15, 14);
            this.cbChannel23.TabIndex = 27;
            this.cbChannel23.UseVisualStyleBackColor = true;
            // 
            // cbChannel22
            // 
            this.cbChannel22.AutoSize = true;
            this.cbChannel22.Location = new System.Drawing.Point(172, 64);
            this.cbChannel22.Name = "cbChannel22";
            this.cbChannel22.Size = new System.Drawing.Size(15, 14);
            this.cbChannel22.TabIndex = 26;
            this.cbChannel22.UseVisualStyleBackColor = true;
            // 
            // cbChannel21
            // 
            this.cbChannel21.AutoSize = true;
            this.cbChannel21.Location = new System.Drawing.Point(144, 63);
            this.cbChannel21.Name = "cbChannel21";
            this.cbChannel21.Size = new System.Drawing.Size(15, 14);
            this.cbChannel21.TabIndex = 25;
            this.cbChannel21.UseVisualStyleBackColor = true;
            // 
            // cbChannel20
            // 
            this.cbChannel20.AutoSize = true;
            this.cbChannel20.Location = new System.Drawing.Point(96, 64);
            this.cbChannel20.Name = "cbChannel20";
            this.cbChannel20.Size = new System.Drawing.Size(15, 14);
            this.cbChannel20.TabIndex = 24;
            this.cbChannel20.UseVisualStyleBackColor = true;
            // 
            // cbChannel19
            // 
            this.cbChannel19.AutoSize = true;
            this.cbChannel19.Location = new System.Drawing.Point(368, 42);
            this.cbChannel19.Name = "cbChannel19";
            this.cbChannel19.Size = new System.Drawing.Size(15, 14);
            this.cbChannel19.TabIndex = 23;
            this.cbChannel19.UseVisualStyleBackColor = true;
            // 
            // cbChannel18
            // 
            this.cbChannel18.AutoSize = true;
            this.cbChannel18.Location = new System.Drawing.Point(340, 42);
            this.cbChannel18.Name = "cbChannel18";
            this.cbChannel18.Size = new System.Drawing.Size(15, 14);
            this.cbChannel18.TabIndex = 22;
            this.cbChannel18.UseVisualStyleBackColor = true;
            // 
            // cbChannel17
            // 
            this.cbChannel17.AutoSize = true;
            this.cbChannel17.Location = new System.Drawing.Point(312, 42);
            this.cbChannel17.Name = "cbChannel17";
            this.cbChannel17.Size = new System.Drawing.Size(15, 14);
            this.cbChannel17.TabIndex = 21;
            this.cbChannel17.UseVisualStyleBackColor = true;
            // 
            // cbChannel16
            // 
            this.cbChannel16.AutoSize = true;
            this.cbChannel16.Location = new System.Drawing.Point(284, 42);
            this.cbChannel16.Name = "cbChannel16";
            this.cbChannel16.Size = new System.Drawing.Size(15, 14);
            this.cbChannel16.TabIndex = 20;
            this.cbChannel16.UseVisualStyleBackColor = true;
            // 
            // cbChannel15
            // 
            this.cbChannel15.AutoSize = true;
            this.cbChannel15.Location = new System.Drawing.Point(256, 42);
            this.cbChannel15.Name = "cbChannel15";
            this.cbChannel15.Size = new System.Drawing.Size(15, 14);
            this.cbChannel15.TabIndex = 19;
            this.cbChannel15.UseVisualStyleBackColor = true;
            // 
            // cbChannel14
            // 
            this.cbChannel14.AutoSize = true;
            this.cbChannel14.Location = new System.Drawing.Point(228, 42);
            this.cbChannel14.Name = "cbChannel14";
            this.cbChannel14.Size = new System.Drawing.Size(15, 14);
            this.cbChannel14.TabIndex = 18;
            this.cbChannel14.UseVisualStyleBackColor = true;
            // 
            // cbChannel13
            // 
            this.cbChannel13.AutoSize = true;
            this.cbChannel13.Location = new System.Drawing.Point(200, 42);
            this.cbChannel13.Name = "cbChannel13";
            this.cbChannel13.Size = new System.Drawing.Size(15, 14);
            this.cbChannel13.TabIndex = 17;
            this.cbChannel13.UseVisualStyleBackColor = true;
            // 
            // cbChannel12
            // 
            this.cbChannel12.AutoSize = true;
            this.cbChannel12.Location = new System.Drawing.Point(172, 42);
            this.cbChannel12.Name = "cbChannel12";
            this.cbChannel12.Size = new System.Drawing.Size(15, 14);
            this.cbChannel12.TabIndex = 16;
            this.cbChannel12.UseVisualStyleBackColor = true;
            // 
            // cbChannel11
            // 
            this.cbChannel11.AutoSize = true;
            this.cbChannel11.Location = new System.Drawing.Point(144, 41);
            this.cbChannel11.Name = "cbChannel11";
            this.cbChannel11.Size = new System.Drawing.Size(15, 14);
            this.cbChannel11.TabIndex = 15;
            this.cbChannel11.UseVisualStyleBackColor = true;
            // 
            // cbChannel10
            // 
            this.cbChannel10.AutoSize = true;
            this.cbChannel10.Location = new System.Drawing.Point(96, 42);
            this.cbChannel10.Name = "cbChannel10";
            this.cbChannel10.Size = new System.Drawing.Size(15, 14);
            this.cbChannel10.TabIndex = 14;
            this.cbChannel10.UseVisualStyleBackColor = true;
            // 
            // lblSwitch09
            // 
            this.lblSwitch09.AutoSize = true;
            this.lblSwitch09.Location = new System.Drawing.Point(364, 19);
            this.lblSwitch09.Name = "lblSwitch09";
            this.lblSwitch09.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch09.TabIndex = 12;
            this.lblSwitch09.Text = "S11";
            // 
            // lblSwitch08
            // 
            this.lblSwitch08.AutoSize = true;
            this.lblSwitch08.Location = new System.Drawing.Point(336, 19);
            this.lblSwitch08.Name = "lblSwitch08";
            this.lblSwitch08.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch08.TabIndex = 11;
            this.lblSwitch08.Text = "S11";
            // 
            // lblSwitch07
            // 
            this.lblSwitch07.AutoSize = true;
            this.lblSwitch07.Location = new System.Drawing.Point(308, 19);
            this.lblSwitch07.Name = "lblSwitch07";
            this.lblSwitch07.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch07.TabIndex = 10;
            this.lblSwitch07.Text = "S11";
            // 
            // lblSwitch06
            // 
            this.lblSwitch06.AutoSize = true;
            this.lblSwitch06.Location = new System.Drawing.Point(280, 19);
            this.lblSwitch06.Name = "lblSwitch06";
            this.lblSwitch06.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch06.TabIndex = 9;
            this.lblSwitch06.Text = "S11";
            // 
            // lblSwitch05
            // 
            this.lblSwitch05.AutoSize = true;
            this.lblSwitch05.Location = new System.Drawing.Point(252, 19);
            this.lblSwitch05.Name = "lblSwitch05";
            this.lblSwitch05.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch05.TabIndex = 8;
            this.lblSwitch05.Text = "S11";
            // 
            // lblSwitch04
            // 
            this.lblSwitch04.AutoSize = true;
            this.lblSwitch04.Location = new System.Drawing.Point(224, 19);
            this.lblSwitch04.Name = "lblSwitch04";
            this.lblSwitch04.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch04.TabIndex = 7;
            this.lblSwitch04.Text = "S11";
            // 
            // lblSwitch03
            // 
            this.lblSwitch03.AutoSize = true;
            this.lblSwitch03.Location = new System.Drawing.Point(196, 19);
            this.lblSwitch03.Name = "lblSwitch03";
            this.lblSwitch03.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch03.TabIndex = 6;
            this.lblSwitch03.Text = "S11";
            // 
            // lblSwitch02
            // 
            this.lblSwitch02.AutoSize = true;
            this.lblSwitch02.Location = new System.Drawing.Point(168, 19);
            this.lblSwitch02.Name = "lblSwitch02";
            this.lblSwitch02.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch02.TabIndex = 5;
            this.lblSwitch02.Text = "S11";
            // 
            // lblSwitch01
            // 
            this.lblSwitch01.AutoSize = true;
            this.lblSwitch01.Location = new System.Drawing.Point(140, 19);
            this.lblSwitch01.Name = "lblSwitch01";
            this.lblSwitch01.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch01.TabIndex = 4;
            this.lblSwitch01.Text = "S11";
            // 
            // lblSwitch00
            // 
            this.lblSwitch00.AutoSize = true;
            this.lblSwitch00.Location = new System.Drawing.Point(92, 19);
            this.lblSwitch00.Name = "lblSwitch00";
            this.lblSwitch00.Size = new System.Drawing.Size(22, 15);
            this.lblSwitch00.TabIndex = 3;
            this.lblSwitch00.Text = "off";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbChannel49);
            this.groupBox2.Controls.Add(this.cbChannel48);
            this.groupBox2.Controls.Add(this.cbChannel47);
            this.groupBox2.Controls.Add(this.cbChannel46);
            this.groupBox2.Controls.Add(this.cbChannel45);
            this.groupBox2.Controls.Add(this.cbChannel44);
            this.groupBox2.Controls.Add(this.cbChannel43);
            this.groupBox2.Controls.Add(this.cbChannel42);
            this.groupBox2.Controls.Add(this.cbChannel41);
            this.groupBox2.Controls.Add(this.cbChannel40);
            this.groupBox2.Controls.Add(this.cbChannel39);
            this.groupBox2.Controls.Add(this.cbChannel38);
            this.groupBox2.Controls.Add(this.cbChannel37);
            this.groupBox2.Controls.Add(this.cbChannel36);
            this.groupBox2.Controls.Add(this.cbChannel35);
            this.groupBox2.Controls.Add(this.cbChannel34);
            this.groupBox2.Controls.Add(this.cbChannel33);
            this.groupBox2.Controls.Add(this.cbChannel32);
            this.groupBox2.Controls.Add(this.cbChannel31);
            this.groupBox2.Controls.Add(this.cbChannel30);
            this.groupBox2.Controls.Add(this.lblSwitch19);
            this.groupBox2.Controls.Add(this.lblSwitch18);
            this.groupBox2.Controls.Add(this.lblSwitch17);
            this.groupBox2.Controls.Add(this.lblSwitch16);
            this.groupBox2.Controls.Add(this.lblSwitch15);
            this.groupBox2.Controls.Add(this.lblSwitch14);
            this.groupBox2.Controls.Add(this.lblSwitch13);
            this.groupBox2.Controls.Add(this.lblSwitch12);
            this.groupBox2.Controls.Add(this.lblSwitch11);
            this.groupBox2.Controls.Add(this.lblSwitch10);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.label25);
            this.groupBox2.Location = new System.Drawing.Point(27, 167);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(405, 93);
            this.groupBox2.TabIndex = 34;
            this.groupBox2.TabStop = false;
            // 
            // cbChannel49
            // 
            this.cbChannel49.AutoSize = true;
            this.cbChannel49.Location = new System.Drawing.Point(368, 64);
            this.cbChannel49.Name = "cbChannel49";
            this.cbChannel49.Size = new System.Drawing.Size(15, 14);
            this.cbChannel49.TabIndex = 33;
            this.cbChannel49.UseVisualStyleBackColor = true;
            // 
            // cbChannel48
            // 
            this.cbChannel48.AutoSize = true;
            this.cbChannel48.Location = new System.Drawing.Point(340, 64);
            this.cbChannel48.Name = "cbChannel48";
            this.cbChannel48.Size = new System.Drawing.Size(15, 14);
            this.cbChannel48.TabIndex = 32;
            this.cbChannel48.UseVisualStyleBackColor = true;
            // 
            // cbChannel47
            // 
            this.cbChannel47.AutoSize = true;
            this.cbChannel47.Location = new System.Drawing.Point(312, 64);
            this.cbChannel47.Name = "cbChannel47";
            this.cbChannel47.Size = new System.Drawing.Size(15, 14);
            this.cbChannel47.TabIndex = 31;
            this.cbChannel47.UseVisualStyleBackColor = true;
            // 
            // cbChannel46
            // 
            this.cbChannel46.AutoSize = true;
            this.cbChannel46.Location = new System.Drawing.Point(284, 64);
            this.cbChannel46.Name = "cbChannel46";
            this.cbChannel46.Size = new System.Drawing.Size(15, 14);
            this.cbChannel46.TabIndex = 30;
            this.cbChannel46.UseVisualStyleBackColor = true;
            // 
            // cbChannel45
            // 
            this.cbChannel45.AutoSize = true;
            this.cbChannel45.Location = new System.Drawing.Point(256, 64);
            this.cbChannel45.Name = "cbChannel45";
            this.cbChannel45.Size = new System.Drawing.Size(15, 14);
            this.cbChannel45.TabIndex = 29;
            this.cbChannel45.UseVisualStyleBackColor = true;
            // 
            // cbChannel44
            // 
            this.cbChannel44.AutoSize = true;
            this.cbChannel44.Location = new System.Drawing.Point(228, 64);
            this.cbChannel44.Name = "cbChannel44";
            this.cbChannel44.Size = new System.Drawing.Size(15, 14);
            this.cbChannel44.TabIndex = 28;
            this.cbChannel44.UseVisualStyleBackColor = true;
            // 
            // cbChannel43
            // 
            this.cbChannel43.AutoSize = true;
            this.cbChannel43.Location = new System.Drawing.Point(200, 64);
            this.cbChannel43.Name = "cbChannel43";
            this.cbChannel43.Size = new System.Drawing.Size(15, 14);
            this.cbChannel43.TabIndex = 27;
            this.cbChannel43.UseVisualStyleBackColor = true;
            // 
            // cbChannel42
            // 
            this.cbChannel42.AutoSize = true;
            this.cbChannel42.Location = new System.Drawing.Point(172, 64);
            this.cbChannel42.Name = "cbChannel42";
            this.cbChannel42.Size = new System.Drawing.Size(15, 14);
            this.cbChannel42.TabIndex = 26;
            this.cbChannel42.UseVisualStyleBackColor = true;
            // 
            // cbChannel41
            // 
            this.cbChannel41.AutoSize = true;
            this.cbChannel41.Location = new System.Drawing.Point(144, 63);
            this.cbChannel41.Name = "cbChannel41";
            this.cbChannel41.Size = new System.Drawing.Size(15, 14);
            this.cbChannel41.TabIndex = 25;
            this.cbChannel41.UseVisualStyleBackColor = true;
            // 
            // cbChannel40
            // 
            this.cbChannel40.AutoSize = true;
            this.cbChannel40.Location = new System.Drawing.Point(96, 64);
            this.cbChannel40.Name = "cbChannel40";
            this.cbChannel40.Size = new System.Drawing.Size(15, 14);
            this.cbChannel40.TabIndex = 24;
            this.cbChannel40.UseVisualStyleBackColor = true;
            // 
            // cbChannel39
            // 
            this.cbChannel39.AutoSize = true;
            this.cbChannel39.Location = new System.Drawing.Point(368, 42);
            this.cbChannel39.Name = "cbChannel39";
            this.cbChannel39.Size = new System.Drawing.Size(15, 14);
            this.cbChannel39.TabIndex = 23;
            this.cbChannel39.UseVisualStyleBackColor = true;
            // 
            // cbChannel38
            // 
            this.cbChannel38.AutoSize = true;
            this.cbChannel38.Location = new System.Drawing.Point(340, 42);
            this.cbChannel38.Name = "cbChannel38";
            this.cbChannel38.Size = new System.Drawing.Size(15, 14);
            this.cbChannel38.TabIndex = 22;
            this.cbChannel38.UseVisualStyleBackColor = true;
            // 
            // cbChannel37
            // 
            this.cbChannel37.AutoSize = true;
            this.cbChannel37.Location = new System.Drawing.Point(312, 42);
            this.cbChannel37.Name = "cbChannel37";
            this.cbChannel37.Size = new System.Drawing.Size(15, 14);
            this.cbChannel37.TabIndex = 21;
            this.cbChannel37.UseVisualStyleBackColor = true;
            // 
            // cbChannel36
            // 
            this.cbChannel36.AutoSize = true;
            this.cbChannel36.Location = new System.Drawing.Point(284, 42);
            this.cbChannel36.Name = "cbChannel36";
            this.cbChannel36.Size = new System.Drawing.Size(15, 14);
            this.cbChannel36.TabIndex = 20;
            this.cbChannel36.UseVisualStyleBackColor = true;
            // 
            // cbChannel35
            // 
            this.cbChannel35.AutoSize = true;
            this.cbChannel35.Location = new System.Drawing.Point(256, 42);
            this.cbChannel35.Name = "cbChannel35";
            this.cbChannel35.Size = new System.Drawing.Size(15, 14);
            this.cbChannel35.TabIndex = 19;
            this.cbChannel35.UseVisualStyleBackColor = true;
            // 
            // cbChannel34
            // 
            this.cbChannel34.AutoSize = true;
            this.cbChannel34.Location = new System.Drawing.Point(228, 42);
            this.cbChannel34.Name = "cbChannel34";
            this.cbChannel34.Size = new System.Drawing.Size(15, 14);
            this.cbChannel34.TabIndex = 18;
            this.cbChannel34.UseVisualStyleBackColor = true;
            // 
            // cbChannel33
            // 
            this.cbChannel33.AutoSize = true;
            this.cbChannel33.Location = new System.Drawing.Point(200, 42);
            this.cbChannel33.Name = "cbChannel33";
            this.cbChannel33.Size = new System.Drawing.Size(15, 14);
            this.cbChannel33.TabIndex = 17;
            this.cbChannel33.UseVisualStyleBackColor = true;
            // 
            // cbChannel32
            // 
            this.cbChannel32.AutoSize = true;
            this.cbChannel32.Location = new System.Drawing.Point(172, 42);
            this.cbChannel32.Name = "cbChannel32";
            this.cbChannel32.Size = new System.Drawing.Size(15, 14);
            this.cbChannel32.TabIndex = 16;
            this.cbChannel32.UseVisualStyleBackColor = true;
            // 
            // cbChannel31
            // 
            this.cbChannel31.AutoSize = true;
            this.cbChannel31.Location = new System.Drawing.Point(144, 41);
            this.cbChannel31.Name = "cbChannel31";
            this.cbChannel31.Size = new System.Drawing.Size(15, 14);
            this.cbChannel31.TabIndex = 15;
            this.cbChannel31.UseVisualStyleBackColor = true;
            // 
            // cbChannel30
            // 
            this.cbChannel30.AutoSize = true;
            this.cbChannel30.Location = new System.Drawing.Point(96, 42);
            this.cbChannel30.Name = "cbChannel30";
            this.cbChannel30.Size = new System.Drawing.Size(15, 14);
            this.cbChannel30.TabIndex = 14;
            this.cbChannel30.UseVisualStyleBackColor = true;
            // 
            // lblSwitch19
            // 
            this.lblSwitch19.AutoSize = true;
            this.lblSwitch19.Location = new System.Drawing.Point(364, 19);
            this.lblSwitch19.Name = "lblSwitch19";
            this.lblSwitch19.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch19.TabIndex = 12;
            this.lblSwitch19.Text = "S11";
            // 
            // lblSwitch18
            // 
            this.lblSwitch18.AutoSize = true;
            this.lblSwitch18.Location = new System.Drawing.Point(336, 19);
            this.lblSwitch18.Name = "lblSwitch18";
            this.lblSwitch18.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch18.TabIndex = 11;
            this.lblSwitch18.Text = "S11";
            // 
            // lblSwitch17
            // 
            this.lblSwitch17.AutoSize = true;
            this.lblSwitch17.Location = new System.Drawing.Point(308, 19);
            this.lblSwitch17.Name = "lblSwitch17";
            this.lblSwitch17.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch17.TabIndex = 10;
            this.lblSwitch17.Text = "S11";
            // 
            // lblSwitch16
            // 
            this.lblSwitch16.AutoSize = true;
            this.lblSwitch16.Location = new System.Drawing.Point(280, 19);
            this.lblSwitch16.Name = "lblSwitch16";
            this.lblSwitch16.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch16.TabIndex = 9;
            this.lblSwitch16.Text = "S11";
            // 
            // lblSwitch15
            // 
            this.lblSwitch15.AutoSize = true;
            this.lblSwitch15.Location = new System.Drawing.Point(252, 19);
            this.lblSwitch15.Name = "lblSwitch15";
            this.lblSwitch15.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch15.TabIndex = 8;
            this.lblSwitch15.Text = "S11";
            // 
            // lblSwitch14
            // 
            this.lblSwitch14.AutoSize = true;
            this.lblSwitch14.Location = new System.Drawing.Point(224, 19);
            this.lblSwitch14.Name = "lblSwitch14";
            this.lblSwitch14.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch14.TabIndex = 7;
            this.lblSwitch14.Text = "S11";
            // 
            // lblSwitch13
            // 
            this.lblSwitch13.AutoSize = true;
            this.lblSwitch13.Location = new System.Drawing.Point(196, 19);
            this.lblSwitch13.Name = "lblSwitch13";
            this.lblSwitch13.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch13.TabIndex = 6;
            this.lblSwitch13.Text = "S11";
            // 
            // lblSwitch12
            // 
            this.lblSwitch12.AutoSize = true;
            this.lblSwitch12.Location = new System.Drawing.Point(168, 19);
            this.lblSwitch12.Name = "lblSwitch12";
            this.lblSwitch12.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch12.TabIndex = 5;
            this.lblSwitch12.Text = "S11";
            // 
            // lblSwitch11
            // 
            this.lblSwitch11.AutoSize = true;
            this.lblSwitch11.Location = new System.Drawing.Point(140, 19);
            this.lblSwitch11.Name = "lblSwitch11";
            this.lblSwitch11.Size = new System.Drawing.Size(25, 15);
            this.lblSwitch11.TabIndex = 4;
            this.lblSwitch11.Text = "S11";
            // 
            // lblSwitch10
            // 
            this.lblSwitch10.AutoSize = true;
            this.lblSwitch10.Location = new System.Drawing.Point(92, 19);
            this.lblSwitch10.Name = "lblSwitch10";
            this.lblSwitch10.Size = new System.Drawing.Size(22, 15);
            this.lblSwitch10.TabIndex = 3;
            this.lblSwitch10.Text = "off";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(6, 41);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(63, 15);
            this.label24.TabIndex = 1;
            this.label24.Text = "Channel 3:";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(6, 63);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(63, 15);
            this.label25.TabIndex = 2;
            this.label25.Text = "Channel 4:";
            // 
            // columnButtonRenderer1
            // 
            this.columnButtonRenderer1.ButtonPadding = new System.Drawing.Size(10, 10);
            // 
            // btnDone
            // 
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDone.Location = new System.Drawing.Point(195, 281);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(75, 23);
            this.btnDone.TabIndex = 35;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            // 
            // ChannelSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(462, 316);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChannelSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Channel Select";
            this.Load += new System.EventHandler(this.ChannelSelect_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Container for designer components; Dispose releases it when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Field names encode row and column: the tens digit is the channel (1 to 4) and the units
        /// digit the column. For example, cbChannel23 sits at x 200, y 64 in groupBox1, which is
        /// the Channel 2 row, under lblSwitch03 at x 196.
        /// </summary>
        private System.Windows.Forms.CheckBox cbChannel29;
        private System.Windows.Forms.CheckBox cbChannel28;
        private System.Windows.Forms.CheckBox cbChannel27;
        private System.Windows.Forms.CheckBox cbChannel26;
        private System.Windows.Forms.CheckBox cbChannel25;
        private System.Windows.Forms.CheckBox cbChannel24;
        private System.Windows.Forms.CheckBox cbChannel23;
        private System.Windows.Forms.CheckBox cbChannel22;
        private System.Windows.Forms.CheckBox cbChannel21;
        private System.Windows.Forms.CheckBox cbChannel20;
        private System.Windows.Forms.CheckBox cbChannel19;
        private System.Windows.Forms.CheckBox cbChannel18;
        private System.Windows.Forms.CheckBox cbChannel17;
        private System.Windows.Forms.CheckBox cbChannel16;
        private System.Windows.Forms.CheckBox cbChannel15;
        private System.Windows.Forms.CheckBox cbChannel14;
        private System.Windows.Forms.CheckBox cbChannel13;
        private System.Windows.Forms.CheckBox cbChannel12;
        private System.Windows.Forms.CheckBox cbChannel11;
        private System.Windows.Forms.CheckBox cbChannel10;
        /// <summary>
        /// Column headers for groupBox1: lblSwitch00 reads off and the other nine share one text.
        /// Each sits 4 pixels left of the checkbox column it heads, e.g. 92 against 96.
        /// </summary>
        private System.Windows.Forms.Label lblSwitch09;
        private System.Windows.Forms.Label lblSwitch08;
        private System.Windows.Forms.Label lblSwitch07;
        private System.Windows.Forms.Label lblSwitch06;
        private System.Windows.Forms.Label lblSwitch05;
        private System.Windows.Forms.Label lblSwitch04;
        private System.Windows.Forms.Label lblSwitch03;
        private System.Windows.Forms.Label lblSwitch02;
        private System.Windows.Forms.Label lblSwitch01;
        private System.Windows.Forms.Label lblSwitch00;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// groupBox2 repeats groupBox1's layout for channels 3 and 4. Locations are relative to
        /// each group box, so identical coordinates land 99 pixels lower on the form, since the box
        /// tops are at y 68 and 167.
        /// </summary>
        private System.Windows.Forms.CheckBox cbChannel49;
        private System.Windows.Forms.CheckBox cbChannel48;
        private System.Windows.Forms.CheckBox cbChannel47;
        private System.Windows.Forms.CheckBox cbChannel46;
        private System.Windows.Forms.CheckBox cbChannel45;
        private System.Windows.Forms.CheckBox cbChannel44;
        private System.Windows.Forms.CheckBox cbChannel43;
        private System.Windows.Forms.CheckBox cbChannel42;
        private System.Windows.Forms.CheckBox cbChannel41;
        private System.Windows.Forms.CheckBox cbChannel40;
        private System.Windows.Forms.CheckBox cbChannel39;
        private System.Windows.Forms.CheckBox cbChannel38;
        private System.Windows.Forms.CheckBox cbChannel37;
        private System.Windows.Forms.CheckBox cbChannel36;
        private System.Windows.Forms.CheckBox cbChannel35;
        private System.Windows.Forms.CheckBox cbChannel34;
        private System.Windows.Forms.CheckBox cbChannel33;
        private System.Windows.Forms.CheckBox cbChannel32;
        private System.Windows.Forms.CheckBox cbChannel31;
        private System.Windows.Forms.CheckBox cbChannel30;
        private System.Windows.Forms.Label lblSwitch19;
        private System.Windows.Forms.Label lblSwitch18;
        private System.Windows.Forms.Label lblSwitch17;
        private System.Windows.Forms.Label lblSwitch16;
        private System.Windows.Forms.Label lblSwitch15;
        private System.Windows.Forms.Label lblSwitch14;
        private System.Windows.Forms.Label lblSwitch13;
        private System.Windows.Forms.Label lblSwitch12;
        private System.Windows.Forms.Label lblSwitch11;
        private System.Windows.Forms.Label lblSwitch10;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private BrightIdeasSoftware.ColumnButtonRenderer columnButtonRenderer1;
        /// <summary>
        /// Has no Click handler; its DialogResult of OK alone closes a modal form and reports OK to
        /// the caller.
        /// </summary>
        private System.Windows.Forms.Button btnDone;
    }

}

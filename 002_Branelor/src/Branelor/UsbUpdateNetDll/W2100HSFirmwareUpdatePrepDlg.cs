/*
 * A dialog that lists the headstages of the update handler's device, each tagged with a firmware
 * status text and a background colour. FillList reads the available and selected headstages, then
 * selects each headstage in turn to check it, and finally reselects the original one. ListColors
 * runs parallel to the listbox items and feeds the owner-draw handler. The Update button selects
 * the first chosen headstage and runs a CheckForFirmwareUpdate whose per-entry filter is
 * Update_OverwriteFirmwareEntryEvent; it then rechecks that item and recolours it. SendDevice
 * turns USB exceptions into a false result and last_error_message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Branelor.Usb;

namespace Branelor.UsbUpdateNetDll
{
	public class W2100HSFirmwareUpdatePrepDlg : Form
	{
		private IUpdateHandler updateHandler;
		private IContainer components = null;
		private Button btFirmwareUpdateOk;
		private Button btFirmwareUpdateCancel;
		private Label label1;
		private Label lbHeadstageSelected;
		private Button btSelectAll;
		private Button btDeselectAll;
		private ListBox lbHeadstages;
		private Button btRefresh;
		private ToolTip tool = new ToolTip();
		/// <summary>
		/// Background colour per listbox row, kept index-aligned with lbHeadstages.Items: FillList
		/// clears and appends both together, and DrawItem falls back to the window colour for
		/// indices past its end.
		/// </summary>
		private List<Color> ListColors = new List<Color>();
		/// <summary>
		/// Message of the last USB exception caught by SendDevice; FillList shows it as the only
		/// row when the initial query fails.
		/// </summary>
		private string last_error_message = String.Empty;

		/// <summary>
		/// Destination codes given as raw numbers; the entry filter compares each entry's
		/// destinationcode against them.
		/// </summary>
		private const CFirmwareDestinationNet FirmwareDefaultWrite = (CFirmwareDestinationNet)64;
		private const CFirmwareDestinationNet FirmwareHeadstage = (CFirmwareDestinationNet)131;
		private const CFirmwareDestinationNet FirmwareHeadstageWrite = (CFirmwareDestinationNet)132;
		private const CFirmwareDestinationNet FirmwarePowerStage = (CFirmwareDestinationNet)133;
		private const CFirmwareDestinationNet FirmwarePumpModule = (CFirmwareDestinationNet)134;
		private const CFirmwareDestinationNet FirmwareHSCloud = (CFirmwareDestinationNet)135;
		private const CFirmwareDestinationNet FirmwareHAW10 = (CFirmwareDestinationNet)136;
		private const CFirmwareDestinationNet FirmwareIC = (CFirmwareDestinationNet)137;
		private const CFirmwareDestinationNet FirmwareMxOne = (CFirmwareDestinationNet)138;

		public W2100HSFirmwareUpdatePrepDlg(IUpdateHandler updateHandler)
		{
			this.updateHandler = updateHandler;
			InitializeComponent();

			BranelorUsbUpdateTools.SetToolTipParameters(tool);
			tool.SetToolTip(this.btFirmwareUpdateOk, "Opens a window which shows for the first selected headstage if the firmware is up to date. If necessary it allows firmeware updates.");
		}

		private void btFirmwareUpdateCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// noSel means the none-ID was sent, so no readiness poll took place.
		/// </summary>
		enum SelectionSuccess {pass, fail, noSel};

		/// <summary>
		/// Sends the select command, then polls the selected state up to 20 times at 20 ms
		/// intervals (about 400 ms) and passes as soon as ControlState is true. The command is sent
		/// even for the none-ID; only the polling is skipped.
		/// </summary>
		private SelectionSuccess SelectHeadstage(CMeaUSBDeviceNet device, uint IDorEntry)
		{
			CW2100_FunctionNet lowlevel_f = new CW2100_FunctionNet(device);
			lowlevel_f.SelectHeadstage(IDorEntry);
			// Only the low 16 bits count, e.g. 0x0001FFFF masks to 0xFFFF and returns noSel.
			if ((IDorEntry & 0x0000FFFF) == 0xffff) return SelectionSuccess.noSel;
			for (int i=0; i<20; i++)
			{
				System.Threading.Thread.Sleep(20);
				if (lowlevel_f.GetSelectedHeadstageState().ControlState) return SelectionSuccess.pass;
			}
			return SelectionSuccess.fail;
		}

		private void btFirmwareUpdateOk_Click(object sender, EventArgs e)
		{
			CMeaUSBDeviceNet Device = (CMeaUSBDeviceNet)updateHandler.GetDevice();
			SelectionSuccess selOk;

			// With nothing selected, or with a text placeholder such as the error or "No
			// Headstage" row first, the none-ID 0xFFFF is sent; that yields noSel and the message
			// below.
			if (lbHeadstages.SelectedItems.Count == 0 || lbHeadstages.SelectedItems[0].GetType() != typeof(HeadstageIDTypeObject))
			{
				selOk = SelectHeadstage(Device, 0xffff);
			}
			else
			{
				selOk = SelectHeadstage(Device, ((HeadstageIDTypeObject)lbHeadstages.SelectedItems[0]).IdType.ID);
			}
																
			if (selOk == SelectionSuccess.pass)
			{
				String path = updateHandler.GetPath();
				using (CheckForFirmwareUpdate checkfirmware = new CheckForFirmwareUpdate(Device))
				{
					// Only the first selected headstage is handled; it is deselected afterwards,
					// so pressing Update again moves on to the next selected one.
					HeadstageIDTypeObject ob = (HeadstageIDTypeObject)lbHeadstages.SelectedItems[0];
					checkfirmware.PrepareForFirmwareUpdateEvent += updateHandler.PrepareForFirmwareUpdateEventHandler;
					// The static filter decides for each firmware entry whether it is shown and
					// how its version is presented.
					checkfirmware.OverwriteFirmwareEntryEvent += Update_OverwriteFirmwareEntryEvent;
					checkfirmware.PrepareDialogEvent += updateHandler.PrepareDialogEventHandler;
					checkfirmware.SetFirmwarePath(path);

					try
					{
						checkfirmware.GetNewFirmwareFromIniFile("BranelorUsbUpdate.ini");
						checkfirmware.ShowAllButton = true;
						checkfirmware.DoFirmwareUpdate(false, "Firmware List of the headstage " + (new HeadstageIDTypeObject(ob.IdType)).ToString());
						if (lbHeadstages.SelectedItems.Count > 0)
						{
							Color markcolor;
							// Rechecks the status of the headstage just handled and writes the
							// text and colour back at its own index, so ListColors stays aligned
							// with Items.
							ob.AdditionalText = CheckFirmwareUpdateNeeded(Device, ob.IdType.ID, out markcolor);
							// Reassigning the item makes the listbox redraw it with the new
							// AdditionalText.
							lbHeadstages.Items[lbHeadstages.SelectedIndices[0]] = ob;
							ListColors[lbHeadstages.SelectedIndices[0]] = markcolor;
							lbHeadstages.SelectedItems.Remove(lbHeadstages.SelectedItems[0]);					
						}
					}
					catch (System.Exception Ex)
					{
						MessageBox.Show(Ex.ToString(), "Firmware update check failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}
			}
			else
			{
				MessageBox.Show("No headstage selected or headstage does not respond!");
			}
		}
		
		/// <summary>
		/// Filters one firmware entry against the currently selected headstage: it either hides the
		/// entry or rewrites its version fields so that it shows as an overwrite. The PIC firmware
		/// type picks the branch: 0 matches by headstage type value alone, 1 covers the headstage
		/// FPGA write codes, and higher values cover the power stage, pump and IC codes.
		/// </summary>
		public static void Update_OverwriteFirmwareEntryEvent(IUpdateHandler handler, FirmwareCodeEntry entry)
		{
			CW2100_FunctionNet func = new CW2100_FunctionNet(handler.GetDevice());
			HeadStageIDTypeState state = func.GetSelectedHeadstageState();

			// A failed read leaves the type at 0, which routes into the type-value-only branch
			// below.
			UInt32 pictype = 0; try { pictype = func.GetPicFirmwareType(); } catch { }
			UInt32 fpgatype = 0; try { fpgatype = func.GetFPGAFirmwareType(); } catch { }

			if (pictype == 0)
			{
				if (state.IdType.TypeValue == 0x0002) // Power Stage
				{
					if (entry.destinationcode != FirmwarePowerStage)
					{
						entry.show = false;
						return;
					}
				}
				else if ((state.IdType.TypeValue & 0xFF0F) == 0x0402 || (state.IdType.TypeValue & 0xFF0F) == 0x0502) // Pump Module
				{
					// Reached for type values such as 0x04A2 or 0x05F2, which mask with 0xFF0F to
					// 0x0402 or 0x0502; only pump-module entries stay visible.
					if (entry.destinationcode != FirmwarePumpModule)
					{
						entry.show = false;
						return;
					}
				}
				else
				{
					if (entry.destinationcode != FirmwareHeadstage)
					{
						entry.show = false;
						return;
					}
				}
			}
			else if (pictype == 1)
			{
				// PIC type 1 keeps the plain headstage code and the four FPGA write codes; every
				// other entry is hidden.
				if (entry.destinationcode != FirmwareHeadstage &&
					entry.destinationcode != FirmwareHeadstageWrite &&
					entry.destinationcode != FirmwareHSCloud &&
					entry.destinationcode != FirmwareHAW10 &&
					entry.destinationcode != FirmwareMxOne)
				{
					entry.show = false;
					return;
				}

				// Plain headstage entries are left untouched. Write codes are compared with what
				// the type value expects (validcode) and with what the FPGA type reports as loaded
				// (valid_write_directcode).
				if (entry.destinationcode != FirmwareHeadstage)
				{
					CFirmwareDestinationNet validcode = FirmwareHeadstageWrite;
					// Mask 0xEF00 ignores bit 12, so both 0x05xx and 0x15xx count as this type.
					if ((state.IdType.TypeValue & 0xEF00) == 0x0500) // HSC1 128
					{
						validcode = FirmwareHSCloud;
					}
					else if ((state.IdType.TypeValue & 0xEE00) == 0x6000) // HAW10 128D
					{
						// Mask 0xEE00 also drops bit 8, so 0x6000–0x61FF and 0x7000–0x71FF map
						// here; 0x62xx falls through to the next test.
						validcode = FirmwareHAW10;
					}
					else if ((state.IdType.TypeValue & 0xEF00) == 0x6200) // MxOne
					{
						validcode = FirmwareMxOne;
					}

					// FPGA types outside 1–4, a failed read included, keep the default write code.
					// It equals no validcode here, so the mismatch path runs, and since the
					// prefilter never keeps that code, only the expected entry survives there.
					CFirmwareDestinationNet valid_write_directcode = FirmwareDefaultWrite;
					if (fpgatype == 1) valid_write_directcode = FirmwareHeadstageWrite;
					else if (fpgatype == 2) valid_write_directcode = FirmwareHSCloud;
					else if (fpgatype == 3) valid_write_directcode = FirmwareHAW10;
					else if (fpgatype == 4) valid_write_directcode = FirmwareMxOne;

					// If the loaded firmware is the expected one, only that write code and the
					// plain headstage code stay visible.
					if (validcode == valid_write_directcode)
					{
						if (entry.destinationcode != FirmwareHeadstage && entry.destinationcode != valid_write_directcode)
						{
							entry.show = false;
							return;
						}
					}
					else
					{
						// Example: a headstage of the first type group (validcode HSCloud) whose
						// FPGA reports type 1: the HSCloud entry shows version 0, while the
						// HeadstageWrite entry takes the device's HSCloud version, has
						// overwrite_updateneeded set and updateneeded cleared.
						if (entry.destinationcode == validcode)
						{
							entry.version = 0;
							entry.versionstatus = 0;
							return;
						}
						else if (entry.destinationcode == valid_write_directcode)
						{
							try
							{
								entry.version = handler.GetDevice().GetFirmwareVersion(validcode);
								entry.versionstatus = 0;
							}
							catch (CUsbExceptionNet Ex)
							{
								// On a USB failure the version is not read, and the status code is
								// recorded instead.
								entry.versionstatus = Ex.Status;
							}
							entry.overwrite_updateneeded = true;
							entry.updateneeded = false;
							entry.fileversion = 0;
							return;
						}
						else
						{
							entry.show = false;
							return;
						}
					}
				}
			}
			else // W2100 Headstage or Pump/Powerstage Module
			{
				// PIC types 2 and above: the expected code defaults to power stage and is switched
				// by the type value, while the PIC type names the loaded code.
				CFirmwareDestinationNet validcode = FirmwarePowerStage;
				if ((state.IdType.TypeValue & 0xFF0F) == 0x0402 || (state.IdType.TypeValue & 0xFF0F) == 0x0502) // Pump and Powerstage Module
				{
					validcode = FirmwarePumpModule;
				}
				else if ((state.IdType.TypeValue & 0xFE00) == 0x6000) // IC Configuration
				{
					validcode = FirmwareIC;
				}

				// PIC types above 4 keep the default write code, which matches no validcode, so
				// the mismatch path runs.
				CFirmwareDestinationNet valid_write_directcode = FirmwareDefaultWrite;
				if (pictype == 2) valid_write_directcode = FirmwarePowerStage;
				else if (pictype == 3) valid_write_directcode = FirmwarePumpModule;
				else if (pictype == 4) valid_write_directcode = FirmwareIC;

				// Unlike the PIC type 1 branch, the plain headstage code is not exempt here: only
				// the matching write code stays visible.
				if (validcode == valid_write_directcode)
				{
					if (entry.destinationcode != valid_write_directcode)
					{
						entry.show = false;
						return;
					}
				}
				else
				{
					if (entry.destinationcode == validcode)
					{
						entry.version = 0;
						entry.versionstatus = 0;
					}
					else if (entry.destinationcode == valid_write_directcode)
					{
						try
						{
							entry.version = handler.GetDevice().GetFirmwareVersion(validcode);
							entry.versionstatus = 0;
						}
						catch (CUsbExceptionNet Ex)
						{
							entry.versionstatus = Ex.Status;
						}
						entry.overwrite_updateneeded = true;
						entry.updateneeded = false;
						entry.fileversion = 0;
						return;
					}
					else
					{
						entry.show = false;
					}
				}
			}
		}
		
		/// <summary>
		/// Selects the headstage. On success it returns the status text from BranelorUsbUpdateTools
		/// in parentheses, with its colour. A headstage that does not respond gives "(unknown)",
		/// and the none-ID gives an empty string; both use the window colour. The headstage stays
		/// selected afterwards.
		/// </summary>
		private string CheckFirmwareUpdateNeeded(CMeaUSBDeviceNet Device, uint IDorEntry, out Color markcolor)
		{
			markcolor = SystemColors.Window;
			string ret = string.Empty;

			SelectionSuccess selOk = SelectHeadstage(Device, IDorEntry);
			if (selOk == SelectionSuccess.pass)
			{
				BranelorUsbUpdateTools.FirmwareHSUpdateNeededEnum state = BranelorUsbUpdateTools.GetFirmwareHSUpdateNeeded(Device, updateHandler.GetPath());
				ret = "(" + BranelorUsbUpdateTools.GetStringAndColorFromFirmwareHSUpdateNeededEnum(state, out markcolor) + ")";
			}
			else if (selOk == SelectionSuccess.fail)
			{
				ret = "(unknown)";
			}

			return ret;
		}

		internal delegate void DeviceFunction(CMeaUSBDeviceNet device, CW2100_FunctionNet func);

		/// <summary>
		/// Runs the callback with a new function wrapper and returns true only if it completed.
		/// Only CUsbExceptionNet is caught; its status is shown in hex when showerror is set.
		/// </summary>
		internal bool SendDevice(DeviceFunction function, bool showerror)
		{
			CMeaUSBDeviceNet device = (CMeaUSBDeviceNet)updateHandler.GetDevice();
			CW2100_FunctionNet func = new CW2100_FunctionNet(device);
			bool ValueReaded = false;
			try
			{
				function(device, func);
				ValueReaded = true;
			}
			catch (CUsbExceptionNet ex)
			{
				last_error_message = ex.Message;
				if (showerror) MessageBox.Show("Error: " + ex.Status.ToString("X") + " " + ex.Message);
			}
			return ValueReaded;
		}

		/// <summary>
		/// Reads the available and selected headstages and adds the selected one if it is missing
		/// and not the none-ID. It then sorts the list and checks each entry, and finally reselects
		/// the original headstage, because every check changes the selection.
		/// </summary>
		private void FillList()
		{
			HeadStageIDType[] hs_list = new HeadStageIDType[0];
			HeadStageIDTypeState hs_state = null;
			if (SendDevice((device, func) =>
			{
				hs_list = func.GetAvailableHeadstages();
				hs_state = func.GetSelectedHeadstageState();
			}, false))
			{
				bool state_add = true;
				foreach (HeadStageIDType hs in hs_list)
				{
					if (hs == hs_state.IdType) state_add = false;
				}
				if (state_add && hs_state.IdType.ID != 0xFFFF)
				{
					Array.Resize(ref hs_list, hs_list.Length + 1);
					hs_list[hs_list.Length - 1] = hs_state.IdType;
				}
				lbHeadstages.Items.Clear();
				ListColors.Clear();
				Array.Sort(hs_list);
				foreach (HeadStageIDType hs in hs_list)
				{
					HeadstageIDTypeObject ob = new HeadstageIDTypeObject(hs);
					// DoEvents keeps the dialog painting during the slow per-headstage checks; the
					// callers disable Update, Refresh and Close so these cannot re-enter
					// meanwhile.
					Application.DoEvents();
					Color markcolor = Color.Blue;
					SendDevice((device, func) =>
					{
						ob.AdditionalText = CheckFirmwareUpdateNeeded(device, ob.IdType.ID, out markcolor);
					}, false);
					Application.DoEvents();
					ListColors.Add(markcolor);
					lbHeadstages.Items.Add(ob);
				}
				// The placeholder row gets a matching colour entry so the alignment holds; Update
				// treats it as no selection.
				if (lbHeadstages.Items.Count == 0)
				{
					lbHeadstages.Items.Add("No Headstage");
					ListColors.Add(SystemColors.Window);
				}
				// Restores the selection found at the start.
				SendDevice((device, func) =>
				{
					func.SelectHeadstage(hs_state.IdType.ID);
				}, false);
			}
			else
			{
				// ListColors stays empty, so DrawItem paints the error row in the window colour.
				lbHeadstages.Items.Clear();
				ListColors.Clear();
				lbHeadstages.Items.Add(last_error_message);
			}
		}

		private void lbHeadstages_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lbHeadstages.SelectedItems.Count == 0)
				lbHeadstageSelected.Text = "No headstage selected";
			else
			{
				// The type check keeps placeholder text rows from being reported as a headstage.
				if (lbHeadstages.SelectedItems[0].GetType() == typeof(HeadstageIDTypeObject))
					lbHeadstageSelected.Text = lbHeadstages.SelectedItems[0].ToString();
				else
					lbHeadstageSelected.Text = "No headstage selected";
			}
		}

		private void btSelectAll_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < lbHeadstages.Items.Count; i++)
			{
				lbHeadstages.SelectedIndices.Add(i);
			}
		}

		private void btDeselectAll_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < lbHeadstages.Items.Count; i++)
			{
				lbHeadstages.SelectedIndices.Remove(i);
			}
		}

		private void FirmwareUpdatePrepDlg_Shown(object sender, EventArgs e)
		{
			// The handler prepares the dialog before the first, slow device scan starts.
			updateHandler.PrepareDialogEventHandler(this);

			btFirmwareUpdateOk.Enabled = false;
			btRefresh.Enabled = false;
			btFirmwareUpdateCancel.Enabled = false;

			FillList();

			btFirmwareUpdateOk.Enabled = true;
			btRefresh.Enabled = true;
			btFirmwareUpdateCancel.Enabled = true;
		}

		private void btRefresh_Click(object sender, EventArgs e)
		{
			btFirmwareUpdateOk.Enabled = false;
			btRefresh.Enabled = false;
			btFirmwareUpdateCancel.Enabled = false;

			FillList();

			btFirmwareUpdateOk.Enabled = true;
			btRefresh.Enabled = true;
			btFirmwareUpdateCancel.Enabled = true;
		}

		private void lbHeadstages_DrawItem(object sender, DrawItemEventArgs e)
		{
			Color c = SystemColors.Window;
			if (e.Index < ListColors.Count) c = ListColors[e.Index];
			// Selected rows use the RGB inverse of their colour, e.g. blue (0,0,255) becomes
			// yellow (255,255,0).
			if ((e.State & DrawItemState.Selected) != 0)
			{
				c = Color.FromArgb(255, 255 - c.R, 255 - c.G, 255 - c.B);
			}
			using System.Drawing.Brush brush = new SolidBrush(c);
			e.Graphics.FillRectangle(brush, e.Bounds);
			using Brush textbrush = new SolidBrush(e.ForeColor);
			e.Graphics.DrawString(lbHeadstages.Items[e.Index].ToString(), e.Font, textbrush, e.Bounds, StringFormat.GenericDefault);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls. lbHeadstages is owner-drawn, so lbHeadstages_DrawItem paints
		/// every row, and it uses MultiSimple selection, so each click toggles a row without
		/// modifier keys.
		/// </summary>
		private void InitializeComponent()
		{
			this.btFirmwareUpdateOk = new System.Windows.Forms.Button();
			this.btFirmwareUpdateCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lbHeadstageSelected = new System.Windows.Forms.Label();
			this.btSelectAll = new System.Windows.Forms.Button();
			this.btDeselectAll = new System.Windows.Forms.Button();
			this.lbHeadstages = new System.Windows.Forms.ListBox();
			this.btRefresh = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btFirmwareUpdateOk
			// 
			this.btFirmwareUpdateOk.Location = new System.Drawing.Point(358, 310);
			this.btFirmwareUpdateOk.Name = "btFirmwareUpdateOk";
			this.btFirmwareUpdateOk.Size = new System.Drawing.Size(75, 23);
			this.btFirmwareUpdateOk.TabIndex = 0;
			this.btFirmwareUpdateOk.Text = "Update...";
			this.btFirmwareUpdateOk.UseVisualStyleBackColor = true;
			this.btFirmwareUpdateOk.Click += new System.EventHandler(this.btFirmwareUpdateOk_Click);
			// 
			// btFirmwareUpdateCancel
			// 
			this.btFirmwareUpdateCancel.Location = new System.Drawing.Point(277, 310);
			this.btFirmwareUpdateCancel.Name = "btFirmwareUpdateCancel";
			this.btFirmwareUpdateCancel.Size = new System.Drawing.Size(75, 23);
			this.btFirmwareUpdateCancel.TabIndex = 1;
			this.btFirmwareUpdateCancel.Text = "Close";
			this.btFirmwareUpdateCancel.UseVisualStyleBackColor = true;
			this.btFirmwareUpdateCancel.Click += new System.EventHandler(this.btFirmwareUpdateCancel_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(196, 13);
			this.label1.TabIndex = 7;
			this.label1.Text = "Select Headstages for Firmware update:";
			// 
			// lbHeadstageSelected
			// 
			this.lbHeadstageSelected.AutoSize = true;
			this.lbHeadstageSelected.Font = new System.Drawing.Font("Microsoft Tai Le", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbHeadstageSelected.Location = new System.Drawing.Point(12, 279);
			this.lbHeadstageSelected.Name = "lbHeadstageSelected";
			this.lbHeadstageSelected.Size = new System.Drawing.Size(125, 14);
			this.lbHeadstageSelected.TabIndex = 11;
			this.lbHeadstageSelected.Text = "No headstage selected";
			// 
			// btSelectAll
			// 
			this.btSelectAll.Location = new System.Drawing.Point(15, 243);
			this.btSelectAll.Name = "btSelectAll";
			this.btSelectAll.Size = new System.Drawing.Size(75, 23);
			this.btSelectAll.TabIndex = 12;
			this.btSelectAll.Text = "Select All";
			this.btSelectAll.UseVisualStyleBackColor = true;
			this.btSelectAll.Click += new System.EventHandler(this.btSelectAll_Click);
			// 
			// btDeselectAll
			// 
			this.btDeselectAll.Location = new System.Drawing.Point(96, 243);
			this.btDeselectAll.Name = "btDeselectAll";
			this.btDeselectAll.Size = new System.Drawing.Size(75, 23);
			this.btDeselectAll.TabIndex = 13;
			this.btDeselectAll.Text = "Deselect All";
			this.btDeselectAll.UseVisualStyleBackColor = true;
			this.btDeselectAll.Click += new System.EventHandler(this.btDeselectAll_Click);
			// 
			// lbHeadstages
			// 
			this.lbHeadstages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lbHeadstages.FormattingEnabled = true;
			this.lbHeadstages.HorizontalScrollbar = true;
			this.lbHeadstages.Location = new System.Drawing.Point(15, 25);
			this.lbHeadstages.Name = "lbHeadstages";
			this.lbHeadstages.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lbHeadstages.Size = new System.Drawing.Size(418, 212);
			this.lbHeadstages.TabIndex = 14;
			this.lbHeadstages.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbHeadstages_DrawItem);
			this.lbHeadstages.SelectedIndexChanged += new System.EventHandler(this.lbHeadstages_SelectedIndexChanged);
			// 
			// btRefresh
			// 
			this.btRefresh.Location = new System.Drawing.Point(358, 243);
			this.btRefresh.Name = "btRefresh";
			this.btRefresh.Size = new System.Drawing.Size(75, 23);
			this.btRefresh.TabIndex = 15;
			this.btRefresh.Text = "Refresh";
			this.btRefresh.UseVisualStyleBackColor = true;
			this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
			// 
			// W2100HSFirmwareUpdatePrepDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(445, 339);
			this.Controls.Add(this.btRefresh);
			this.Controls.Add(this.lbHeadstages);
			this.Controls.Add(this.btDeselectAll);
			this.Controls.Add(this.btSelectAll);
			this.Controls.Add(this.lbHeadstageSelected);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btFirmwareUpdateCancel);
			this.Controls.Add(this.btFirmwareUpdateOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "W2100HSFirmwareUpdatePrepDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Firmware Update for Headstages";
			this.Shown += new System.EventHandler(this.FirmwareUpdatePrepDlg_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

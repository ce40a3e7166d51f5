using System;
using System.Drawing;
using System.Windows.Forms;
using Branelor.Usb;

namespace Branelor.UsbUpdateNetDll
{
	/// <summary>
	/// Helpers of the headstage firmware dialog.
	/// </summary>
	public static class BranelorUsbUpdateTools
	{
		/// <summary>
		/// What the UpdateDialog would show for a headstage, summed over its shown entries.
		/// </summary>
		public enum FirmwareHSUpdateNeededEnum
		{
			/// <summary>Every entry with a firmware file is up to date.</summary>
			UpToDate,
			/// <summary>At least one entry is older than its firmware file.</summary>
			UpdateNeeded,
			/// <summary>The headstage holds firmware of another type, which is to be overwritten.</summary>
			WrongFirmwareType,
			/// <summary>No shown entry has a firmware file.</summary>
			NoFirmwareFile,
			/// <summary>The versions could not be read or compared.</summary>
			Unknown
		}

		/// <summary>
		/// Long texts stay up for 30 s and show even when the form is not active.
		/// </summary>
		public static void SetToolTipParameters(ToolTip tool)
		{
			tool.AutoPopDelay = 30000;
			tool.InitialDelay = 500;
			tool.ReshowDelay = 100;
			tool.ShowAlways = true;
		}

		/// <summary>
		/// Builds the firmware list for the headstage selected on the device, filtered as the
		/// headstage dialog filters it, without showing it.
		/// </summary>
		public static FirmwareHSUpdateNeededEnum GetFirmwareHSUpdateNeeded(CMeaUSBDeviceNet device, string firmwarePath)
		{
			using (CheckForFirmwareUpdate checkfirmware = new CheckForFirmwareUpdate(device))
			{
				checkfirmware.OverwriteFirmwareEntryEvent += W2100HSFirmwareUpdatePrepDlg.Update_OverwriteFirmwareEntryEvent;
				checkfirmware.SetFirmwarePath(firmwarePath);
				try
				{
					checkfirmware.GetNewFirmwareFromIniFile("BranelorUsbUpdate.ini");
					checkfirmware.UpdateDictionary();
				}
				catch (Exception)
				{
					return FirmwareHSUpdateNeededEnum.Unknown;
				}

				bool wrongtype = false, updateneeded = false, uptodate = false, unreadable = false;
				foreach (FirmwareCodeEntry entry in checkfirmware.GetFirmwareListDictionary().Values)
				{
					if (!entry.show) continue;
					if (entry.overwrite_updateneeded) wrongtype = true;
					else if (entry.updateneeded) updateneeded = true;
					else if (entry.filevalid && entry.fileversion != 0)
					{
						if (entry.versionstatus == 0) uptodate = true;
						else unreadable = true;
					}
				}
				if (wrongtype) return FirmwareHSUpdateNeededEnum.WrongFirmwareType;
				if (updateneeded) return FirmwareHSUpdateNeededEnum.UpdateNeeded;
				if (unreadable) return FirmwareHSUpdateNeededEnum.Unknown;
				if (uptodate) return FirmwareHSUpdateNeededEnum.UpToDate;
				return FirmwareHSUpdateNeededEnum.NoFirmwareFile;
			}
		}

		/// <summary>
		/// The text shown beside the headstage and the colour of its row; update states use the
		/// UpdateDialog's colours.
		/// </summary>
		public static string GetStringAndColorFromFirmwareHSUpdateNeededEnum(FirmwareHSUpdateNeededEnum state, out Color color)
		{
			switch (state)
			{
				case FirmwareHSUpdateNeededEnum.UpToDate:
					color = Color.Lime;
					return "firmware up to date";
				case FirmwareHSUpdateNeededEnum.UpdateNeeded:
					color = Color.Yellow;
					return "firmware update needed";
				case FirmwareHSUpdateNeededEnum.WrongFirmwareType:
					color = Color.Orange;
					return "wrong firmware type, update needed";
				case FirmwareHSUpdateNeededEnum.NoFirmwareFile:
					color = Color.LightGray;
					return "no firmware file";
				default:
					color = SystemColors.Window;
					return "firmware state unknown";
			}
		}
	}

	/// <summary>
	/// A headstage as listed in the headstage dialog: its ID and type, followed by a text such
	/// as its firmware state.
	/// </summary>
	public class HeadstageIDTypeObject
	{
		public HeadStageIDType IdType { get; private set; }
		public string AdditionalText { get; set; }

		public HeadstageIDTypeObject(HeadStageIDType idType)
		{
			IdType = idType;
			AdditionalText = string.Empty;
		}

		public override string ToString()
		{
			if (string.IsNullOrEmpty(AdditionalText)) return IdType.ToString();
			return IdType.ToString() + " " + AdditionalText;
		}
	}
}

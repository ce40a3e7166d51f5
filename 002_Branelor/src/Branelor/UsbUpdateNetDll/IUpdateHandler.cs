/*
 * Declares the delegate types and the update-handler contract that firmware dialogs use to reach
 * the device, the firmware path and the firmware list, and to raise or forward preparation, update
 * and entry-overwrite events.
 */
using Branelor.Usb;
using System.Windows.Forms;

namespace Branelor.UsbUpdateNetDll
{
	public delegate void PrepareForFirmwareUpdate(bool prepare);
	public delegate void Update();
	public delegate void PrepareDialog(Form dlg);
	/// <summary>
	/// Takes the handler as well, so a static listener can query that handler's device while
	/// adjusting the entry.
	/// </summary>
	public delegate void OverwriteFirmwareEntry(IUpdateHandler handler, FirmwareCodeEntry entry);

	public interface IUpdateHandler
	{
		event PrepareForFirmwareUpdate PrepareForFirmwareUpdateEvent;
		event Update UpdateEvent;
		event PrepareDialog PrepareDialogEvent;
		event OverwriteFirmwareEntry OverwriteFirmwareEntryEvent;
		string GetPath();
		CBranelorUsbNet GetDevice();
		FirmwareCodeListDictionary GetFirmwareListDictionary();

		void PrepareForFirmwareUpdateEventHandler(bool prepare);
		void PrepareDialogEventHandler(Form dlg);
		void UpdateDictionary();
		void UpdateNewFirmwareFromIniFile();
	}
}

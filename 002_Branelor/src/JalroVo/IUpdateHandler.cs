/*
 * Defines the contract for a firmware-update handler: two events, getters for a path, device and
 * firmware list, and two actions.
 */
using System.Windows.Forms;
using Branelor.Usb;

namespace JalroVo
{
    public interface IUpdateHandler
    {
        event PrepareForFirmwareUpdate PrepareForFirmwareUpdateEvent;
        event Update UpdateEvent;
        string GetPath();
        CBranelorUsbNet GetDevice();
        FirmwareListDictionary GetFirmwareListDictionary();
        void PrepareUpdateHandler(bool prepare);
        void UpdateDictionary();
    }

    /// <summary>
    /// Signature of PrepareForFirmwareUpdateEvent; its bool is the flag handlers receive.
    /// </summary>
    public delegate void PrepareForFirmwareUpdate(bool prepare);
    public delegate void Update();
}

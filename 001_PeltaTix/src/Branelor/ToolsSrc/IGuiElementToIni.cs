/*
 * Contract for an element whose state round-trips through one string.
 */
namespace Branelor.ToolsSrc
{
    internal interface IGuiElementToIni
    {
        void Read(string value);

        string Write();
    }
}

/*
 * Declares a two-method contract: Read takes a string, Write returns one.
 */
using System;
using System.Windows.Forms;

namespace Branelor.ToolsSrc
{
    interface IGuiElementToIni
    {
        void Read(String value);
        String Write();
    }
}

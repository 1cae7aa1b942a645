/*
 * One choice of a settings-menu option: its shown name, the value it applies, and its place in the list.
 */
using System;

namespace QuasaVan.GraphicSettingsMenu
{
    [Serializable]
    public class SubOption
    {
        public string name;
        public int integerValue;
        public int indexInList;
    }
}

// Stand-in for UnityQuickSheet, a spreadsheet-import package for the game engine. The game's scripts import
// the namespace but use nothing from it; a namespace must hold a type to exist, so this one holds only an
// empty placeholder class.
namespace UnityQuickSheet
{
    internal class NamespacePlaceholder
    {
    }
}

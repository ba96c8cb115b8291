// Stand-in for the InControl input library (not the real library): the game names it only in a using line.
namespace InControl
{
    internal class InControlPlaceholder { }
}

/*
 * UI sound choices: none, def, two hovers, a select, two menu entries.
 */
namespace TKFM
{
    public enum audioUI { none, def, hover_1, hover_2, sel_1, menu_fight, menu_settings }
}

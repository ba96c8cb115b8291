/*
 * Announcer voice lines for the play, gallery and settings menus.
 */
namespace TKFM
{
    public enum voAnnouncerUI { playMenu, galleryMenu, settingsMenu }
}

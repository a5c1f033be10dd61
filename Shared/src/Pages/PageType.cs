/*
 * Gives each page type a fixed integer from 0 to 6.
 */
namespace Shared.Pages
{
    public enum PageType
    {
        SETTINGS = 0,
        MAPSHOWALL = 1,
        MAPSHOWSINGLE = 2,
        UNITLIST = 3,
        BUISINESSSWITCH = 4,
        CONTROLCENTER = 5,
        MILAGELOG = 6
    }
}

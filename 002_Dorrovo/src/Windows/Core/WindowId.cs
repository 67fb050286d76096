/*
 * Window identifiers with explicit, gapped numeric values; renumbering changes the integer that
 * any cast or stored value sees.
 */
namespace Dorrovo.Windows.Core
{
    public enum WindowId
    {
        AgeWarningWindow = 0,
        GameMenuWindow = 1,
        ExitConfirmationWindow = 2,
        DungeonHubWindow = 3,
        HaremWindow = 40,
        HaremCharacterWindow = 41,
        TraderWindow = 50,
        PortalWindow = 60,
        SummonResultWindow = 61,
        LaboratoryWindow = 70,
        ExpeditionWindow = 110
    }
}
